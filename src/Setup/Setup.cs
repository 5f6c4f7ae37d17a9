namespace Setup
{
	using Microsoft.Win32;

	/// <summary>
	/// The program's settings: the receiver's port and the copied formats. A record, so that the
	/// setup dialog edits a copy that the main form takes back only on OK.
	/// </summary>
	public struct TTutorAssistSettings
	{
		private const string KeyName = "Software\\GPS2Clipboard";

		public string Port;
		public int Baudrate;
		// 1 sexagesimal, 2 fractional, 4 decimal, 8 Google Maps link, 16 Google KML, 256 commas
		public int Selection;
		// string.Format templates: {0} is the latitude, {1} the longitude
		public string SexagesimalFormat;
		public string FractionalFormat;
		public string DecimalFormat;
		public string GoogleLinkFormat;
		public string GoogleKmlFormat;

		/// <summary>
		/// Every value not stored yet takes its default; Sexagesimal alone is checked, as in the
		/// main form's designer.
		/// </summary>
		public void Load()
		{
			RegistryKey Key = Registry.CurrentUser.CreateSubKey(KeyName);
			try
			{
				Port = (string)Key.GetValue("Port", "COM1:");
				Baudrate = (int)Key.GetValue("Baudrate", 4800);
				Selection = (int)Key.GetValue("Selection", 1);
				SexagesimalFormat = (string)Key.GetValue("SexagesimalFormat", "{0} {1}");
				FractionalFormat = (string)Key.GetValue("FractionalFormat", "{0:f6} {1:f6}");
				DecimalFormat = (string)Key.GetValue("DecimalFormat", "{0:f8} {1:f8}");
				GoogleLinkFormat = (string)Key.GetValue("GoogleLinkFormat", "http://maps.google.com/maps?q={0:f8},{1:f8}");
				GoogleKmlFormat = (string)Key.GetValue("GoogleKmlFormat", "<Point><coordinates>{1:f8},{0:f8},0</coordinates></Point>");
			}
			finally
			{
				Key.Close();
			}
		} // Load

		public void Store()
		{
			RegistryKey Key = Registry.CurrentUser.CreateSubKey(KeyName);
			try
			{
				Key.SetValue("Port", Port);
				Key.SetValue("Baudrate", Baudrate);
				Key.SetValue("Selection", Selection);
				Key.SetValue("SexagesimalFormat", SexagesimalFormat);
				Key.SetValue("FractionalFormat", FractionalFormat);
				Key.SetValue("DecimalFormat", DecimalFormat);
				Key.SetValue("GoogleLinkFormat", GoogleLinkFormat);
				Key.SetValue("GoogleKmlFormat", GoogleKmlFormat);
			}
			finally
			{
				Key.Close();
			}
		} // Store
	} // TTutorAssistSettings
}
