using System;
using System.Globalization;
using Telviren.SDK.GIS.GPS.Parsers;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// One GGA message: time, position, fix quality, satellites in use and height of the fix.
    /// </summary>
    public class GgaData
    {
        #region public properties

        public DateTime UtcTime
        {
            get { return _utcTime; }
            set { _utcTime = value; }
        }

        public Position Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Quality Quality
        {
            get { return _quality; }
            set { _quality = value; }
        }

        public int NumberOfSatelitesInUse
        {
            get { return _numberOfSatelitesInUse; }
            set { _numberOfSatelitesInUse = value; }
        }

        /// <summary>
        /// Antenna height above the geoid; null when the message has none.
        /// </summary>
        public Elevation Elevation
        {
            get { return _elevation; }
            set { _elevation = value; }
        }

        /// <summary>
        /// Geoid height above the WGS84 ellipsoid; null when the message has none.
        /// </summary>
        public GeoidalSeparation GeoidalSeparation
        {
            get { return _geoidalSeparation; }
            set { _geoidalSeparation = value; }
        }

        #endregion

        #region protected variables

        protected DateTime _utcTime = DateTime.MinValue;
        protected Position _position = new Position();
        protected Quality _quality = Quality.Invalid;
        protected int _numberOfSatelitesInUse;
        protected Elevation _elevation;
        protected GeoidalSeparation _geoidalSeparation;

        #endregion

        #region Public methods

        /// <summary>
        /// Fields: 1 time, 2-3 latitude, 4-5 longitude, 6 quality, 7 satellites in use, 8 HDOP
        /// (not kept), 9-10 altitude, 11-12 geoidal separation. Empty fields keep the defaults, as
        /// a receiver without a fix sends them; a message with fewer than 13 fields comes back
        /// empty. A '*' is required, and a non-numeric field throws out of Parse.
        /// </summary>
        public static GgaData Parse(string inputString)
        {
            var ggaData = new GgaData();
            // trim off CRC
            var inputWithoutCRC = inputString.Substring(0, inputString.IndexOf('*'));
            var ggaString = inputWithoutCRC.Split(',');

            if (ggaString.Length < 13)
            {
                return ggaData;
            }

            DateTime? utcTime = null;
            if (UtcParser.TryParse(ggaString[1], ref utcTime))
            {
                ggaData.UtcTime = utcTime.Value;
            }

            ggaData.Position.Latitude = PositionalDegree.Parse(ggaString[2] + "," + ggaString[3]);
            ggaData.Position.Longitude = PositionalDegree.Parse(ggaString[4] + "," + ggaString[5]);

            if (!string.IsNullOrEmpty(ggaString[6]))
            {
                ggaData.Quality = (Quality)int.Parse(ggaString[6], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(ggaString[7]))
            {
                ggaData.NumberOfSatelitesInUse = int.Parse(ggaString[7], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(ggaString[9]))
            {
                ggaData.Elevation = Elevation.Parse(ggaString[9] + "," + ggaString[10]);
            }
            if (!string.IsNullOrEmpty(ggaString[11]))
            {
                ggaData.GeoidalSeparation = GeoidalSeparation.Parse(ggaString[11] + "," + ggaString[12]);
            }

            return ggaData;
        }

        #endregion
    }
}
