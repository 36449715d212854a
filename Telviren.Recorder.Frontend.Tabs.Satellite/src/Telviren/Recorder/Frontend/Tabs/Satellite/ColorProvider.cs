using System.Drawing;

namespace Telviren.Recorder.Frontend.Tabs.Satellite
{
    public static class ColorProvider
    {
        /// <summary>
        /// Get color value
        /// </summary> 
        /// <param name="fraction">Fraction of range (0.0 to 1.0).</param> 
        /// <param name="range1">First fraction of range.</param> 
        /// <param name="range2">Second fraction of range.</param> 
        /// <returns>Color.</returns> 
        public static Color GetColor(double fraction, double range1, double range2)
        {
            double red = 0, green = 0, blue = 0;

            // Between range1 and range2 green stays full and blue falls by 1/range1 per unit, so
            // it reaches zero at 2*range1; a range2 above that gives negative blue.
            if ((range1 <= fraction) && (fraction < range2))
            {
                green = 1.0;
                blue = 1.0 - (1.0 / range1) * (fraction - range1);
            }
            else if ((0.0 <= fraction) && (fraction <= range1))
            {
                blue = 1.0;
                green = (1.0 / range1) * fraction;
            }
            else
            {
                // Values below zero or at or above range2 give plain green.
                green = 1.0;
            }

            // Blue is passed as the red channel and red as blue, so the colour's red byte carries
            // the blue value.
            return Color.FromArgb((int)(blue * 255), (int)(green * 255), (int)(red * 255));
        }
    }
}
