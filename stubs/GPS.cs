// Stands in for the GPS driver: fixes come from the text file named by GPS_FIXES, one a line:
// latitude;longitude;speed in knots;heading;altitude;satellites used (empty field = InvalidData).
using System;
using System.Globalization;
using System.IO;

namespace GPS
{
    public class GPSDriver
    {
        private string[] lines;
        private int next;

        public bool Opened { get; private set; }
        public double Latitude { get; private set; } = double.NaN;
        public double Longitude { get; private set; } = double.NaN;
        public double Speed { get; private set; } = double.NaN;
        public double Heading { get; private set; } = double.NaN;
        public double SeaLevelAltitude { get; private set; } = double.NaN;
        public double SatelliteUsedCount { get; private set; } = double.NaN;

        public double InvalidData
        {
            get { return double.NaN; }
        }

        // The file is read once; the place in it is kept across Close and Open.
        public void Open()
        {
            string path = Environment.GetEnvironmentVariable("GPS_FIXES");
            Opened = !string.IsNullOrEmpty(path) && File.Exists(path);
            if (Opened && lines == null)
            {
                lines = File.ReadAllLines(path);
            }
        }

        public void Close()
        {
            Opened = false;
        }

        public void GetDeviceData()
        {
        }

        // Takes the next fix; false once the file is spent or when not opened.
        public bool GetGpsData(int timeout)
        {
            if (!Opened || next >= lines.Length)
            {
                return false;
            }
            string[] f = lines[next++].Split(';');
            Latitude = Field(f, 0);
            Longitude = Field(f, 1);
            Speed = Field(f, 2);
            Heading = Field(f, 3);
            SeaLevelAltitude = Field(f, 4);
            SatelliteUsedCount = Field(f, 5);
            return true;
        }

        private static double Field(string[] f, int i)
        {
            if (i >= f.Length || f[i].Trim() == "")
            {
                return double.NaN;
            }
            return double.Parse(f[i], CultureInfo.InvariantCulture);
        }
    }
}
