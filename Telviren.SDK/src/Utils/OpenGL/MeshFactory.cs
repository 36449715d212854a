/*
 * Picks a mesh implementation from the OpenGL version. CreateMesh() reads the current version from
 * OpenGLUtils.GetVersion and passes it to the overload. That overload returns the Version2 mesh
 * when the 1.5 check passes, and the Version1 mesh otherwise.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Utils.OpenGL.Core;
using Telviren.SDK.Utils.OpenGL.Core.Version1;
using Telviren.SDK.Utils.OpenGL.Core.Version2;

namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Factory that helps create mesh pr usable hardware capabilities
    /// </summary>
    public class MeshFactory
    {
        public static IMesh CreateMesh()
        {
            IGLVersion version = OpenGLUtils.GetVersion();
            return CreateMesh(version);
        }

        public static IMesh CreateMesh(IGLVersion version)
        {
            IMesh mesh = null;

            // The first check that passes decides the result, so the 1.5 test has to stay ahead of
            // the 1.3 one. The 1.3 branch and the fallback build the same type.
            if (OpenGLUtils.IsSupported(version, 1, 5))
            {
                mesh = new Telviren.SDK.Utils.OpenGL.Core.Version2.Mesh();
            }
            else if (OpenGLUtils.IsSupported(version, 1, 3))
            {
                mesh = new Telviren.SDK.Utils.OpenGL.Core.Version1.Mesh();
            }
            else
            {
                mesh = new Telviren.SDK.Utils.OpenGL.Core.Version1.Mesh();
            }

            return mesh;
        }
    }
}
