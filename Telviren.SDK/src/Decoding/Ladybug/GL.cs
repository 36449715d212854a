/*
 * Declares P/Invoke entry points into the Windows OpenGL (opengl32.dll) and GDI (gdi32.dll)
 * libraries, which OpenGLBase calls in a fixed order: choose and set a pixel format on a device
 * context, create a WGL context, make it current, draw, and swap buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    public class GL
    {
        [DllImport("opengl32.dll")]
        public static extern System.IntPtr wglCreateContext(System.IntPtr hDC);

        [DllImport("opengl32.dll")]
        public static extern bool wglMakeCurrent(System.IntPtr hDC,
                                                 System.IntPtr hRC);

        [DllImport("opengl32.dll")]
        public static extern bool wglDeleteContext(System.IntPtr hRC);

        [DllImport("opengl32.dll")]
        public static extern void glViewport(int x, int y, int width, int height);

        [DllImport("gdi32.dll")]
        public static extern bool SwapBuffers(System.IntPtr hDC);

        /// <summary>
        /// Returns the 1-based index of the closest matching pixel format, or 0 when none matches.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int ChoosePixelFormat(System.IntPtr hDC,
                                                   ref PIXELFORMATDESCRIPTOR pfd);

        [DllImport("gdi32.dll")]
        public static extern bool SetPixelFormat(System.IntPtr hDC,
                                                 int format,
                                                 ref PIXELFORMATDESCRIPTOR pfd);
    }
}
