/*
 * Stretches image contrast and scales colour channels for bitmaps. Normalize wraps the bitmap in
 * an Emgu BGR image and builds a cumulative grayscale histogram. It clips about 1% of pixels at
 * each end and linearly maps the remaining range onto 0-255, plus an optional brighten offset, for
 * all channels. AdjustRGB and AdjustRGBHSV instead edit a bitmap in place through LockBits. The
 * HSV variant runs each pixel through rgb2hsv and hsv2rgb, with clamp keeping every written value
 * in byte range.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Emgu.CV;
using Emgu.CV.Structure;

namespace Telviren.SDK.Imaging
{
	public static class BitmapOperations
	{
		/// <summary>
		/// Factory Normalize to normalize within 0-255 range
		/// </summary>
		public static Bitmap Normalize(this Bitmap src, double brighten = 0, bool isEquirectangular = false)
		{
			Image<Bgr, byte> img = new Image<Bgr, byte>(src);
			// Returns a new image; the source bitmap itself is not modified.
			Image<Bgr, byte> norm = HistogramNormalization(img, brighten, isEquirectangular);
			return norm.ToBitmap();
		}

		/// <summary>
		/// perform "Histogram Normalization" on an image, using its grayscale histogram.
		/// </summary>
		/// <param name="src">BGR, only GRAY is actually used</param>
		/// <returns>the resulting image</returns>
		private static Image<Bgr, byte> HistogramNormalization(Image<Bgr, byte> src, double brighten, bool isEquirectangular = false)
		{
			double percentage1 = 2;
			int histSize = 256;
			double alpha, beta;

			// With the equirectangular flag, grey level 0 is left out of the cumulative counts and
			// the search for the minimum begins at 1, so black pixels don't count towards the
			// clip.
			int start = isEquirectangular ? 1 : 0;
			double minimum = 0;
			double maximum = 0;
			System.Drawing.Point minLoc = new System.Drawing.Point(), maxLoc = new System.Drawing.Point();

			IImage imgGray = new Image<Gray, byte>(src.Size);
			DenseHistogram hist = new DenseHistogram(histSize, new RangeF(0, 256));
			// One-channel input is used as is and three-channel input is converted to gray; any
			// other channel count returns null.
			switch (src.NumberOfChannels)
			{
				case 1:
					imgGray = src;
					break;

				case 3:
					imgGray = src.Convert<Gray, Byte>();
					break;

				default:
					return null;
			}

			IImage[] _imgGray = { imgGray };

			// With a zero clip percentage, the plain darkest and brightest gray values are used
			// instead of a histogram search.
			if (percentage1 == 0)
				CvInvoke.cvMinMaxLoc(imgGray.Ptr, ref minimum, ref maximum, ref minLoc, ref maxLoc, IntPtr.Zero);
			else
			{
				hist.Calculate(_imgGray, /*accumulate*/ false, /*mask*/null);

				float[] hist_sum = new float[histSize];
				float[] hist_values = new float[histSize];
				// Copies the 256 per-level pixel counts so a running total can be built in
				// hist_sum.
				Array.Copy(hist.MatND.ManagedArray, hist_values, histSize);
				hist_sum[start] = hist_values[start];
				for (int g = start + 1; g != histSize; g++)
					hist_sum[g] = hist_sum[g - 1] + hist_values[g];

				double hist_sum_max = hist_sum.Last();
				// Turns the percentage into a pixel count and halves it for each end, e.g. 10000
				// pixels gives 2*10000/100 = 200, then 100.
				percentage1 = (percentage1 * hist_sum_max) / 100;
				percentage1 = percentage1 / 2;

				minimum = start;
				// Lowest level whose cumulative count reaches the clip count, e.g. the first level
				// with at least 100 pixels at or below it.
				while (hist_sum[(int)minimum] < percentage1)
					minimum++;

				maximum = histSize - 1;
				// Walks down from 255 while the cumulative count is still within the upper clip
				// count of the total, stopping at the minimum.
				while (maximum > minimum && hist_sum[(int)maximum] >= (hist_sum_max - percentage1))
					maximum--;
			}

			// At least one grey level wide, so a histogram piled on one level keeps alpha finite.
			double brightness = System.Math.Max(maximum - minimum, 1);
			// Linear map sending minimum to 0 and maximum to 255, e.g. min 20 and max 220 give
			// alpha 255/200 = 1.275 and beta -25.5 + brighten.
			alpha = (histSize - 1) / brightness;
			beta = -minimum * alpha + brighten;
			return src.ConvertScale<byte>(alpha, beta);
		}

		#region brighten

		/// <summary>
		/// Keeps a scaled channel inside 0-255 before it is cast to byte.
		/// </summary>
		private static float clamp(float value)
		{
			float minVal = 0;
			float maxVal = 255;

			if (value < minVal)
				return minVal;
			else if (value > maxVal)
				return maxVal;
			else
				return value;
		}

		private static float minimum(float x, float y, float z)
		{
			if (x < y)
			{
				if (x < z)
					return x;
				else
					return z;
			}
			else
			{
				if (y < z)
					return y;
				else
					return z;
			}
		}

		private static float maximum(float x, float y, float z)
		{
			if (x > y)
			{
				if (x > z)
					return x;
				else
					return z;
			}
			else
			{
				if (y > z)
					return y;
				else
					return z;
			}
		}

		/// <summary>
		/// Hue comes out in degrees 0-360, saturation in 0-1, and value on the input scale (0-255
		/// here). A black pixel (max 0) gets hue -1 and saturation 0.
		/// </summary>
		private unsafe static void rgb2hsv(float r, float g, float b, float* h, float* s, float* v)
		{
			float min = minimum(r, g, b);
			float max = maximum(r, g, b);

			*v = max;

			float delta = max - min;

			if (max != 0)
				*s = delta / max;
			else
			{
				*s = 0;
				*h = -1;
				return;
			}

			// The sector offset depends on which channel is largest, e.g. pure green gives 2 + 0 =
			// 2, i.e. 120 degrees.
			if (r == max)
				*h = (g - b) / delta;
			else if (g == max)
				*h = 2 + (b - r) / delta;
			else
				*h = 4 + (r - g) / delta;

			*h = *h * 60;

			if (*h < 0) *h = *h + 360;
		}

		private unsafe static void hsv2rgb(float* r, float* g, float* b, float h, float s, float v)
		{
			if (s == 0)
			{
				*r = *g = *b = v;
				return;
			}

			// Splits the hue into a sector 0-5 and a fraction, e.g. 90 degrees gives 1.5, so i = 1
			// and f = 0.5.
			h /= 60;

			int i = (int)h;

			float f = h - i;
			float p = v * (1 - s);
			float q = v * (1 - (s * f));
			float t = v * (1 - s * (1 - f));

			switch (i)
			{
				case 0:
					*r = v;
					*g = t;
					*b = p;
					break;
				case 1:
					*r = q;
					*g = v;
					*b = p;
					break;
				case 2:
					*r = p;
					*g = v;
					*b = t;
					break;
				case 3:
					*r = p;
					*g = q;
					*b = v;
					break;
				case 4:
					*r = t;
					*g = p;
					*b = v;
					break;
				// Sector 5 (300-360 degrees) falls to this branch.
				default:
					*r = v;
					*g = p;
					*b = q;
					break;
			}
		}

		public unsafe static void AdjustRGB(this Bitmap src, float r, float g, float b)
		{
			Rectangle rect = new Rectangle(0, 0, src.Width, src.Height);
			BitmapData ptr = src.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

			// Rows can carry padding bytes, so each row starts at y*stride rather than y*width*3.
			int stride = ptr.Stride;
			byte* img_ptr = (byte*)ptr.Scan0.ToPointer();

			for (int y = 0; y < ptr.Height; y++)
				for (int x = 0; x < ptr.Width; x++)
				{
					// In 24bpp memory each pixel is stored as blue, green and red, so byte 0 takes
					// the blue factor.
					img_ptr[(y * stride) + (x * 3)] = (byte)(clamp(img_ptr[(y * stride) + (x * 3)] * b));
					img_ptr[(y * stride) + (x * 3) + 1] = (byte)(clamp(img_ptr[(y * stride) + (x * 3) + 1] * g));
					img_ptr[(y * stride) + (x * 3) + 2] = (byte)(clamp(img_ptr[(y * stride) + (x * 3) + 2] * r));
				}

			src.UnlockBits(ptr);
		}

		public unsafe static void AdjustRGBHSV(this Bitmap src, float red, float green, float blue, float hue, float sat, float val)
		{
			Rectangle rect = new Rectangle(0, 0, src.Width, src.Height);
			BitmapData ptr = src.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

			int stride = ptr.Stride;
			byte* img_ptr = (byte*)ptr.Scan0.ToPointer();

			for (int y = 0; y < ptr.Height; y++)
				for (int x = 0; x < ptr.Width; x++)
				{
					float _b = img_ptr[(y * stride) + (x * 3)];
					float _g = img_ptr[(y * stride) + (x * 3) + 1];
					float _r = img_ptr[(y * stride) + (x * 3) + 2];

					// Per-channel gains are applied and clamped before the HSV step, so hue and
					// saturation are measured on the adjusted colour.
					_b = (clamp(_b * blue));
					_g = (clamp(_g * green));
					_r = (clamp(_r * red));

					float _hue, _sat, _val;
					rgb2hsv(_r, _g, _b, &_hue, &_sat, &_val);
					// Hue is scaled by a factor rather than rotated by an offset.
					_hue *= hue;
					_sat *= sat;
					_val *= val;
					hsv2rgb(&_r, &_g, &_b, _hue, _sat, _val);

					// The final clamp bounds the value scaling, which can push channels above 255.
					img_ptr[(y * stride) + (x * 3)] = (byte)(clamp(_b));
					img_ptr[(y * stride) + (x * 3) + 1] = (byte)(clamp(_g));
					img_ptr[(y * stride) + (x * 3) + 2] = (byte)(clamp(_r));
				}

			src.UnlockBits(ptr);
		}

		#endregion brighten
	}
}
