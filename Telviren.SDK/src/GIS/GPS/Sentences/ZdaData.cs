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
            // Field 1 is the time of day and fields 2, 3 and 4 the day, month and year; without a
            // readable date, UtcParser's current UTC date stays.
            if (Telviren.SDK.GIS.GPS.Parsers.UtcParser.TryParse(entries[1], ref nullableUtcTime) && nullableUtcTime.HasValue)
            {
                utcTime = nullableUtcTime.Value;
                DateTime date;
                if (entries.Length > 4 && DateTime.TryParseExact(entries[2] + entries[3] + entries[4], "ddMMyyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
                    utcTime = DateTime.SpecifyKind(date + utcTime.TimeOfDay, DateTimeKind.Utc);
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
