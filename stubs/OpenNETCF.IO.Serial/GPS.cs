// Stand-in for OpenNETCF's serial GPS library for Windows CE (OpenNETCF.IO.Serial.GPS), which no
// registry serves: a small working replacement with only the members the program calls. It reads
// NMEA 0183 sentences from the port as a stream (a serial device, a pseudo-terminal or a FIFO).

namespace OpenNETCF.IO.Serial.GPS {
    using System;
    using System.Globalization;
    using System.IO;
    using System.Threading;

    public enum States { Stopped, Opening, Running }

    public enum Fix_Indicator { NotSet, Mode2D, Mode3D }

    public enum CardinalDirection { North, South, East, West }

    public delegate void PositionEventHandler(object sender, Position pos);

    public delegate void ErrorEventHandler(object sender, Exception exception, string message, string gpsData);

    /// <summary>
    /// One fix. All values are unsigned; the directions tell the hemisphere.
    /// </summary>
    public class Position {
        public decimal Latitude_Fractional;
        public decimal Longitude_Fractional;
        public CardinalDirection DirectionLatitude;
        public CardinalDirection DirectionLongitude;
        public DateTime SatTime;

        public decimal Latitude_Decimal {
            get { return ToDecimal(Latitude_Fractional); }
        }

        public decimal Longitude_Decimal {
            get { return ToDecimal(Longitude_Fractional); }
        }

        public string Latitude_Sexagesimal {
            get { return ToSexagesimal(Latitude_Fractional); }
        }

        public string Longitude_Sexagesimal {
            get { return ToSexagesimal(Longitude_Fractional); }
        }

        public Position clone() {
            return (Position)MemberwiseClone();
        }

        // NMEA gives degrees and minutes as one number, ddmm.mmmm.
        private static decimal ToDecimal(decimal Fractional) {
            decimal Degrees = Math.Truncate(Fractional / 100);
            return Degrees + (Fractional - Degrees * 100) / 60;
        }

        private static string ToSexagesimal(decimal Fractional) {
            decimal Degrees = Math.Truncate(Fractional / 100);
            decimal Minutes = Fractional - Degrees * 100;
            decimal Seconds = (Minutes - Math.Truncate(Minutes)) * 60;
            return string.Format(CultureInfo.InvariantCulture, "{0}°{1:00}'{2:00.00}\"", Degrees, Math.Truncate(Minutes), Seconds);
        }
    }

    public class GPS : IDisposable {
        public string ComPort = "COM1:";
        public int BaudRate = 4800;
        public event PositionEventHandler Position;
        public event ErrorEventHandler Error;
        private volatile States FState = States.Stopped;
        private volatile Fix_Indicator FFixIndicator = Fix_Indicator.NotSet;
        private Stream Port;

        public States State {
            get { return FState; }
        }

        public Fix_Indicator FixIndicator {
            get { return FFixIndicator; }
        }

        /// <summary>
        /// Returns at once; a background thread opens the port and reads it. The baud rate is
        /// kept only: a stream has none to set.
        /// </summary>
        public void Start() {
            FState = States.Opening;
            Thread Reader = new Thread(Read);
            Reader.IsBackground = true;
            Reader.Start();
        }

        /// <summary>
        /// Does not wait for the reader: the form's handlers call Control.Invoke from it while the
        /// UI thread stops the GPS, so a join would deadlock. The reader sees Stopped and ends.
        /// </summary>
        public void Stop() {
            FState = States.Stopped;
            Stream S = Port;
            Port = null;
            if (S != null) {
                S.Dispose();
            }
        }

        public void Dispose() {
            Stop();
        }

        private void Read() {
            string Line = "";
            try {
                Port = new FileStream(ComPort, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
                if (FState == States.Stopped) {
                    Port.Dispose();
                    return;
                }
                FState = States.Running;
                StreamReader Reader = new StreamReader(Port, System.Text.Encoding.ASCII);
                while (FState == States.Running) {
                    Line = Reader.ReadLine();
                    if (Line == null) {
                        throw new EndOfStreamException("The receiver sent no more data");
                    }
                    Parse(Line);
                }
            } catch (Exception E) {
                if (FState == States.Stopped) {
                    return;
                }
                Stop();
                ErrorEventHandler Handler = Error;
                if (Handler != null) {
                    Handler(this, E, string.Format("{1} ({0})", ComPort, E.Message), Line);
                }
            }
        }

        private void Parse(string Line) {
            Line = Line.Trim();
            int Star = Line.LastIndexOf('*');
            if (!Line.StartsWith("$") || Star < 0 || !ChecksumIsValid(Line, Star)) {
                return;
            }
            string[] Fields = Line.Substring(1, Star - 1).Split(',');
            if (Fields[0] == "GPGSA" && Fields.Length > 2) {
                if (Fields[2] == "2") {
                    FFixIndicator = Fix_Indicator.Mode2D;
                } else if (Fields[2] == "3") {
                    FFixIndicator = Fix_Indicator.Mode3D;
                } else {
                    FFixIndicator = Fix_Indicator.NotSet;
                }
            } else if (Fields[0] == "GPGGA" && Fields.Length > 5 && Fields[1] != "" && Fields[2] != "" && Fields[4] != "") {
                Position Pos = new Position();
                Pos.SatTime = DateTime.UtcNow.Date + DateTime.ParseExact(Fields[1].Split('.')[0], "HHmmss", CultureInfo.InvariantCulture).TimeOfDay;
                Pos.Latitude_Fractional = decimal.Parse(Fields[2], CultureInfo.InvariantCulture);
                Pos.DirectionLatitude = Fields[3] == "S" ? CardinalDirection.South : CardinalDirection.North;
                Pos.Longitude_Fractional = decimal.Parse(Fields[4], CultureInfo.InvariantCulture);
                Pos.DirectionLongitude = Fields[5] == "W" ? CardinalDirection.West : CardinalDirection.East;
                PositionEventHandler Handler = Position;
                if (Handler != null && FState == States.Running) {
                    Handler(this, Pos);
                }
            }
        }

        // The checksum is the exclusive or of the characters between '$' and '*', in hex.
        private static bool ChecksumIsValid(string Line, int Star) {
            int Sum = 0;
            for (int I = 1; I < Star; I++) {
                Sum ^= Line[I];
            }
            int Given;
            return int.TryParse(Line.Substring(Star + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out Given) && Given == Sum;
        }
    }
}
