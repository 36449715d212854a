using System;
using System.Linq;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    public class ZdaData
    {
        /// <summary>
        /// Parse a ZDA GPS message from a string.
        /// A full message, starting with the Command Preamble ($) and ending with the message checksum (*XX) should be passed in.
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="utcTime">UTC time of the ZDA.</param>
        /// <returns></returns>
        public static bool Parse(string inputString, out DateTime utcTime)
        {
            utcTime = DateTime.MinValue;
            // A message without '*' makes Substring(0, -1) throw ArgumentOutOfRangeException.
            string csvData = inputString.Substring(0, inputString.IndexOf('*'));
            string[] entries = csvData.Split(',');

            if (entries.Length < 2)
                return false;

            Nullable<DateTime> nullableUtcTime = default(Nullable<DateTime>);
            // Only field 1, the time of day, is read. UtcParser takes the year, month and day from
            // DateTime.Now, so the message's date fields are never used.
            if (Telviren.SDK.GIS.GPS.Parsers.UtcParser.TryParse(entries[1], ref nullableUtcTime) && nullableUtcTime.HasValue)
            {
                utcTime = nullableUtcTime.Value;
                return true;
            }
            return false;
        }

        public static bool Update(GPSReading gpsReading, string nmea)
        {
            DateTime utcTime;
            if (ZdaData.Parse(nmea, out utcTime))
            {
                // gpsReading.Summary must be non-null here.
                gpsReading.Summary.UtcDateTime = utcTime;
                return true;
            }
            return false;
        }

    }
}
