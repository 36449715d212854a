/*
 * Formats numbers and times for text independent of the machine's culture: doubles use the
 * invariant number format, and times become UTC hours, minutes, seconds and milliseconds.
 */
using System;
using System.Globalization;

namespace Telviren.SDK.Utils.String
{
    public static class Converter
    {
        public static string IC(double value)
        {
            return InvariantCulture(value);
        }

        public static string InvariantCulture(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }

        public static string UTC(DateTime time)
        {
            // For example, 14:05:09.123 UTC becomes "140509.123".
            return time.ToUniversalTime().ToString("HHmmss.fff", CultureInfo.InvariantCulture);
        }
    }
}
