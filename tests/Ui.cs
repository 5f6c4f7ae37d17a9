using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Main;
using Setup;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Starts the main window as the program does, after storing the settings it reads.
	/// </summary>
	static class Ui
	{
		public static TFormMain Start(string Port, int Selection)
		{
			var Settings = new TTutorAssistSettings();
			Settings.Load();
			Settings.Port = Port;
			Settings.Baudrate = 4800;
			Settings.Selection = Selection;
			Settings.Store();
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GPS2Clipboard.Units.GPS2Clipboard).TypeHandle);
			var Form = new TFormMain();
			Form.Show();
			return Form;
		}

		public static T Get<T>(Form Form, string Name) where T : Control
		{
			return (T)Form.Controls[Name];
		}

		public static void Pump(Func<bool> Until)
		{
			DateTime End = DateTime.Now.AddSeconds(10);
			while (!Until())
			{
				if (DateTime.Now > End)
					throw new TimeoutException();
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static string Status(Form Form)
		{
			return Get<Label>(Form, "LabelSts").Text;
		}
	}

	/// <summary>
	/// A receiver on a FIFO that the test feeds one NMEA sentence at a time.
	/// </summary>
	sealed class Receiver : IDisposable
	{
		public readonly string Port = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		private readonly Task<StreamWriter> Writer;

		public Receiver()
		{
			Process.Start("mkfifo", Port).WaitForExit();
			// Opening a FIFO for writing waits for its reader, the program's GPS.
			Writer = Task.Run(() => new StreamWriter(new FileStream(Port, FileMode.Open, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true });
		}

		public void Send(string Body)
		{
			int Sum = 0;
			foreach (char C in Body)
				Sum ^= C;
			Ui.Pump(() => Writer.IsCompleted);
			Writer.Result.Write("${0}*{1:X2}\r\n", Body, Sum);
		}

		public void Fix(Form Form)
		{
			Send("GPGSA,A,3,04,05,09,12,24,,,,,,,,2.5,1.3,2.1");
			Ui.Pump(() => Ui.Status(Form) == "Status: Running Mode3D");
		}

		public void Dispose()
		{
			if (Writer.IsCompleted)
				Writer.Result.Dispose();
			else
				new FileStream(Port, FileMode.Open, FileAccess.Read, FileShare.ReadWrite).Dispose();
			File.Delete(Port);
		}
	}
}
