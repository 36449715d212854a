/*
 * Parses a comma-separated reading such as "2398,M" into a decimal value and a unit type. Parse
 * trims the input, splits it on commas and needs at least two parts. An empty part leaves its
 * field at the default. TryParse wraps Parse and turns any failure into false with a null result.
 */
using System;
using System.Linq;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS
{
    public class Elevation
    {
        protected decimal _value;
        protected UnitType _unitType;

        public decimal Value { get { return _value; } set { _value = value; } }
        public UnitType UnitType { get { return _unitType; } set { _unitType = value; } }

        public static Elevation Parse(string inputString)
        {
            var elevation = new Elevation();

            string[] components = inputString.Trim().Split(',');
            // Input with fewer than two parts, such as "2398", throws. Parts after the second are
            // ignored.
            if (components.Length < 2) { throw new FormatException("Input string must be in the format 2398,M"); }

            // Text that is not a number throws FormatException here. An empty first part leaves
            // Value at zero.
            if (components[0] != null && components[0] != "") { elevation.Value = decimal.Parse(components[0], NumberStyles.Any, CultureInfo.InvariantCulture); }
            if (components[1] != null && components[1] != "") { elevation.UnitType = UnitTypeUtil.Parse(components[1]); }

            return elevation;

        }

        /// <summary>
        /// Checks whether a value can be parsed into an elevation object
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="elevation"></param>
        /// <returns></returns>
        public static bool TryParse(string inputString, out Elevation elevation)
        {
            // This catches every exception, including the NullReferenceException that Trim raises
            // on a null input.
            try { elevation = Parse(inputString); return true; }
            catch (Exception) { elevation = null; return false; }
        }
    }
}
