/*
 * Reports a rectification outcome: a success flag, a message, and both the input and rectified
 * bitmaps.
 */
using System.Drawing;

namespace Telviren.SDK.Interfaces.Decoding
{
    public interface IImageRectificationResult
    {
        bool Succes { get; }

        string Message { get; }

        Bitmap Original { get; }

        Bitmap Rectified { get; }
    }
}
