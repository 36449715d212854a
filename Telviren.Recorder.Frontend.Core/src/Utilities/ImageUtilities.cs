/*
 * Rotates an image by an angle in degrees onto a new bitmap just large enough to hold the whole
 * rotated image. The output size comes from the sine and cosine projections of the source width
 * and height. The quadrant of the angle then picks three destination points, which GDI+ DrawImage
 * treats as the image's upper-left, upper-right and lower-left corners. The image is drawn with
 * high-quality smoothing and interpolation, and the caller owns the returned bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public static class ImageUtilities
    {
        public static Bitmap RotateImage(Image image, float angle)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            double width = image.Width;
            double height = image.Height;

            // Degrees become radians, and negative angles are raised by whole turns so the
            // quadrant tests below see them as non-negative; for example, -90 becomes 3π/2.
            double radians = angle*Math.PI/180.0;
            while (radians < 0)
                radians += 2*Math.PI;
            double A, B, C, D;

            // A to D are the horizontal and vertical projections of the two sides, and which side
            // pairs with sine or cosine depends on the quadrant.
            if ((radians >= 0 && radians < Math.PI/2) || (radians >= Math.PI && radians < 3*Math.PI/2))
            {
                A = Math.Abs(Math.Cos(radians))*width;
                B = Math.Abs(Math.Sin(radians))*width;
                C = Math.Abs(Math.Cos(radians))*height;
                D = Math.Abs(Math.Sin(radians))*height;
            }
            else
            {
                A = Math.Abs(Math.Sin(radians))*height;
                B = Math.Abs(Math.Cos(radians))*height;
                C = Math.Abs(Math.Sin(radians))*width;
                D = Math.Abs(Math.Cos(radians))*width;
            }

            // Example: a 100x50 image at 30° (cos 0.866, sin 0.5) gives A=86.6, B=50, C=43.3,
            // D=25, so the new size is 111.6 by 93.3.
            double newWidth = A + D;
            double newHeight = B + C;

            // Rounding up rather than truncating keeps a fractional edge from being clipped; the
            // 111.6 by 93.3 example becomes a 112x94 bitmap.
            int bitmapWidth = (int) Math.Ceiling(newWidth);
            int bitmapHeight = (int) Math.Ceiling(newHeight);
            var rotatedImage = new Bitmap(bitmapWidth, bitmapHeight);

            using (var g = Graphics.FromImage(rotatedImage))
            {
                // Set high quality so there aren't jaggies.
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                // DrawImage(Image, Point[]) takes the destination upper-left, upper-right and
                // lower-left corners and infers the fourth, so the order of the points sets the
                // rotation.
                Point[] corners;
                // In the 30° example, the upper-left lands at (25,0), the upper-right at (112,50)
                // and the lower-left at (0,43), which turns the image clockwise on screen.
                if (radians >= 0 && radians < Math.PI/2)
                {
                    corners = new[]
                    {
                        new Point((int) D, 0),
                        new Point(bitmapWidth, (int) B),
                        new Point(0, (int) C)
                    };
                }
                else if (radians >= Math.PI/2 && radians < Math.PI)
                {
                    corners = new[]
                    {
                        new Point(bitmapWidth, (int) B),
                        new Point((int) A, bitmapHeight),
                        new Point((int) D, 0)
                    };
                }
                else if (radians >= Math.PI && radians < 3*Math.PI/2)
                {
                    corners = new[]
                    {
                        new Point((int) A, bitmapHeight),
                        new Point(0, (int) C),
                        new Point(bitmapWidth, (int) B)
                    };
                }
                else
                {
                    corners = new[]
                    {
                        new Point(0, (int) C),
                        new Point((int) D, 0),
                        new Point((int) A, bitmapHeight)
                    };
                }

                g.DrawImage(image, corners);
            }

            return rotatedImage;
        }

    }
}
