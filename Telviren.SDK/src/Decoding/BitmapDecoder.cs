using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Decoding;

namespace Telviren.SDK.Decoding
{
    /// <summary>
    /// Decodes images in a file format that System.Drawing reads (JPEG, PNG, BMP, …) into one
    /// bitmap each, rectified when the image options ask for it.
    /// </summary>
    public class BitmapDecoder : IImageDecoder
    {
        private readonly IImageRectifier _rectifier;

        private readonly IImageOptions _options;

        public BitmapDecoder(IImageRectifier rectifier, IImageOptions options)
        {
            _rectifier = rectifier;
            _options = options;
        }

        public IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage)
        {
            return Decode(encodedImage, _options.Decoding);
        }

        /// <summary>
        /// Data that is no image yields an empty list.
        /// </summary>
        public IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage, IDecodingOptions options)
        {
            var handles = new List<IBitmapHandle>();
            Bitmap bitmap;
            try
            {
                // The bitmap reads from the stream for as long as it lives, so the stream stays open.
                bitmap = new Bitmap(new MemoryStream(encodedImage.ImageData));
            }
            catch (ArgumentException)
            {
                return handles;
            }

            if (_options.Rectify && _rectifier != null)
                _rectifier.RectifyInplace(ref bitmap);

            handles.Add(new BitmapHandle(bitmap, true));
            return handles;
        }

        public void Dispose()
        {
            if (_rectifier != null)
                _rectifier.Dispose();
        }
    }
}
