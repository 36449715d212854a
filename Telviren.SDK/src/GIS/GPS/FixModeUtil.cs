/*
 * Maps between the fix mode codes "M" and "A" and the FixMode values, in both directions.
 */
using System;

namespace Telviren.SDK.GIS.GPS
{
    public static class FixModeUtil
    {
        public static FixMode Parse(string inputString)
        {
            if (string.IsNullOrEmpty(inputString)) return FixMode.Unknown;
            // Matching ignores case, so "a" gives Automatic. Null, empty or any other text gives
            // Unknown.
            switch (inputString.ToUpper())
            {
                case "M":
                    return FixMode.Manual;
                case "A":
                    return FixMode.Automatic;
                default:
                    return FixMode.Unknown;
            }
        }

        public static string ToString(FixMode fixMode)
        {
            switch (fixMode)
            {
                case FixMode.Manual:
                    return "M";
                case FixMode.Automatic:
                    return "A";
                default:
                    // Any other value becomes an empty string, and Parse turns that back into
                    // Unknown.
                    return "";
            }
        }
        
    }
}
