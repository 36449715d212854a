/*
 * Wraps one decoder with a list of transforms that run on the encoded image before decoding. Pre
 * appends to that list, so transforms run in the order they were added, even across calls. Each
 * transform gets the previous one's output, and Decode passes the final image to the decoder and
 * returns its bitmaps.
 */
using System.Collections.Generic;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Decoding
{
    public class ImageDecodingStream : IImageDecodingStream
    {
        private IImageDecoder _decoder;
        
        private List<IEncodedImageTransform> _preTransforms = new List<IEncodedImageTransform>();
        
        
        public ImageDecodingStream(IImageDecoder decoder)
        {
            _decoder = decoder;
        }

        public void Pre( IEnumerable< IEncodedImageTransform > transforms )
        {
            _preTransforms.AddRange(transforms);
        }

        public IEnumerable< IBitmapHandle > Decode(IEncodedImage encodedImage, IDecodingOptions options)
        {
            // The options are not forwarded; this runs the same path as the one-argument overload.
            return Decode(encodedImage);
        }

        public IEnumerable< IBitmapHandle > Decode(IEncodedImage encodedImage)
        {
            IEncodedImage image = InternalTransform(encodedImage);

            return _decoder.Decode(image);
        }

        private IEncodedImage InternalTransform(IEncodedImage image)
        {
            foreach (var transform in _preTransforms)
            {
                image = transform.Transform(image);
            }

            return image;
        }

        public void Dispose()
        {
        }
    }
}
