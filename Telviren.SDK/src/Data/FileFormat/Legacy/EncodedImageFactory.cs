/*
 * Casts the object to SerializebleImage and builds an encoded stream image with codec, pts and
 * keyframe when it is a SerializebleStream; otherwise it builds a plain encoded image with a
 * default codec.
 */
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Data.FileFormat.Legacy
{
public static class EncodedImageFactory
{
    public static IEncodedImage TransformToEncodedImage(TelvirenObject obj)
    {
        var img = (SerializebleImage) obj;
        if (img is SerializebleStream stream)
            return new EncodedStreamImage(stream.imageData, img.stamp, stream.codec, stream.pts, stream.keyframe);

        return new EncodedImage(img.ImageData, img.stamp, new ImageCodec());
    }
}
}
