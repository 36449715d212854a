/*
 * Picks a vertex buffer implementation from the OpenGL version. It returns the Version2 buffer
 * when the 3.1 or the 2.0 check passes, and the Version1 buffer otherwise. The overload without
 * arguments first reads the version from OpenGLUtils.GetVersion.
 */
using Telviren.SDK.Utils.OpenGL.Core.Version1;
using Telviren.SDK.Utils.OpenGL.Core.Version2;

namespace Telviren.SDK.Utils.OpenGL
{
    public class VertexBufferFactory
    {
        public static IVertexBuffer CreateVertexBuffer(IGLVersion version)
        {
            IVertexBuffer buffer = null;

            // The 3.1 and 2.0 branches build the same type.
            if (OpenGLUtils.IsSupported(version, 3, 1))
            {
                buffer = new Telviren.SDK.Utils.OpenGL.Core.Version2.VertexBuffer();
            }
            else if (OpenGLUtils.IsSupported(version, 2, 0))
            {
                buffer = new Telviren.SDK.Utils.OpenGL.Core.Version2.VertexBuffer();
            }
            else
            {
                buffer = new Telviren.SDK.Utils.OpenGL.Core.Version1.VertexBuffer();
            }

            return buffer;
        }

        public static IVertexBuffer CreateVertexBuffer()
        {
            IGLVersion version = OpenGLUtils.GetVersion();

            return CreateVertexBuffer(version);
        }
    }
}
