using System.Drawing;
using System.Windows.Forms;
using Main;
using Setup;
using Xunit;

namespace Tests
{
	public class FormTests
	{
		// 33°52.1234' S, 151°12.5678' W
		private const string SouthWest = "GPGGA,101500.00,3352.1234,S,15112.5678,W,1,08,0.9,35.0,M,47.0,M,,";
		private const string Missing = "/nonexistent/gps";

		private static TFormMain StartWithPosition(Receiver Receiver, int Selection)
		{
			TFormMain Form = Ui.Start(Receiver.Port, Selection);
			Receiver.Fix(Form);
			Receiver.Send(SouthWest);
			Ui.Pump(() => Ui.Get<Label>(Form, "LabelDecimal").Text != "");
			return Form;
		}

		private static string Copy(TFormMain Form)
		{
			TextBox Text = Ui.Get<TextBox>(Form, "TextClipboard");
			Ui.Get<Button>(Form, "BtnOk").PerformClick();
			Assert.True(Form.IsDisposed);
			return Text.Text;
		}

		[Fact]
		public void StartOpensTheStoredPortAndPolls()
		{
			using (var Receiver = new Receiver())
			{
				TFormMain Form = Ui.Start(Receiver.Port, 1);
				Assert.Equal("GPS to Clipboard", Form.Text);
				Assert.Equal("Status: Stopped NotSet", Ui.Status(Form));
				Assert.NotNull(Borland.Delphi.Units.System.RuntimeObject);
				Ui.Pump(() => Ui.Status(Form) == "Status: Running NotSet");
				Form.Close();
			}
		}

		[Fact]
		public void LivePositionShowsSignsAndPrefixes()
		{
			using (var Receiver = new Receiver())
			{
				TFormMain Form = StartWithPosition(Receiver, 1);
				Assert.Equal("lat: S 33°52'07.40\"\r\nlon: W 151°12'34.07\"", Ui.Get<Label>(Form, "LabelSexagesimal").Text);
				Assert.Equal("lat: -3352.123400\r\nlon: -15112.567800", Ui.Get<Label>(Form, "LabelFractional").Text);
				Assert.Equal("lat: -33.86872333\r\nlon: -151.20946333", Ui.Get<Label>(Form, "LabelDecimal").Text);
				Assert.True(Ui.Get<Button>(Form, "BtnOk").Enabled);
				Assert.False(Ui.Get<Button>(Form, "BtnSetup").Visible);
				Form.Close();
			}
		}

		[Fact]
		public void TrackPlotCentresTheNewestFix()
		{
			using (var Receiver = new Receiver())
			{
				TFormMain Form = Ui.Start(Receiver.Port, 1);
				Panel PanelPos = Ui.Get<Panel>(Form, "PanelPos");
				Receiver.Fix(Form);
				Receiver.Send("GPGGA,101500.00,4851.5000,N,00221.1000,E,1,08,0.9,35.0,M,47.0,M,,");
				// Same second of satellite time, 100 m away: not kept
				Receiver.Send("GPGGA,101500.50,4851.5540,N,00221.1000,E,1,08,0.9,35.0,M,47.0,M,,");
				// 0.0005' north-east of the first, which is drawn 6 pixels left of and below the centre
				Receiver.Send("GPGGA,101501.00,4851.5005,N,00221.1005,E,1,08,0.9,35.0,M,47.0,M,,");
				Ui.Pump(() => Ui.Get<Label>(Form, "LabelFractional").Text.Contains("221.100500"));
				var Plot = new Bitmap(PanelPos.Width, PanelPos.Height);
				PanelPos.DrawToBitmap(Plot, new Rectangle(0, 0, Plot.Width, Plot.Height));
				// The centre is at half the width on both axes, as the form draws it.
				int C = PanelPos.Width / 2;
				Assert.Equal(Color.Green.ToArgb(), Plot.GetPixel(C, 10).ToArgb());
				Assert.Equal(Color.Black.ToArgb(), Plot.GetPixel(C + 2, C + 2).ToArgb());
				Assert.Equal(Color.Black.ToArgb(), Plot.GetPixel(C - 6 - 2, C + 6 - 2).ToArgb());
				Assert.NotEqual(Color.Red.ToArgb(), Plot.GetPixel(1, 10).ToArgb());
				// 100 m north: the earlier fixes fall outside and the red frame shows
				Receiver.Send("GPGGA,101502.00,4851.5540,N,00221.1005,E,1,08,0.9,35.0,M,47.0,M,,");
				Ui.Pump(() => Ui.Get<Label>(Form, "LabelFractional").Text.Contains("4851.554000"));
				PanelPos.DrawToBitmap(Plot, new Rectangle(0, 0, Plot.Width, Plot.Height));
				Assert.Equal(Color.Red.ToArgb(), Plot.GetPixel(1, 10).ToArgb());
				Form.Close();
			}
		}

		[Fact]
		public void FixLostClearsTheValuesAndCopy()
		{
			using (var Receiver = new Receiver())
			{
				TFormMain Form = StartWithPosition(Receiver, 1);
				Receiver.Send("GPGSA,A,1,,,,,,,,,,,,,,,");
				Ui.Pump(() => Ui.Status(Form) == "Status: Running NotSet");
				Assert.Equal("", Ui.Get<Label>(Form, "LabelSexagesimal").Text);
				Assert.Equal("", Ui.Get<Label>(Form, "LabelDecimal").Text);
				Assert.False(Ui.Get<Button>(Form, "BtnOk").Enabled);
				Form.Close();
			}
		}

