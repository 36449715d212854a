using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Ladybug;

namespace Telviren.SDK.Decoding
{
    public partial class LadybugImageDecoder
    {
        /// <summary>
        /// The Ladybug data formats of more than eight bits a sample.
        /// </summary>
        private static class dataFormat
        {
            public static bool isHighBitDepth(LadybugDataFormat format)
            {
                switch (format)
                {
                    case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW12:
                    case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW12:
                    case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW16:
                    case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16:
                    case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12:
                    case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Converts the six sensor images of the frame into one bitmap per camera, with the colour
        /// processing that the image quality asks for (half size at 50 or below). With rectify and
        /// a calibration the cameras come out rectified; otherwise as the sensors saw them.
        /// </summary>
        private unsafe IEnumerable<Bitmap> ConvertToBitmaps(LadybugImage image, IDecodingOptions options)
        {
            LadybugColorProcessingMethod method = DetermineColorProcessingMethod(options);
            if (_colorProcessingMethod != method)
            {
                HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.SetColorProcessingMethod(_ladybugContext, method));
                _colorProcessingMethod = method;
            }

            int cols = (int)(IsCompressed ? image.uiCols / 2 : image.uiCols);
            int rows = (int)(IsCompressed ? image.uiRows / 2 : image.uiRows);
            int cameraBytes = cols * rows * 4;
            if (_textureBuffer == null || _textureBuffer.Length < 6 * cameraBytes)
            {
                _textureBuffer = new byte[6 * cameraBytes];
            }

            var bitmaps = new List<Bitmap>();
            fixed (byte* textures = _textureBuffer)
            {
                byte** buffers = stackalloc byte*[6];
                for (int camera = 0; camera < 6; camera++)
                {
                    buffers[camera] = textures + camera * cameraBytes;
                }
                HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.ConvertImage(_ladybugContext, ref image, buffers, LadybugPixelFormat.LADYBUG_BGRU));

                if (_rectify && _calibrationFile != null)
                {
                    HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.UpdateTextures(_ladybugContext, 6, buffers, LadybugPixelFormat.LADYBUG_BGRU));
                    foreach (LadybugOutputImage camera in RectifiedCamEnumValues)
                    {
                        LadybugProcessedImage processed;
                        HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.RenderOffScreenImage(_ladybugContext, camera, LadybugPixelFormat.LADYBUG_BGR, out processed));
                        bitmaps.Add(CopyToBitmap((IntPtr)processed.pData, (int)processed.uiCols, (int)processed.uiRows, 3 * (int)processed.uiCols, PixelFormat.Format24bppRgb));
                    }
                }
                else
                {
                    for (int camera = 0; camera < 6; camera++)
                    {
                        bitmaps.Add(CopyToBitmap((IntPtr)buffers[camera], cols, rows, 4 * cols, PixelFormat.Format32bppRgb));
                    }
                }
            }
            return bitmaps;
        }

        /// <summary>
        /// A bitmap of its own with the pixels at data, which the context or the texture buffer
        /// will overwrite.
        /// </summary>
        private static Bitmap CopyToBitmap(IntPtr data, int cols, int rows, int stride, PixelFormat format)
        {
            using (var wrapper = new Bitmap(cols, rows, stride, format, data))
            {
                return wrapper.Clone(new Rectangle(0, 0, cols, rows), format);
            }
        }
    }
}
