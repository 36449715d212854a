using System;
using System.Linq;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS.Parsers
{
    public class UtcParser
    {
        public static bool TryParse(string input, ref Nullable<DateTime> output)
        {
            double utcTime;

            // On failure output is left as the caller passed it.
            bool success = double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out utcTime);
            if (success)
            {
                // Example: 123519.5 gives hour 12, minute 35, second 19.5 and milli 500. The
                // modulo keeps each part in range for DateTime. Year, month and day come from
                // the current UTC date.
                int hour = (int)(utcTime / 10000) % 24;
                int minute = (int)((utcTime - hour * 10000) / 100) % 60;
                double second = (utcTime - minute * 100 - hour * 10000) % 60;
                int milli = (int)(((second - (int)second) * 1000));

                DateTime today = DateTime.UtcNow;
                output = new DateTime(today.Year, today.Month, today.Day, hour, minute, (int)second, milli, DateTimeKind.Utc);
            }
            return success;
        }
    }
}