		[Fact]
		public void CopyPutsTheCheckedFormatsInTheTextBox()
		{
			using (var Receiver = new Receiver())
			{
				TFormMain Form = StartWithPosition(Receiver, 2 | 8);
				Ui.Get<CheckBox>(Form, "CheckKml").Checked = true;
				Assert.Equal("-3352.123400 -15112.567800\r\n\r\n"
					+ "http://maps.google.com/maps?q=-33.86872333,-151.20946333\r\n\r\n"
					+ "<Point><coordinates>-151.20946333,-33.86872333,0</coordinates></Point>\r\n", Copy(Form));
			}
		}

		[Fact]
		public void CommasSwitchTheDecimalSeparator()
		{
			using (var Receiver = new Receiver())
			{
				TFormMain Form = StartWithPosition(Receiver, 1 | 4);
				Ui.Get<RadioButton>(Form, "RadioCommas").PerformClick();
				Assert.Equal("S 33°52'07,40\" W 151°12'34,07\"\r\n\r\n-33,86872333 -151,20946333\r\n", Copy(Form));
			}
		}

		[Fact]
		public void CancelClosesAndTheSettingsAreKept()
		{
			TFormMain Form = Ui.Start(Missing, 1);
			Ui.Pump(() => Ui.Status(Form).StartsWith("Error"));
			Ui.Get<CheckBox>(Form, "CheckSexagesimal").Checked = false;
			Ui.Get<CheckBox>(Form, "CheckLink").Checked = true;
			Ui.Get<RadioButton>(Form, "RadioCommas").PerformClick();
			Ui.Get<Button>(Form, "BtnCancel").PerformClick();
			Assert.True(Form.IsDisposed);
			Form = new TFormMain();
			Form.Show();
			Assert.False(Ui.Get<CheckBox>(Form, "CheckSexagesimal").Checked);
			Assert.True(Ui.Get<CheckBox>(Form, "CheckLink").Checked);
			Assert.True(Ui.Get<RadioButton>(Form, "RadioCommas").Checked);
			Form.Close();
		}

		[Fact]
		public void SetupKeepsTheEditedPortOnOkOnly()
		{
			foreach (DialogResult Result in new[] { DialogResult.OK, DialogResult.Cancel })
			{
				TFormMain Form = Ui.Start(Missing, 16);
				Ui.Pump(() => Ui.Status(Form).StartsWith("Error"));
				string Shown = null;
				var Timer = new Timer { Interval = 100 };
				Timer.Tick += (Sender, E) =>
				{
					var FormSetup = Application.OpenForms["TFormSetup"];
					if (FormSetup == null)
						return;
					Timer.Stop();
					Shown = Ui.Get<ComboBox>(FormSetup, "ComboPort").Text;
					Ui.Get<ComboBox>(FormSetup, "ComboPort").Text = "COM3:";
					Ui.Get<ComboBox>(FormSetup, "ComboBaudrate").SelectedItem = 38400;
					Ui.Get<Button>(FormSetup, Result == DialogResult.OK ? "BtnOk" : "BtnCancel").PerformClick();
				};
				Timer.Start();
				Ui.Get<Button>(Form, "BtnSetup").PerformClick();
				Form.Close();
				var Settings = new TTutorAssistSettings();
				Settings.Load();
				Assert.Equal(Missing, Shown);
				Assert.Equal(Result == DialogResult.OK ? "COM3:" : Missing, Settings.Port);
				Assert.Equal(Result == DialogResult.OK ? 38400 : 4800, Settings.Baudrate);
				Assert.Equal(16, Settings.Selection);
			}
		}

		[Fact]
		public void GPSErrorStopsAndShowsSetup()
		{
			TFormMain Form = Ui.Start(Missing, 1);
			Ui.Pump(() => Ui.Status(Form).StartsWith("Error: "));
			Assert.Equal(Color.Red, Ui.Get<Label>(Form, "LabelSts").ForeColor);
			Assert.True(Ui.Get<Button>(Form, "BtnSetup").Visible);
			Form.Close();
			// A receiver that goes away while running
			var Receiver = new Receiver();
			Form = StartWithPosition(Receiver, 1);
			Receiver.Dispose();
			Ui.Pump(() => Ui.Status(Form).StartsWith("Error: "));
			Assert.False(Ui.Get<Button>(Form, "BtnOk").Enabled);
			Assert.True(Ui.Get<Button>(Form, "BtnSetup").Visible);
			Form.Close();
		}

		[Fact]
		public void LoadGivesTheDefaultsWhereNothingIsStored()
		{
			Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\GPS2Clipboard", false);
			var Settings = new TTutorAssistSettings();
			Settings.Load();
			Assert.Equal("COM1:", Settings.Port);
			Assert.Equal(4800, Settings.Baudrate);
			Assert.Equal(1, Settings.Selection);
			Assert.Equal("{0:f8} {1:f8}", Settings.DecimalFormat);
		}
	}
}
