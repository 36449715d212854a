using System;
using System.Globalization;

namespace Telviren.Import.Video.Generic
{
    /// <summary>
    /// Konvertierung von Strings in DateTime anhand vordefinierter Formate.
    /// Zur Verwendung können sowohl systemeigene Formatstrings verwendet werden als auch besondere Normen
    /// </summary>
    public class TimeConverter
    {
        public DateTime Convert(string stamp, string format, bool isUTC)
        {
            CultureInfo dateProvider = CultureInfo.InvariantCulture;

            // Lowercasing makes "iso" and "seconds" case-insensitive, but custom formats like "HH"
            // versus "hh" also get lowercased and change meaning; null format throws.
            switch (format.ToLower())
            {
                case "iso":
                    return DateTime.Parse(stamp,
                        dateProvider,
                        isUTC ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal);

                case "seconds":
                    // Seconds count from today's local midnight, so "3600.5" gives 01:00:00.5
                    // today; isUTC is ignored here.
                    return DateTime.Today.AddSeconds(Double.Parse(stamp));

                default:
                    // Stamp must match the format exactly under invariant culture, otherwise
                    // FormatException.
                    return DateTime.ParseExact(stamp, format, dateProvider,
                        isUTC ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal);
            }
        }
    }
}
