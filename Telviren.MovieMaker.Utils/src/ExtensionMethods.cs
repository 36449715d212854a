/*
 * Extension helpers that convert radians to degrees and copy a bitmap into 24-bit RGB.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
namespace Telviren.MovieMaker.Utils
{
    public static class ExtensionMethods
    {

        public static double RadToDegrees(this double rad)
        {
            // Example: Math.PI gives 180.
            return rad * 360 / (Math.PI * 2);
        }
        /// <summary>
        /// Returns a new bitmap drawn at the same size; the input is not disposed.
        /// </summary>
        public static Bitmap ConvertToRgb(this Bitmap bmp)
        {
            var converted = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format24bppRgb);
            using (var graphics = Graphics.FromImage(converted))
            {
                graphics.DrawImage(bmp, new Rectangle(0, 0, converted.Width, converted.Height));
            }
            return converted;
        }
    }


}
