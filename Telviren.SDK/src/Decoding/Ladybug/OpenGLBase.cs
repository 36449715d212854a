/*
 * Sets up a Windows OpenGL rendering context on a Windows Forms control and wraps the calls that
 * use it. initialize must run first: it takes the control's device context, picks and applies a
 * double-buffered 24-bit RGBA pixel format with no alpha or depth bits, and creates the context.
 * bind makes the context current; drawing and swapBuffers follow, and then unbind and finish
 * release it. All methods share the stored Graphics, device-context and context handles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.SDK.Decoding.Ladybug
{
    public unsafe class OpenGLBase
    {
        public bool initialize(Control control)
        {
            graphics = control.CreateGraphics();
            m_hDC = graphics.GetHdc();

            PIXELFORMATDESCRIPTOR pfd = new PIXELFORMATDESCRIPTOR();
            // Windows expects nSize to hold the descriptor's byte size, and sizeof on this struct
            // needs the unsafe context declared on the class.
            pfd.nSize = (ushort)sizeof(PIXELFORMATDESCRIPTOR);
            pfd.dwFlags = (uint)(PixelFormatFlags.PFD_DRAW_TO_WINDOW |
                                 PixelFormatFlags.PFD_SUPPORT_OPENGL |
                                 PixelFormatFlags.PFD_DOUBLEBUFFER);
            pfd.iPixelType = (byte)PixelType.PFD_TYPE_RGBA;
            pfd.cColorBits = 24;
            pfd.cAlphaBits = 0;
            pfd.cDepthBits = 0;

            int pf = GL.ChoosePixelFormat(m_hDC, ref pfd);
            if (pf == 0)
            {
                return false;
            }

            if (!GL.SetPixelFormat(m_hDC, pf, ref pfd))
            {
                return false;
            }

            m_hRC = GL.wglCreateContext(m_hDC);
            if (m_hRC == IntPtr.Zero)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns true, and disposes the Graphics only after the context has been deleted.
        /// </summary>
        public Boolean finish()
        {
            if (m_hRC != IntPtr.Zero)
            {
                GL.wglDeleteContext(m_hRC);
            }

            if (graphics != null)
            {
                graphics.Dispose();
            }

            return true;
        }

        /// <summary>
        /// wglMakeCurrent binds the context to the calling thread, so gl calls such as glViewport
        /// must come after this and on the same thread.
        /// </summary>
        public Boolean bind()
        {
            if (!GL.wglMakeCurrent(m_hDC, m_hRC))
            {
                return false;
            }

            return true;
        }

        public Boolean unbind()
        {
            if (!GL.wglMakeCurrent(m_hDC, IntPtr.Zero))
            {
                return false;
            }

            return true;
        }

        public Boolean swapBuffers()
        {
            return GL.SwapBuffers(m_hDC);
        }

        private Graphics graphics;
        private IntPtr m_hDC;
        private IntPtr m_hRC;
    }
}
