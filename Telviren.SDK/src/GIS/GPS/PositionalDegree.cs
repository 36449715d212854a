using System;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS
{
    public class PositionalDegree
    {
        protected Direction _direction;
        protected decimal _degrees;

        public Direction Direction { get { return _direction; } set { _direction = value; } }
        public decimal Degrees { get { return _degrees; } set { _degrees = value; } }


        public override string ToString()
        {
            // The invariant culture keeps '.' as the decimal point, so the text parses back
            // through Parse in any locale.
            return _degrees.ToString(CultureInfo.InvariantCulture) + "," + DirectionUtil.ToString(_direction);
        }

        public static PositionalDegree Parse(string inputString)
        {
            var positionalDegree = new PositionalDegree();
            string[] components = inputString.Trim().Split(',');
            // Input with no comma returns zero degrees and the default direction instead of
            // throwing.
            if (components.Length < 2) { return positionalDegree; }
            positionalDegree.Direction = DirectionUtil.Parse(components[1]);
            decimal result;
            // A number that cannot be parsed leaves Degrees at zero, while the direction from the
            // line above is still kept.
            if (decimal.TryParse(components[0], NumberStyles.Number, CultureInfo.InvariantCulture, out result))
            {
                positionalDegree.Degrees = result;
            }
            return positionalDegree;
        }

        public static bool TryParse(string inputString, out PositionalDegree positionalDegree)
        {
            try { positionalDegree = Parse(inputString); return true; }
            catch (Exception) { positionalDegree = null; return false; }
        }

        public double ToDouble()
        {
            var degreesAndMinutes = Convert.ToDouble(this.Degrees);
            // Dividing by 100 and truncating splits the packed value. For example, 4807.038 gives
            // 48 degrees and 7.038 minutes, and the next line turns that into 48 + 7.038/60 =
            // 48.1173.
            uint deg = (uint)((double)degreesAndMinutes / 100);
            var decimalDegrees = deg + ((degreesAndMinutes - (deg * 100)) / 60);

            // South and West make the result negative, and every other direction leaves it
            // positive.
            if (this.Direction == Direction.South || this.Direction == Direction.West)
            {
                decimalDegrees = decimalDegrees * -1;
            }

            return decimalDegrees;
        }
    }
}
