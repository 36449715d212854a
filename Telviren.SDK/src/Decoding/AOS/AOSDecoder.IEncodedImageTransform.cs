using System;
using System.Drawing.Imaging;
using System.Linq;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Codecs;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Decoding.AOS
{
    public partial class AOSDecoder
    {
        #region Private Fields
        /// <summary>
        /// All dimensions stay zero until the decoder is initialized, so zero means not yet known.
        /// </summary>
        private int _version = 0;
        private int _demodulatedWidth = 0;
        private int _modulatedWidth = 0;
        private int _imageWidth = 0;
        private int _imageHeight = 0;
        private bool _isInitialized = false;
        private bool _isColor = false;
        /// <summary>
        /// The buffer stays null until the first decode needs it.
        /// </summary>
        private byte[] _buffer = null;
        private IStreamCodec _codec = null;
        #endregion

        /// <summary>
        /// Codec ID of the raw images that come out, which StreamImageDecoder also gives AOS
        /// streams.
        /// </summary>
        private const int RawVideoCodecId = 13;

        /// <summary>
        /// Demodulates a double-rate image into a raw image of the size that its codec gives, with
        /// the codec's pixel format and one byte per pixel. The sizes are taken from the first
        /// image; the result is a new image with a raw video codec.
        /// </summary>
        public unsafe IEncodedImage Transform(IEncodedImage image)
        {
            var codec = (IStreamCodec)image.Codec;
            if (!_isInitialized)
            {
                _imageWidth = codec.Width;
                _imageHeight = codec.Height;
                _modulatedWidth = image.ImageData.Length / _imageHeight;
                _demodulatedWidth = NativeMethods.pfDoubleRate_GetDeModulatedWidth(_modulatedWidth);
                if (_demodulatedWidth < _imageWidth)
                    throw new NotSupportedException("The double-rate library (version " + _version + ") cannot demodulate images of " + _modulatedWidth + " bytes a row into " + _imageWidth + " pixels");
                _buffer = new byte[_demodulatedWidth * _imageHeight];
                _codec = new Codecs.VideoCodec
                {
                    CodecID = RawVideoCodecId,
                    Width = _imageWidth,
                    Height = _imageHeight,
                    CodedWidth = _imageWidth,
                    CodedHeight = _imageHeight,
                    PixelFormat = codec.PixelFormat
                };
                _isInitialized = true;
            }

            int result;
            fixed (byte* dst = _buffer)
            fixed (byte* src = image.ImageData)
            {
                result = NativeMethods.pfDoubleRate_DeModulateImage(dst, src, _modulatedWidth, _imageHeight, _isColor ? 1 : 0);
            }
            if (result != 0)
                throw new InvalidOperationException("The double-rate library could not demodulate the image: error " + result);

            var data = new byte[_imageWidth * _imageHeight];
            for (int y = 0; y < _imageHeight; y++)
                Buffer.BlockCopy(_buffer, y * _demodulatedWidth, data, y * _imageWidth, _imageWidth);

            var streamImage = image as IEncodedStreamImage;
            return new EncodedImage
            {
                Codec = _codec,
                ImageData = data,
                GrabberStamp = image.GrabberStamp,
                StreamIndices = image.StreamIndices == null ? null : image.StreamIndices.ToList(),
                Pts = streamImage != null ? streamImage.Pts : 0,
                IsKeyFrame = true
            };
        }
    }
}
