using System;
using System.Globalization;
using Telviren.SDK.GIS.GPS.Parsers;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// One RMC message: date and time, position, speed and course over ground.
    /// </summary>
    public class RmcData
    {
        #region public properties

        /// <summary>
        /// DateTime.MinValue until a message with a time is read.
        /// </summary>
        public DateTime UtcDateTime
        {
            get { return _utcDateTime; }
            set { _utcDateTime = value; }
        }

        public Position Position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Speed over ground in knots.
        /// </summary>
        public double Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        /// <summary>
        /// Course over ground in degrees from true north.
        /// </summary>
        public double Heading
        {
            get { return _heading; }
            set { _heading = value; }
        }

        #endregion

        #region protected variables

        protected DateTime _utcDateTime = DateTime.MinValue;
        protected Position _position = new Position();
        protected double _speed;
        protected double _heading;

        #endregion

        #region Public methods

        /// <summary>
        /// Fields: 1 time, 2 status (not kept), 3-4 latitude, 5-6 longitude, 7 speed in knots,
        /// 8 course, 9 date as ddmmyy; magnetic variation and mode after it are not kept. Empty
        /// fields keep the defaults; without a date the day comes from UtcParser (today). Fewer
        /// than 10 fields, a missing '*' or a bad number or date throws.
        /// </summary>
        public static RmcData Parse(string inputString)
        {
            var rmcData = new RmcData();
            // trim off CRC
            var inputWithoutCRC = inputString.Substring(0, inputString.IndexOf('*'));
            var rmcString = inputWithoutCRC.Split(',');

            if (rmcString.Length < 10)
            {
                throw new FormatException("RMC needs at least 10 fields: " + inputString);
            }

            DateTime? utcTime = null;
            if (UtcParser.TryParse(rmcString[1], ref utcTime))
            {
                rmcData.UtcDateTime = utcTime.Value;
                if (!string.IsNullOrEmpty(rmcString[9]))
                {
                    var date = DateTime.ParseExact(rmcString[9], "ddMMyy", CultureInfo.InvariantCulture);
                    rmcData.UtcDateTime = DateTime.SpecifyKind(date + utcTime.Value.TimeOfDay, DateTimeKind.Utc);
                }
            }

            rmcData.Position.Latitude = PositionalDegree.Parse(rmcString[3] + "," + rmcString[4]);
            rmcData.Position.Longitude = PositionalDegree.Parse(rmcString[5] + "," + rmcString[6]);

            if (!string.IsNullOrEmpty(rmcString[7]))
            {
                rmcData.Speed = double.Parse(rmcString[7], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(rmcString[8]))
            {
                rmcData.Heading = double.Parse(rmcString[8], CultureInfo.InvariantCulture);
            }

            return rmcData;
        }

        /// <summary>
        /// False when Parse throws; rmcData is then null.
        /// </summary>
        public static bool TryParse(string inputString, out RmcData rmcData)
        {
            try
            {
                rmcData = RmcData.Parse(inputString);
                return true;
            }
            catch
            {
                rmcData = null;
                return false;
            }
        }

        #endregion
    }
}
