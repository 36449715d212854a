/*
 * Parses a "degrees,direction" pair such as "33.02,E" into a MagneticVariation. Parse splits on
 * commas without trimming and needs at least two parts. It parses the first part as a decimal and
 * passes the second to DirectionUtil.Parse. TryParse wraps Parse and reports any exception as
 * false with a null result.
 */
using System;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS
{
    public class MagneticVariation
    {
        protected decimal _degrees;
        protected Direction _direction;

        public decimal Degrees { get { return _degrees; } set { _degrees = value; } }
        public Direction Direction { get { return _direction; } set { _direction = value; } }

        public static MagneticVariation Parse(string inputString)
        {
            var magneticVariation = new MagneticVariation();

            string[] components = inputString.Split(',');
            if (components.Length < 2) { throw new FormatException("Input string must be in the format of 33.02,E"); }

            // An empty degrees field, as in ",E", gives 0. NumberStyles.Number allows a sign, a
            // decimal point and thousands separators but not exponents, and other bad text throws.
            if (string.IsNullOrEmpty(components[0])) { magneticVariation.Degrees = 0.0M; }
            else { magneticVariation.Degrees = decimal.Parse(components[0], NumberStyles.Number, CultureInfo.InvariantCulture); }

            // No trim is done, so trailing spaces or a newline reach DirectionUtil.Parse as part
            // of the direction text.
            magneticVariation.Direction = DirectionUtil.Parse(components[1]);

            return magneticVariation;
        }

        /// <summary>
        /// Checks whether a value can be parsed into a MagneticVariation object
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="magneticVariation"></param>
        /// <returns></returns>
        public static bool TryParse(string inputString, out MagneticVariation magneticVariation)
        {
            try { magneticVariation = Parse(inputString); return true; }
            catch (Exception) { magneticVariation = null; return false; }
        }
    }

}
