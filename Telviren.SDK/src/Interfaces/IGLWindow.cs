using System;
using System.Drawing;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A window drawn by OpenGL on its own render thread.
    /// </summary>
    public interface IGLWindow : IWindow, IDisposable
    {
        /// <summary>
        /// Creates the GL context on a native window.
        /// </summary>
        void CreateHandle(IntPtr windowHandle);

        /// <summary>
        /// Draws through a GL context made elsewhere.
        /// </summary>
        void CreateHandleFromExistingContext(IntPtr contextHandle);

        /// <summary>
        /// The last frame drawn.
        /// </summary>
        Bitmap ScreenShot();
    }
}
