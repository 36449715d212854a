/*
 * Rectifies a bitmap, either returning a result or replacing the caller's reference in place.
 */
using System;
using System.Drawing;

namespace Telviren.SDK.Interfaces.Decoding
{
    public interface IImageRectifier : IDisposable
    {
        IImageRectificationResult Rectify(Bitmap bitmap);

        void RectifyInplace(ref Bitmap bitmap);
    }
}
