/*
 * Converts between the hemisphere letters of NMEA fields and the Direction enum in both
 * directions. The four named directions round-trip through Parse and ToString, while Unknown
 * becomes an empty string and an empty string parses back to Unknown.
 */
using System;

namespace Telviren.SDK.GIS.GPS
{
    public static class DirectionUtil
    {
        public static Direction Parse(string inputString)
        {
            if (string.IsNullOrEmpty(inputString)) return Direction.Unknown;
            // Case-insensitive. Any other letter maps to Unknown.
            switch (inputString.ToUpper())
            {
                case "N":
                    return Direction.North;
                case "S":
                    return Direction.South;
                case "E":
                    return Direction.East;
                case "W":
                    return Direction.West;
                default:
                    return Direction.Unknown;
            }
        }

        /// <summary>
        /// Always writes the letter in upper case, so Parse("n") followed by ToString gives "N".
        /// </summary>
        public static string ToString(Direction direction)
        {
            switch (direction)
            {
                case Direction.North:
                    return "N";
                case Direction.South:
                    return "S";
                case Direction.East:
                    return "E";
                case Direction.West:
                    return "W";
                default:
                    return "";
            }
        }
    }
}
