using System;
using System.Collections.Generic;
using System.Drawing;
using Telviren.SDK.Data.Attributes;

namespace Telviren.SDK.Data.Internal
{
    /// <summary>
    /// Samples a colour map into a fixed number of steps, index 0 being the low end.
    /// </summary>
    public class ColorRamp
    {
        private readonly int _steps;

        public ColorRamp(int steps)
        {
            _steps = steps;
        }

        public IDictionary<int, Color> GetColors(ColorMap map)
        {
            var colors = new Dictionary<int, Color>();
            for (var i = 0; i < _steps; i++)
            {
                var t = _steps > 1 ? (double)i / (_steps - 1) : 0;
                colors[i] = Sample(map, t);
            }
            return colors;
        }

        /// <summary>
        /// Jet runs dark blue, blue, cyan, yellow, red, dark red; Hot runs black, red, yellow,
        /// white.
        /// </summary>
        private static Color Sample(ColorMap map, double t)
        {
            switch (map)
            {
                case ColorMap.Gray:
                    return FromUnit(t, t, t);
                case ColorMap.Hot:
                    return FromUnit(3 * t, 3 * t - 1, 3 * t - 2);
                default:
                    return FromUnit(1.5 - System.Math.Abs(4 * t - 3), 1.5 - System.Math.Abs(4 * t - 2), 1.5 - System.Math.Abs(4 * t - 1));
            }
        }

        private static Color FromUnit(double r, double g, double b)
        {
            Func<double, int> c = v => (int)System.Math.Round(255 * System.Math.Max(0, System.Math.Min(1, v)));
            return Color.FromArgb(255, c(r), c(g), c(b));
        }
    }
}
