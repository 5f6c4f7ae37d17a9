/*
 * Shows the live GPS fix in three number formats, plots recent fixes around a reference point, and
 * copies the selected formats to the clipboard. The constructor loads the saved selection and arms
 * a one-shot timer, and the first tick opens the GPS. After that the timer fires every second and
 * refreshes the status line. Position events enqueue a clone into PosQueue under a lock and hand
 * off to the UI thread through Invoke. There GPSPositionInvoke keeps at most one fix per second of
 * satellite time in DeltaBuffer. A GPS error stops the receiver, and closing the form stops it too
 * and saves the selection bits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Borland.Delphi;
using Borland.Delphi.System;
using InteropServices.Units;
using Main.Units;
using OpenNETCF.IO.Serial.GPS;
using Commons;
using Setup;
using Math = System.Math;
using TObject = System.Object;
using Thread = System.Threading.Thread;

namespace Main
{
	[Borland.Delphi.TUnitName("Main")]
	public class TFormMain : Form
	{
		#region Windows Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button BtnCancel;
		private System.Windows.Forms.Button BtnSetup;
		private System.Windows.Forms.Button BtnOk;
		private System.Windows.Forms.Label LabelSts;
		private System.Windows.Forms.CheckBox CheckSexagesimal;
		private System.Windows.Forms.CheckBox CheckFractional;
		private System.Windows.Forms.CheckBox CheckDecimal;
		private System.Windows.Forms.Button BtnDummy;
		private System.Windows.Forms.TextBox TextClipboard;
		private System.Windows.Forms.CheckBox CheckLink;
		private System.Windows.Forms.Label LabelSexagesimal;
		private System.Windows.Forms.Label LabelFractional;
		private System.Windows.Forms.Label LabelDecimal;
		private System.Windows.Forms.Panel PanelPos;
		private System.Windows.Forms.Label LabelScale;
		private System.Windows.Forms.CheckBox CheckKml;
		private System.Windows.Forms.RadioButton RadioCommas;
		private System.Windows.Forms.RadioButton RadioDots;

		private void InitializeComponent()
		{
			this.BtnSetup = new System.Windows.Forms.Button();
			this.LabelSts = new System.Windows.Forms.Label();
			this.CheckSexagesimal = new System.Windows.Forms.CheckBox();
			this.CheckFractional = new System.Windows.Forms.CheckBox();
			this.CheckDecimal = new System.Windows.Forms.CheckBox();
			this.BtnOk = new System.Windows.Forms.Button();
			this.BtnCancel = new System.Windows.Forms.Button();
			this.BtnDummy = new System.Windows.Forms.Button();
			this.TextClipboard = new System.Windows.Forms.TextBox();
			this.CheckLink = new System.Windows.Forms.CheckBox();
			this.LabelSexagesimal = new System.Windows.Forms.Label();
			this.LabelFractional = new System.Windows.Forms.Label();
			this.LabelDecimal = new System.Windows.Forms.Label();
			this.PanelPos = new System.Windows.Forms.Panel();
			this.LabelScale = new System.Windows.Forms.Label();
			this.CheckKml = new System.Windows.Forms.CheckBox();
			this.RadioCommas = new System.Windows.Forms.RadioButton();
			this.RadioDots = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			//
			//BtnSetup
			//
			this.BtnSetup.Location = new System.Drawing.Point(114, 255);
			this.BtnSetup.Name = "BtnSetup";
			this.BtnSetup.Size = new System.Drawing.Size(64, 40);
			this.BtnSetup.TabIndex = 13;
			this.BtnSetup.Text = "Setup";
			this.BtnSetup.Click += new System.EventHandler(this.BtnSetup_Click);
			//
			//LabelSts
			//
			this.LabelSts.Location = new System.Drawing.Point(12, 4);
			this.LabelSts.Name = "LabelSts";
			this.LabelSts.Size = new System.Drawing.Size(228, 14);
			this.LabelSts.TabIndex = 21;
			//
			//CheckSexagesimal
			//
			this.CheckSexagesimal.Checked = true;
			this.CheckSexagesimal.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CheckSexagesimal.Location = new System.Drawing.Point(12, 28);
			this.CheckSexagesimal.Name = "CheckSexagesimal";
			this.CheckSexagesimal.Size = new System.Drawing.Size(144, 24);
			this.CheckSexagesimal.TabIndex = 22;
			this.CheckSexagesimal.Text = "Sexagesimal format";
			//
			//CheckFractional
			//
			this.CheckFractional.Location = new System.Drawing.Point(12, 80);
			this.CheckFractional.Name = "CheckFractional";
			this.CheckFractional.Size = new System.Drawing.Size(144, 24);
			this.CheckFractional.TabIndex = 23;
			this.CheckFractional.Text = "Fractional format";
			//
			//CheckDecimal
			//
			this.CheckDecimal.Location = new System.Drawing.Point(12, 132);
			this.CheckDecimal.Name = "CheckDecimal";
			this.CheckDecimal.Size = new System.Drawing.Size(144, 24);
			this.CheckDecimal.TabIndex = 24;
			this.CheckDecimal.Text = "Decimal format";
			//
			//BtnOk
			//
			this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.BtnOk.Location = new System.Drawing.Point(- 1, 255);
			this.BtnOk.Name = "BtnOk";
			this.BtnOk.Size = new System.Drawing.Size(66, 40);
			this.BtnOk.TabIndex = 27;
			this.BtnOk.Text = "Copy";
			this.BtnOk.Click += new System.EventHandler(this.BtnOk_Click);
			//
			//BtnCancel
			//
			this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnCancel.Location = new System.Drawing.Point(177, 255);
			this.BtnCancel.Name = "BtnCancel";
			this.BtnCancel.Size = new System.Drawing.Size(64, 40);
			this.BtnCancel.TabIndex = 26;
			this.BtnCancel.Text = "Cancel";
			this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
			//
			//BtnDummy
			//
			this.BtnDummy.Enabled = false;
			this.BtnDummy.Location = new System.Drawing.Point(62, 255);
			this.BtnDummy.Name = "BtnDummy";
			this.BtnDummy.Size = new System.Drawing.Size(125, 40);
			this.BtnDummy.TabIndex = 25;
			//
			//TextClipboard
			//
			this.TextClipboard.AcceptsReturn = true;
			this.TextClipboard.Location = new System.Drawing.Point(12, 232);
			this.TextClipboard.Name = "TextClipboard";
			this.TextClipboard.Size = new System.Drawing.Size(24, 20);
			this.TextClipboard.TabIndex = 29;
			this.TextClipboard.Text = "";
			this.TextClipboard.Visible = false;
			//
			//CheckLink
			//
			this.CheckLink.Location = new System.Drawing.Point(12, 184);
			this.CheckLink.Name = "CheckLink";
			this.CheckLink.Size = new System.Drawing.Size(124, 24);
			this.CheckLink.TabIndex = 30;
			this.CheckLink.Text = "Google Maps link";
			//
			//LabelSexagesimal
			//
			this.LabelSexagesimal.Location = new System.Drawing.Point(32, 48);
			this.LabelSexagesimal.Name = "LabelSexagesimal";
			this.LabelSexagesimal.Size = new System.Drawing.Size(140, 28);
			this.LabelSexagesimal.TabIndex = 31;
			//
			//LabelFractional
			//
			this.LabelFractional.Location = new System.Drawing.Point(32, 100);
			this.LabelFractional.Name = "LabelFractional";
			this.LabelFractional.Size = new System.Drawing.Size(140, 28);
			this.LabelFractional.TabIndex = 32;
			//
			//LabelDecimal
			//
			this.LabelDecimal.Location = new System.Drawing.Point(32, 152);
			this.LabelDecimal.Name = "LabelDecimal";
			this.LabelDecimal.Size = new System.Drawing.Size(140, 28);
			this.LabelDecimal.TabIndex = 33;
			//
			//PanelPos
			//
			this.PanelPos.Location = new System.Drawing.Point(177, 34);
			this.PanelPos.Name = "PanelPos";
			this.PanelPos.Size = new System.Drawing.Size(61, 61);
			this.PanelPos.TabIndex = 34;
			this.PanelPos.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelPos_Paint);
			//
			//LabelScale
			//
			this.LabelScale.Location = new System.Drawing.Point(178, 95);
			this.LabelScale.Name = "LabelScale";
			this.LabelScale.Size = new System.Drawing.Size(37, 14);
			this.LabelScale.TabIndex = 0;
			this.LabelScale.Text = "10 m";
			//
			//CheckKml
			//
			this.CheckKml.Location = new System.Drawing.Point(12, 208);
			this.CheckKml.Name = "CheckKml";
			this.CheckKml.Size = new System.Drawing.Size(124, 24);
			this.CheckKml.TabIndex = 35;
			this.CheckKml.Text = "Google Kml";
			//
			//RadioCommas
			//
			this.RadioCommas.Location = new System.Drawing.Point(150, 184);
			this.RadioCommas.Name = "RadioCommas";
			this.RadioCommas.Size = new System.Drawing.Size(70, 24);
			this.RadioCommas.TabIndex = 36;
			this.RadioCommas.Text = "Commas";
			this.RadioCommas.Click += new System.EventHandler(this.RadioFormat_Click);
			//
			//RadioDots
			//
			this.RadioDots.Location = new System.Drawing.Point(150, 208);
			this.RadioDots.Name = "RadioDots";
			this.RadioDots.Size = new System.Drawing.Size(70, 24);
			this.RadioDots.TabIndex = 37;
			this.RadioDots.Text = "Dots";
			this.RadioDots.Click += new System.EventHandler(this.RadioFormat_Click);
			//
			//TFormMain
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 293);
			this.ControlBox = false;
			this.Controls.Add(this.RadioDots);
			this.Controls.Add(this.RadioCommas);
			this.Controls.Add(this.CheckKml);
			this.Controls.Add(this.PanelPos);
			this.Controls.Add(this.LabelDecimal);
			this.Controls.Add(this.LabelFractional);
			this.Controls.Add(this.LabelSexagesimal);
			this.Controls.Add(this.CheckLink);
			this.Controls.Add(this.TextClipboard);
			this.Controls.Add(this.CheckSexagesimal);
			this.Controls.Add(this.BtnSetup);
			this.Controls.Add(this.BtnOk);
			this.Controls.Add(this.BtnCancel);
			this.Controls.Add(this.BtnDummy);
			this.Controls.Add(this.CheckDecimal);
			this.Controls.Add(this.CheckFractional);
			this.Controls.Add(this.LabelSts);
			this.Controls.Add(this.LabelScale);
			this.Name = "TFormMain";
			this.Text = "GPS to Clipboard";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TFormMain_Closing);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.TFormMain_Paint);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Win32 message that makes an edit control copy its current selection to the clipboard;
		/// BtnOk_Click sends it to the hidden TextClipboard.
		/// </summary>
		private const int WM_COPY = 0x0301;

		/// <summary>
		/// Clone of the current culture whose decimal separator the radio buttons switch between
		/// "," and "."; all label and clipboard formatting passes it in.
		/// </summary>
		private System.Globalization.CultureInfo GPSCultureInfo;
		/// <summary>
		/// Calls GPSTimerCallback on a pool thread; the constructor arms it once after 100 ms,
		/// BtnOpen_Click makes it fire every 1000 ms, and a due time of -1 stops it.
		/// </summary>
		private System.Threading.Timer GPSTimer;
		private OpenNETCF.IO.Serial.GPS.GPS GPS;
		private Setup.TTutorAssistSettings Settings;
		/// <summary>
		/// Carries positions from the GPS event to the UI thread; every access holds Monitor on
		/// SyncRoot.
		/// </summary>
		private System.Collections.Queue PosQueue;
		/// <summary>
		/// Holds up to 30 fixes taken at least one second of satellite time apart; Peek(0) is the
		/// reference used both for the plot centre and for copying.
		/// </summary>
		private TCircularBuffer DeltaBuffer;
		/// <summary>
		/// SatTime of the fix most recently put into DeltaBuffer.
		/// </summary>
		private System.DateTime EnqueueTime;
		private string ErrorMessage;
		/// <summary>
		/// Set by the constructor so that the first timer tick opens the GPS.
		/// </summary>
		private bool IsToBeOpen;
		private bool IsOpen;
		/// <summary>
		/// Gates timer ticks and position handling; it is cleared while Setup is open and on copy,
		/// cancel, close and error.
		/// </summary>
		private bool GPSTimerEnabled;
		/// <summary>
		/// Set only while the GPS runs with a fix indicator other than NotSet; position events are
		/// ignored until then.
		/// </summary>
		private bool FixAvailable;
		/// <summary>
		/// Created once in the constructor and passed to Invoke so that handlers run on the UI
		/// thread.
		/// </summary>
		private System.EventHandler TimerInvoke;
		private System.EventHandler PositionInvoke;
		private System.EventHandler ErrorInvoke;

		// Form Events -----------------------------------------------------------------------

		private void BtnOpen_Click(System.Object Sender, System.EventArgs E)
		{
			// Cleared first so that later ticks skip the open step.
			IsToBeOpen = false;
			System.Windows.Forms.Application.DoEvents();
			GPS.ComPort = Settings.Port;
			GPS.BaudRate = Settings.Baudrate;
			// Handlers are attached before Start, so events raised at startup reach them; Closing
			// and GPSErrorInvoke detach them again.
			GPS.Error += GPSError;
			GPS.Position += GPSPosition;
			GPS.Start();
			IsOpen = true;
			GPSTimerEnabled = true;
			// Switches the timer from one-shot to periodic: fire now, then every second.
			GPSTimer.Change(0, 1000);
		} // BtnOpen_Click

		private void BtnSetup_Click(System.Object Sender, System.EventArgs E)
		{
			// Setup stays disabled and ticks stay gated while the modal dialog is open; the
			// settings are replaced only when the dialog returns OK.
			this.BtnSetup.Enabled = false;
			GPSTimerEnabled = false;
			var FormSetup = new TFormSetup(IsOpen);
			FormSetup.Settings = Settings;
			if (FormSetup.ShowDialog(this) == DialogResult.OK)
				Settings = FormSetup.Settings;
			TObjectHelper.Free(FormSetup);
			GPSTimerEnabled = true;
			this.BtnSetup.Enabled = true;
		} // BtnSetup_Click

		private void TFormMain_Closing(System.Object Sender, System.ComponentModel.CancelEventArgs E)
		{
			// Shutdown order: stop tick work, stop the timer, detach handlers, then stop the GPS
			// only if it is running.
			GPSTimerEnabled = false;
			this.Enabled = false;
			IsOpen = false;
			GPSTimer.Change(- 1, 1000);
			GPS.Position -= GPSPosition;
			GPS.Error -= GPSError;
			if (GPS.State == OpenNETCF.IO.Serial.GPS.States.Running)
				GPS.Stop();
			TObjectHelper.Free(GPS);
			TObjectHelper.Free(GPSTimer);
			// save parameters
			Settings.Selection = 0;
			if (this.CheckSexagesimal.Checked)
				Settings.Selection = Settings.Selection | 1;
			if (this.CheckFractional.Checked)
				Settings.Selection = Settings.Selection | 2;
			if (this.CheckDecimal.Checked)
				Settings.Selection = Settings.Selection | 4;
			if (this.CheckLink.Checked)
				Settings.Selection = Settings.Selection | 8;
			if (this.CheckKml.Checked)
				Settings.Selection = Settings.Selection | 16;
			//decimal digits is exchanged: dots 0 / commas 1
			if (this.RadioCommas.Checked)
				Settings.Selection = Settings.Selection | 256;
			Settings.Store();
		} // TFormMain_Closing

		private void BtnCancel_Click(System.Object Sender, System.EventArgs E)
		{
			// TFormMain_Closing disables the form: Mono drops the WM_CLOSE of a disabled form.
			this.GPSTimerEnabled = false;
			// Close raises Closing, which stops the GPS and stores the settings.
			this.Close();
		} // BtnCancel_Click

		private void BtnOk_Click(System.Object Sender, System.EventArgs E)
		{
			Position Pos;
			System.Text.StringBuilder Clipboard;
			this.GPSTimerEnabled = false;
			// BtnOk is enabled only after GPSPositionInvoke has enqueued a fix, and it is disabled
			// again when the buffer is cleared, so entry 0 exists here.
			Pos = DeltaBuffer.Peek(0) as Position;

			Clipboard = new StringBuilder();

			// Each selected block ends with "\r\n", and every block after the first is preceded by
			// another "\r\n". Sexagesimal plus Decimal therefore gives "S\r\n\r\nD\r\n".
			if (CheckSexagesimal.Checked)
			{
				// The sexagesimal values arrive as strings, so the culture's separator never
				// touches them; Replace turns their dots into commas when Commas is chosen.
				if (RadioCommas.Checked)
					Clipboard.Append(string.Format(GPSCultureInfo, Settings.SexagesimalFormat, PositionHelper.get_Latitude_Sexagesimal_Signed(Pos).Replace('.', ','),
                        PositionHelper.get_Longitude_Sexagesimal_Signed(Pos).Replace('.', ',')));
				else
					Clipboard.Append(string.Format(GPSCultureInfo, Settings.SexagesimalFormat, PositionHelper.get_Latitude_Sexagesimal_Signed(Pos),
						PositionHelper.get_Longitude_Sexagesimal_Signed(Pos)));
				Clipboard.Append("\r\n");
			}

			if (CheckFractional.Checked)
			{
				if (Clipboard.Length > 0)
					Clipboard.Append("\r\n");
                // These values are formatted by GPSCultureInfo, so the radio choice sets their
                // separator through the format strings from the settings.
                Clipboard.Append(string.Format(this.GPSCultureInfo,Settings.FractionalFormat, PositionHelper.get_Latitude_Fractional_Signed(Pos), 
                    PositionHelper.get_Longitude_Fractional_Signed(Pos)));	
				Clipboard.Append("\r\n");
			}

			if (CheckDecimal.Checked)
			{
				if (Clipboard.Length > 0)
					Clipboard.Append("\r\n");
				Clipboard.Append(string.Format(this.GPSCultureInfo, Settings.DecimalFormat, PositionHelper.get_Latitude_Decimal_Signed(Pos), PositionHelper.get_Longitude_Decimal_Signed(Pos)));
				Clipboard.Append("\r\n");
			}

			if (CheckLink.Checked)
			{
				if (Clipboard.Length > 0)
					Clipboard.Append("\r\n");
				Clipboard.Append(string.Format(this.GPSCultureInfo, Settings.GoogleLinkFormat, PositionHelper.get_Latitude_Decimal_Signed( Pos),PositionHelper.get_Longitude_Decimal_Signed(Pos)));
				Clipboard.Append("\r\n");
			}

			if (CheckKml.Checked)
			{
				if (Clipboard.Length > 0)
					Clipboard.Append("\r\n");
				Clipboard.Append(string.Format(this.GPSCultureInfo, Settings.GoogleKmlFormat, PositionHelper.get_Latitude_Decimal_Signed( Pos), PositionHelper.get_Longitude_Decimal_Signed(Pos)));
				Clipboard.Append("\r\n");
			}

			// The text is put in the hidden box and selected, then WM_COPY copies it; if no handle
			// is returned, nothing is copied but the form still closes.
			this.TextClipboard.Text = Clipboard.ToString();
			this.TextClipboard.SelectAll();
			IntPtr hTextClipboard = InteropServices.Units.InteropServices.HandleFromControl(this.TextClipboard);
			if (hTextClipboard != IntPtr.Zero)
			{
				InteropServices.Units.InteropServices.SendMessage(hTextClipboard, WM_COPY, 0, 0);
				// Lets the copy message be processed before Close tears the form down.
				System.Windows.Forms.Application.DoEvents();
			}
			this.Close();
		} // BtnOk_Click

		private void PanelPos_Paint(System.Object Sender, System.Windows.Forms.PaintEventArgs E)
		{
			// The width is used for both axes; the panel is 61 x 61, so the centre is at 30.
			int Size = PanelPos.Width;
			Position Pos0;
			Pen PenBlack;
			int I;
			Pen PenRed;
			Pen PenGreen;
			SolidBrush SolidBrushRed;

			PenBlack = new Pen(Color.Black);
			PenRed = new Pen(Color.Red);
			PenGreen = new Pen(Color.Green);
			SolidBrushRed = new SolidBrush(PenRed.Color);

			try
			{
				E.Graphics.DrawRectangle(PenBlack, 0, 0, PanelPos.Width - 1, PanelPos.Height - 1);
				// With an empty buffer only the frame is drawn, which clears the plot after the
				// fix is lost.
				if (DeltaBuffer.Count > 0)
				{
					E.Graphics.DrawLine(PenGreen, 0, Size / 2, Size - 1, Size / 2);
					E.Graphics.DrawLine(PenGreen, Size / 2, 0, Size / 2, Size - 1);

					Position Pos;
					Point P;
					bool SomeOutside;
					SomeOutside = false;
					Pos0 = DeltaBuffer.Peek(0) as Position;
					P = new Point(Size / 2, Size / 2);
					E.Graphics.DrawLine(PenBlack, P.X - 2, P.Y - 2, P.X + 2, P.Y + 2);
					E.Graphics.DrawLine(PenBlack, P.X - 2, P.Y + 2, P.X + 2, P.Y - 2);
					// Starts at 1 because entry 0 is the centre cross. Scale example: a longitude
					// difference of 0.00001° gives Round(6.673788) = 7, so the point is drawn at X
					// = 37.
					for (I = 1; I <= DeltaBuffer.Count - 1; I++)
					{
						Pos = DeltaBuffer.Peek((ushort)I) as Position;
						// Each later fix is plotted as its offset from entry 0, which is drawn at
						// the panel centre. The longitude and latitude differences go through WrapDegrees
						// so that a track crossing ±180° does not jump by 360°. For example, 179.9
						// minus -179.9 gives 359.8, which becomes -0.2.
						// Latitude is subtracted from the centre, as screen Y grows downward, so north is up.
						P = new Point(Convert.ToInt32(Math.Round(WrapDegrees(PositionHelper.get_Longitude_Decimal_Signed(Pos) - PositionHelper.get_Longitude_Decimal_Signed(Pos0)) * 667378.8m)) + Size / 2, -Convert.ToInt32(Math.Round(WrapDegrees(PositionHelper.get_Latitude_Decimal_Signed(Pos) - PositionHelper.get_Latitude_Decimal_Signed(Pos0)) * 667378.8m)) + Size / 2);
						// Points that would touch the frame are not drawn; with a width of 61,
						// only X and Y values from 1 to 59 are plotted.
						if (P.X < 1 || P.Y < 1 || P.X > PanelPos.Width - 2 || P.Y > PanelPos.Height - 2)
							SomeOutside = true;
						else
						{
							E.Graphics.DrawLine(PenBlack, P.X - 2, P.Y - 2, P.X + 2, P.Y + 2);
							E.Graphics.DrawLine(PenBlack, P.X - 2, P.Y + 2, P.X + 2, P.Y - 2);
						}
					}
					// A red inner frame shows that at least one fix lies off the panel.
					if (SomeOutside)
					{
						E.Graphics.DrawLine(PenRed, 1, 1, 1, Size - 2);
						E.Graphics.DrawLine(PenRed, 1, Size - 2, Size - 2, Size - 2);
						E.Graphics.DrawLine(PenRed, Size - 2, Size - 2, Size - 2, 1);
						E.Graphics.DrawLine(PenRed, Size - 2, 1, 1, 1);
					}
				}
			}
			finally
			{
				TObjectHelper.Free(PenBlack);
				TObjectHelper.Free(PenRed);
				TObjectHelper.Free(PenGreen);
				TObjectHelper.Free(SolidBrushRed);
			}
		} // PanelPos_Paint

		/// <summary>
		/// Draws two 11-pixel ticks below the panel's left and right edges, framing the LabelScale
		/// text under it.
		/// </summary>
		private void TFormMain_Paint(System.Object Sender, System.Windows.Forms.PaintEventArgs E)
		{
			Pen Pen = new Pen(Color.Black);
			try
			{
				E.Graphics.DrawLine(Pen, PanelPos.Left, PanelPos.Top + PanelPos.Height, PanelPos.Left, PanelPos.Top + PanelPos.Height + 11);
				E.Graphics.DrawLine(Pen, PanelPos.Left + PanelPos.Width - 1, PanelPos.Top + PanelPos.Height, PanelPos.Left + PanelPos.Width - 1, PanelPos.Top + PanelPos.Height + 11);
			}
			finally
			{
				TObjectHelper.Free(Pen);
			}
		} // TFormMain_Paint


	

		#region decimal helper fns

		

		/// <summary>
		/// Shifts by 360 once: 180 or more loses 360, and -180 or less gains 360. For example, 200
		/// becomes -160, and a difference of two longitudes (within ±360) ends within ±180.
		/// </summary>
		private static decimal WrapDegrees(decimal D)
		{
			const int C180 = 180;
			const int C360 = 360;
			const int CMinus180 = -180;

			decimal Result;

			if (D >= C180)
				Result = D - C360;
			else if (D <= CMinus180)
				Result = D + C360;
			else
				Result = D;
			return Result;
		} // WrapDegrees


		#endregion// decimal helper fns



		/// <summary>
		/// Changes the shared culture in place, so later formatting uses the new separator; the
		/// labels change only when the next fix is accepted.
		/// </summary>
		private void RadioFormat_Click(System.Object Sender, System.EventArgs E)
		{
			if (this.RadioCommas.Checked)
			{
				this.GPSCultureInfo.NumberFormat.NumberDecimalSeparator = ",";
				this.Refresh();
			}
			else if (this.RadioDots.Checked)
			{
				this.GPSCultureInfo.NumberFormat.NumberDecimalSeparator = ".";
				this.Refresh();
			}
		}

		protected override void Dispose(bool Disposing)
		{
			if (Disposing && ( this.components != null ))
				this.components.Dispose();
			base.Dispose(Disposing);
		} // Dispose

		public TFormMain()
		{
			InitializeComponent();
			// Cloned so that changing the separator does not alter the thread's current culture.
			this.GPSCultureInfo = (System.Globalization.CultureInfo)( System.Globalization.CultureInfo.CurrentCulture.Clone() );
			this.PanelPos.BackColor = System.Drawing.Color.FromArgb(236, 236, 236);
            new TUnfocuser(this.LabelSts, new Control[] { this.BtnOk, this.BtnCancel, this.BtnSetup });
			this.LabelSts.Font = new System.Drawing.Font(this.LabelSts.Font.Name, this.LabelSts.Font.Size, System.Drawing.FontStyle.Bold);
			this.LabelSts.Text = "Status: Stopped NotSet";
			FixAvailable = false;
			GPSTimerEnabled = false;
			this.PosQueue = new System.Collections.Queue();
			this.DeltaBuffer = new TCircularBuffer(30);
			this.TimerInvoke = new EventHandler(this.GPSTimerInvoke);
			this.PositionInvoke = new EventHandler(this.GPSPositionInvoke);
			this.ErrorInvoke = new EventHandler(this.GPSErrorInvoke);
			// Created disarmed (due time -1) so that no tick can run before the GPS object exists.
			this.GPSTimer = new System.Threading.Timer(new System.Threading.TimerCallback(this.GPSTimerCallback), null, - 1, 1000);
			// The settings are loaded before the check boxes and the separator are set from their
			// bits.
			this.Settings.Load();
			this.CheckSexagesimal.Checked = 0 != ( Settings.Selection & 1 );
			this.CheckFractional.Checked = 0 != ( Settings.Selection & 2 );
			this.CheckDecimal.Checked = 0 != ( Settings.Selection & 4 );
			this.CheckLink.Checked = 0 != ( Settings.Selection & 8 );
			this.CheckKml.Checked = 0 != ( Settings.Selection & 16 );
			//decimal digits is exchanged: dots 0 / commas 1
			if (0 != ( Settings.Selection & 256 ))
			{
				this.RadioCommas.Checked = true;
				this.GPSCultureInfo.NumberFormat.NumberDecimalSeparator = ",";
			}
			else
			{
				this.RadioDots.Checked = true;
				this.GPSCultureInfo.NumberFormat.NumberDecimalSeparator = ".";
			}
			this.GPS = new OpenNETCF.IO.Serial.GPS.GPS();
			this.BtnOk.Enabled = false;
			this.BtnSetup.Visible = true;
			IsOpen = false;
			IsToBeOpen = true;
			// Arms a single tick after 100 ms; its GPSTimerInvoke calls BtnOpen_Click.
			GPSTimer.Change(100, - 1);
		} // Create

		private void GPSTimerCallback(object Status)
		{
			// Control.Invoke blocks this pool thread until GPSTimerInvoke has finished on the UI
			// thread.
			if (GPSTimerEnabled || IsToBeOpen)
				this.Invoke( this.TimerInvoke );
		} // GPSTimerCallback

		private void GPSTimerInvoke(System.Object Sender, System.EventArgs E)
		{
			if (IsToBeOpen)
				BtnOpen_Click(null, null);
			if (GPSTimerEnabled)
			{
				this.LabelSts.Text = string.Format("Status: {0} {1}", System.Convert.ToString(GPS.State), System.Convert.ToString(GPS.FixIndicator));
				if (GPS.State == OpenNETCF.IO.Serial.GPS.States.Running)
					this.BtnSetup.Visible = false;
				// Without a running GPS and a fix, the buffer, labels and Copy button are reset.
				// The panel is repainted only on the tick where a fix was lost, so that it does
				// not redraw every second.
				if (GPS.State == OpenNETCF.IO.Serial.GPS.States.Running && GPS.FixIndicator != Fix_Indicator.NotSet)
					FixAvailable = true;
				else
				{
					Main.Units.Main.keybd_event(135, 0, 2, 4);
					DeltaBuffer.Clear();
					this.LabelSexagesimal.Text = "";
					this.LabelFractional.Text = "";
					this.LabelDecimal.Text = "";
					this.BtnOk.Enabled = false;
					if (FixAvailable)
						this.PanelPos.Refresh();
					FixAvailable = false;
				}
				this.Refresh();
			}
		} // GPSTimerInvoke

		private void GPSPosition(System.Object Sender, Position Pos)
		{
			Position P;
			// Fixes that arrive while Setup is open, after copy or before the first fix are
			// dropped.
			if (IsOpen && GPSTimerEnabled && FixAvailable)
			{
				P = Pos.clone();
				Monitor.Enter(PosQueue.SyncRoot);
				PosQueue.Enqueue(P);
				Monitor.Exit(PosQueue.SyncRoot);
				// Every enqueue is paired with exactly one Invoke, and each GPSPositionInvoke
				// dequeues one item.
				this.Invoke( this.PositionInvoke );
			}
		} // GPSPosition

		private void GPSPositionInvoke(System.Object Sender, System.EventArgs E)
		{
			Position P;
			Monitor.Enter(PosQueue.SyncRoot);
			P = PosQueue.Dequeue() as Position;
			Monitor.Exit(PosQueue.SyncRoot);
			// The first fix is always accepted; later ones need at least one second of SatTime. If
			// the last accepted fix is at 10:00:00.0, a fix at 10:00:00.5 is dropped and one at
			// 10:00:01.0 is kept.
			if (DeltaBuffer.Count == 0 || P.SatTime - this.EnqueueTime >= TimeSpan.FromSeconds(1))
			{
				this.EnqueueTime = P.SatTime;
				DeltaBuffer.Enqueue(P);
				this.PanelPos.Refresh();
				this.BtnOk.Enabled = true;
				if (this.RadioCommas.Checked)
				{
					this.LabelSexagesimal.Text = string.Format(this.GPSCultureInfo, "lat: {0}\r\nlon: {1}",
						PositionHelper.get_Latitude_Sexagesimal_Signed(P).Replace('.', ','),
						PositionHelper.get_Longitude_Sexagesimal_Signed(P).Replace('.', ','));
				}
				else
				{
					this.LabelSexagesimal.Text = string.Format(this.GPSCultureInfo, "lat: {0}\r\nlon: {1}", PositionHelper.get_Latitude_Sexagesimal_Signed(P),
						PositionHelper.get_Longitude_Sexagesimal_Signed(P));
				}
				// Fixed-point output with 6 and 8 digits; the separator comes from GPSCultureInfo.
				this.LabelFractional.Text = string.Format(this.GPSCultureInfo, "lat: {0:f6}\r\nlon: {1:f6}", PositionHelper.get_Latitude_Fractional_Signed(P), PositionHelper.get_Longitude_Fractional_Signed(P));
				this.LabelDecimal.Text = string.Format(this.GPSCultureInfo, "lat: {0:f8}\r\nlon: {1:f8}", PositionHelper.get_Latitude_Decimal_Signed(P), PositionHelper.get_Longitude_Decimal_Signed(P));
			}
		} // GPSPositionInvoke

		private void GPSError(System.Object Sender, Exception E, string Message, string GPSData)
		{
			// Stored in a field because the Invoke delegate carries no arguments.
			ErrorMessage = Message;
			this.Invoke( this.ErrorInvoke );
		} // GPSError

		private void GPSErrorInvoke(System.Object Sender, System.EventArgs E)
		{
			// Same shutdown as Closing, but the objects are kept and Setup is shown again so the
			// port settings can be changed.
			IsOpen = false;
			FixAvailable = false;
			GPSTimerEnabled = false;
			GPSTimer.Change(- 1, 1000);
			GPS.Position -= GPSPosition;
			GPS.Error -= GPSError;
			if (GPS.State == OpenNETCF.IO.Serial.GPS.States.Running)
				GPS.Stop();
			this.LabelSts.Text = string.Format("Error: {0}", ErrorMessage);
			this.LabelSts.ForeColor = Color.Red;
			this.BtnOk.Enabled = false;
			this.BtnSetup.Visible = true;
			this.Refresh();
		} // GPSErrorInvoke
	} // TFormMain
}
