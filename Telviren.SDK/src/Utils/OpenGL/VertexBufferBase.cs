/*
 * Turns sticky, immediate-mode style calls into vertices. The colour, normal and
 * texture-coordinate setters only update protected current values and raise the matching Has flag.
 * Each glVertex3f or glVertex3fv call then hands the position to AddVertex, which a subclass
 * implements together with glBegin, glEnd, RestartPrimitive, Render and Dispose(bool). The Point
 * struct gives the interleaved layout that one vertex with all four attributes can take.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Gathers immediate-mode style calls into vertices. Colour, normal and texture coordinate
    /// values are sticky, so each vertex takes whatever was set last.
    /// </summary>
    internal abstract class VertexBufferBase : IVertexBuffer, IRender
    {
        #region Private properties

        /// <summary>
        /// Only glColor4f writes this. Until a colour call arrives it holds the default all-zero
        /// vector, so alpha is 0 rather than opaque.
        /// </summary>
        protected OpenTK.Vector4 CurrentColor
        {
            get;
            private set;
        }

        protected OpenTK.Vector3 CurrentVertex
        {
            get;
            private set;
        }

        protected OpenTK.Vector3 CurrentNormal
        {
            get;
            private set;
        }

        /// <summary>
        /// Defaults to (0, 0) until glTexCoord2f is called. The normal above likewise starts as the
        /// zero vector.
        /// </summary>
        protected OpenTK.Vector2 CurrentTexCoords
        {
            get;
            private set;
        }

        #endregion

        #region Protected properties

        protected OpenTK.Graphics.OpenGL.BeginMode Topology
        {
            get;
            set;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// These four flags are only ever set to true in this class. They record whether a call of
        /// each kind has happened since construction, not whether the current vertex has that
        /// attribute.
        /// </summary>
        public bool HasVertices
        {
            get;
            private set;
        }

        public bool HasNormals
        {
            get;
            private set;
        }

        public bool HasColors
        {
            get;
            private set;
        }

        public bool HasTexCoords
        {
            get;
            private set;
        }

        /// <summary>
        /// Nothing shown ever sets this, so it stays false.
        /// </summary>
        protected bool IsFirstDraw
        {
            get;
            private set;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Alpha is fixed at 1.0, so a three-channel colour is always fully opaque.
        /// </summary>
        public void glColor3f(float r, float g, float b)
        {
            glColor4f(r, g, b, 1.0f);
        }

        public void glColor3fv(float[] rgb)
        {
            // Arrays of the wrong length are ignored without error, leaving the current value
            // unchanged.
            if (rgb == null || rgb.Count() != 3)
                return;

            glColor3f(rgb[0], rgb[1], rgb[2]);
        }

        public void glColor4f(float r, float g, float b, float a)
        {
            HasColors = true;

            // Each channel is clamped to 0..1. For example, r = 1.7 becomes 1.0 and -0.2 becomes
            // 0.0.
            CurrentColor = new Vector4(
                    System.Math.Max(System.Math.Min(1.0f, r), 0.0f),
                    System.Math.Max(System.Math.Min(1.0f, g), 0.0f),
                    System.Math.Max(System.Math.Min(1.0f, b), 0.0f),
                    System.Math.Max(System.Math.Min(1.0f, a), 0.0f));
        }

        public void glColor4fv(float[] rgba)
        {
            if (rgba == null || rgba.Count() != 4)
                return;

            glColor4f(rgba[0], rgba[1], rgba[2], rgba[3]);
        }

        /// <summary>
        /// Each byte channel is scaled into 0..1 before the clamp in glColor4f. For example,
        /// Color.FromArgb(255, 0, 128, 255) gives (0, about 0.502, 1, 1), so the clamp never
        /// changes these values.
        /// </summary>
        public void glColor(Color color)
        {
            glColor4f(byteToFloatColor(color.R),
                      byteToFloatColor(color.G),
                      byteToFloatColor(color.B),
                      byteToFloatColor(color.A));
        }

        private float byteToFloatColor(byte input)
        {
            // Maps 0..255 to 0..1; 128 gives about 0.502.
            return input / (float)255;
        }

        /// <summary>
        /// The normal is stored exactly as given, with no normalisation and no clamping.
        /// </summary>
        public void glNormal3f(float nx, float ny, float nz)
        {
            HasNormals = true;
            CurrentNormal = new OpenTK.Vector3(nx, ny, nz);
        }

        public void glNormal3fv(float[] nxyz)
        {
            if (nxyz == null || nxyz.Count() != 3)
                return;

            glNormal3f(nxyz[0], nxyz[1], nxyz[2]);
        }

        public void glTexCoord2f(float s, float t)
        {
            HasTexCoords = true;
            CurrentTexCoords = new OpenTK.Vector2(s, t);
        }

        public void glTexCoord2fv(float[] st)
        {
            if (st == null || st.Count() != 2)
                return;

            glTexCoord2f(st[0], st[1]);
        }

        public void glVertex3fv(float[] xyz)
        {
            if (xyz == null || xyz.Count() != 3)
                return;

            glVertex3f(xyz[0], xyz[1], xyz[2]);
        }

        /// <summary>
        /// Only vertex calls emit data. Calls to set colour, normal or texture coordinates must
        /// therefore come before the vertex they are meant to affect.
        /// </summary>
        public void glVertex3f(float x, float y, float z)
        {
            HasVertices = true;

            // CurrentVertex is updated before AddVertex runs, so during that call the argument and
            // the protected property hold the same position.
            CurrentVertex = new OpenTK.Vector3(x, y, z);
            this.AddVertex(CurrentVertex);
        }
        #endregion

        #region Public abstract methods
        public abstract void Render();
        public abstract void glBegin(OpenTK.Graphics.OpenGL.BeginMode mode);
        public abstract void glEnd();
        public abstract void RestartPrimitive();
        /// <summary>
        /// AddVertex is called once for each accepted glVertex call. The normal, colour and texture
        /// coordinates that were current at that moment are readable through the protected
        /// properties.
        /// </summary>
        public abstract void AddVertex(OpenTK.Vector3 vec);
        #endregion

        #region VertexBufferBase constructors/destructors
        protected VertexBufferBase()
        {
        }
        #endregion

        #region Dispose pattern methods
        /// <summary>
        /// Release work is left to the subclass's Dispose(bool). This method always passes true.
        /// </summary>
        public void Dispose() 
        {
            Dispose(true);
        }
        protected abstract void Dispose(bool disposing);
        #endregion

        #region Local structs
        /// <summary>
        /// Pack = 1 gives an interleaved layout of 48 bytes per vertex (12+12+16+8) with no
        /// padding. Offsets into the buffer depend on this field order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
        protected struct Point
        {
            #region Data members
            //12 bytes
            public float x;
            public float y;
            public float z;

            //12 bytes
            public float nx;
            public float ny;
            public float nz;

            //16 bytes
            public float r;
            public float g;
            public float b;
            public float a;

            //8 bytes
            public float s;
            public float t;

            //Used for size calculations
            public static readonly int ByteSize = Marshal.SizeOf(new Point());
            #endregion

            #region Constructors
            public Point(float x, float y, float z,
                   float c_nx, float c_ny, float c_nz,
                   float c_r, float c_g, float c_b, float c_a,
                   float c_s, float c_t)
            {
                this.x = x;
                this.y = y;
                this.z = z;
                this.nx = c_nx;
                this.ny = c_ny;
                this.nz = c_nz;
                this.r = c_r;
                this.g = c_g;
                this.b = c_b;
                this.a = c_a;
                this.s = c_s;
                this.t = c_t;
            }

            /// <summary>
            /// Colour components X, Y, Z and W map to r, g, b and a, and texture X and Y map to s
            /// and t, in the same field order that the offsets rely on.
            /// </summary>
            public Point(OpenTK.Vector3 vertex, OpenTK.Vector3 normal, OpenTK.Vector4 color, OpenTK.Vector2 texcoords)
            {
                this.x = vertex.X;
                this.y = vertex.Y;
                this.z = vertex.Z;
                this.nx = normal.X;
                this.ny = normal.Y;
                this.nz = normal.Z;
                this.r = color.X;
                this.g = color.Y;
                this.b = color.Z;
                this.a = color.W;
                this.s = texcoords.X;
                this.t = texcoords.Y;
            }
            #endregion
        }
        #endregion
    }
}
