/*
 * Builds the rectifier for a recording, ignoring the type and options arguments: it always returns
 * an OpenCVRemapper for the image's first stream index, or 0 when there is none.
 */
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Decoding;
using System.IO;
using System.Linq;

namespace Telviren.SDK.Decoding.Rectification
{
    public static class RectifyFactory
    {
        internal static IImageRectifier Create(System.Type type, DirectoryInfo recordingDirectory, IImageOptions options,
            IEncodedImage image)
        {
            return new OpenCVRemapper(recordingDirectory, image.StreamIndices.FirstOrDefault());     
        }
    }
}
