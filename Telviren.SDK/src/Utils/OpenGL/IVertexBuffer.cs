using System.Drawing;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Collects vertices with immediate-mode style calls between glBegin and glEnd, and draws them
    /// with Render. Colour, normal and texture coordinates stick until set again.
    /// </summary>
    public interface IVertexBuffer : IRender
    {
        bool HasVertices { get; }
        bool HasNormals { get; }
        bool HasColors { get; }
        bool HasTexCoords { get; }

        void glBegin(BeginMode mode);
        void glEnd();

        /// <summary>
        /// Ends the current primitive and starts another of the same kind.
        /// </summary>
        void RestartPrimitive();

        void glColor3f(float r, float g, float b);
        void glColor3fv(float[] rgb);
        void glColor4f(float r, float g, float b, float a);
        void glColor4fv(float[] rgba);
        void glColor(Color color);
        void glNormal3f(float nx, float ny, float nz);
        void glNormal3fv(float[] nxyz);
        void glTexCoord2f(float s, float t);
        void glTexCoord2fv(float[] st);
        void glVertex3f(float x, float y, float z);
        void glVertex3fv(float[] xyz);
    }
}
