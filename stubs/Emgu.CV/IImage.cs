// Stand-in for Emgu CV 2.x: the interface of images whatever their colour.
using System;

namespace Emgu.CV
{
    /// <summary>
    /// An image of any colour type; Ptr points at its MIplImage header.
    /// </summary>
    public interface IImage : IDisposable
    {
        IntPtr Ptr { get; }
    }
}
