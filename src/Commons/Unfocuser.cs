using System;
using System.Windows.Forms;

namespace Commons
{
	/// <summary>
	/// Hands the focus on from the given controls to the first one, so that the device's buttons
	/// keep no focus frame after a tap.
	/// </summary>
	public class TUnfocuser
	{
		private Control First;

		private void Control_GotFocus(System.Object Sender, System.EventArgs E)
		{
			First.Focus();
		} // Control_GotFocus

		public TUnfocuser(Control First, Control[] Controls)
		{
			this.First = First;
			foreach (Control C in Controls)
				C.GotFocus += new System.EventHandler(this.Control_GotFocus);
		} // Create
	} // TUnfocuser
}
