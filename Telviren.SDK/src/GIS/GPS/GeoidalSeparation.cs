/*
 * Parses a "difference,unit" pair into a GeoidalSeparation. Unlike Elevation.Parse, it does not
 * throw for a missing or bad field. A bare comma, fewer than two parts or a number that cannot be
 * parsed all yield zero difference and the enum's default unit type. Because Parse catches its own
 * field errors, TryParse returns false only when something outside those catches throws, such as
 * Trim on a null input.
 */
using System;
using System.Linq;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS
{
    public class GeoidalSeparation
    {
        protected decimal _difference;
        protected UnitType _unitType;

        public decimal Difference { get { return _difference; } set { _difference = value; } }
        public UnitType UnitType { get { return _unitType; } set { _unitType = value; } }

        public static GeoidalSeparation Parse(string inputString)
        {
            var geoidalSeparation = new GeoidalSeparation();

            // A bare "," returns the defaults before any splitting.
            if (inputString == ",") { return geoidalSeparation; }

            string[] components = inputString.Trim().Split(',');
            if (components.Length < 2) { return geoidalSeparation; }

            // decimal.TryParse sets difference to zero on failure, so "abc,M" gives a Difference
            // of 0 with the unit Meters.
            try { decimal difference; decimal.TryParse(components[0], NumberStyles.Any, CultureInfo.InvariantCulture, out difference); geoidalSeparation.Difference = difference; }
            catch (Exception) { }

            try { geoidalSeparation.UnitType = UnitTypeUtil.Parse(components[1]); }
            catch (Exception) { }

            return geoidalSeparation;
        }

        /// <summary>
        /// Checks whether a value can be parsed into a geoidal separation object
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="geoidalSeparation"></param>
        /// <returns></returns>
        public static bool TryParse(string inputString, out GeoidalSeparation geoidalSeparation)
        {
            try { geoidalSeparation = Parse(inputString); return true; }
            catch (Exception) { geoidalSeparation = null; return false; }
        }
    }
}
