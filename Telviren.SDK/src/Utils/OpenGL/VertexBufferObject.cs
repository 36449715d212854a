using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Utils.OpenGL
{
    public class VertexBufferObject :IDisposable
    {
        #region Struct Point
        /// <summary>
        /// Sequential layout with Pack = 1 keeps the twelve floats contiguous, 48 bytes per point,
        /// so the stride and offsets used in Draw match; reordering fields breaks those offsets.
        /// </summary>
        [Serializable]
        [StructLayoutAttribute(LayoutKind.Sequential, Pack = 1)]
        private struct Point
        {
            public float x;            // x represents the x coordinate of the vertex
            public float y;            // y represents the y coordinate of the vertex
            public float z;            // z represents the z coordinate of the vertex
            public float nx;           // nx represents the normal vector x component
            public float ny;           // ny represents the normal vector y component
            public float nz;           // nz represents the normal vector z component
            public float r;            // r represents the red component of the color
            public float g;            // g represents the green component of the color
            public float b;            // b represents the blue component of the color
            public float a;            // a represents the alpha component of the color
            public float s;            // s represents the s component of the texture coordinate
            public float t;            // t represents the t component of the texture coordinate

            public Point(float x, float y, float z, float c_nx, float c_ny, float c_nz, float c_r, float c_g, float c_b, float c_a, float c_s, float c_t)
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
            /// Computed once from the struct layout: 12 floats of 4 bytes give 48.
            /// </summary>
            public static readonly int ByteSize = Marshal.SizeOf(new Point());

        }
        #endregion

        #region Struct Key

        private class Key : IEqualityComparer<Key>
        {
            public float x;
            public float y;
            public float z;
            public Key(float _x, float _y, float _z)
            {
                this.x = _x;
                this.y = _y;
                this.z = _z;
            }
            public Key(float[] _v)
            {
                this.x = _v[0];
                this.y = _v[1];
                this.z = _v[2];
            }

            
            public bool Equals(Key one, Key two)
            {
                // Exact float comparison: vertices differing by any rounding amount count as
                // distinct.
                return one.x == two.x && one.y == two.y && one.z == two.z;
            }

            public int GetHashCode(Key obj)
            {
                return (int)(this.x + this.y + this.z);
            }
        }

        #endregion

        private bool hasVertices;           // vertices command has been called
        private bool hasNormals;            // normals command has been called
        private bool hasColors;             // colors command has been called
        private bool hasTexCoords;         // texture coordinates command has been called
        private float c_r, c_g, c_b, c_a = 1;         // current color components (alpha defaults to opaque)
        private float c_nx = 0, c_ny = 0, c_nz = 0;                 // current normal components (defaults to zero)
        private float c_s = 0, c_t = 0;                               // current texture coordinate components (defaults to south west)
        private BeginMode topology;      // current topology
        private bool collapseCommonVertices;// collapse vertices? (default is false)
        private bool isFirstDraw;          // is this the first call to draw
        private IList<Point> PointVec;       // vector of points (vertex + data)
        private IDictionary<Key, uint> PointMap;   // map of points
        private IList<uint> ElementVec;      // vector of indexes into PointVec
        /// <summary>
        /// Index values from AddVertex are list positions, so they must stay below this value or a
        /// real vertex would be read as a restart.
        /// </summary>
        private const uint RESTART_INDEX = 0xFFFFFFFF; // primitive restart index
        private uint pbuffer;              // vertex in buffer handle
        private uint ebuffer;              // element in buffer handle
        private const int TWO_VALUES = 2;           // immediate mode - two coordinates
        private const int THREE_VALUES = 3;         // immediate mode - three coordinates
        private const int FOUR_VALUES = 4;          // immediate mode - four coordinates
        private float tol;                 // used to test if two vertices are very close together

        public VertexBufferObject()
        {
            PointVec = new List<Point>();
            PointMap = new Dictionary<Key, uint>();
            ElementVec = new List<uint>();

            Reset();
            tol = 0;
            collapseCommonVertices = false;
        }

        /// <summary>
        /// Captures the current normal, colour and texture coordinate, so these must be set before
        /// the vertex they belong to. The returned index is the point's position in PointVec.
        /// </summary>
        private uint AddVertex(float x, float y, float z)
        {
            Key querykey = new Key(x, y, z);

            // When collapsing is on, an exact x, y, z match reuses the earlier index, and the
            // earlier point's attributes win over the current ones.
            if (collapseCommonVertices && PointMap.ContainsKey(querykey))
            {
                return PointMap[querykey];  // ok, return point index
            }
            else
            {
                Point newpoint = new Point(x, y, z, c_nx, c_ny, c_nz, c_r, c_g, c_b, c_a, c_s, c_t);
                PointVec.Add(newpoint);

                uint pointIndex = (uint)(PointVec.Count-1);

                if (collapseCommonVertices)
                {
                    PointMap[querykey] = pointIndex;
                }

                return pointIndex;
            }
        }
        /// <summary>
        /// Clears only the gathered data and flags; current colour, normal, texture coordinate and
        /// topology are kept, and GPU buffers stay allocated until the next upload or Dispose.
        /// </summary>
        private void Reset()
        {
            isFirstDraw = true;
            hasVertices = hasNormals = hasColors = hasTexCoords = false;
            PointVec.Clear();
            PointMap.Clear();
            ElementVec.Clear();
        }

        public void CollapseCommonVertices(bool collapse)
        {
        }

        public void Draw()
        {
            // this method should generally be called once after all vertex data has been specified

            // ok, if we do not have vertex data, then just return
            if (!BufferData())
            {
                return;
            }

            // get some counts
            int npoints = PointVec.Count();
            // This count includes restart markers, which DrawElements consumes as separators.
            int nelements = ElementVec.Count();

            // bind the vertex and element buffers
            GL.BindBuffer(BufferTarget.ArrayBuffer, pbuffer);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, ebuffer);

            // specify how the pixel data is laid out
            GL.VertexPointer(THREE_VALUES, VertexPointerType.Float, Point.ByteSize, 0);
            // Offsets follow the Point field order: normal after 3 floats (12 bytes), colour after
            // 6 (24), texture coordinate after 10 (40).
            GL.NormalPointer(NormalPointerType.Float, Point.ByteSize, 3 * sizeof(float));
            GL.ColorPointer(FOUR_VALUES, ColorPointerType.Float, Point.ByteSize, 6 * sizeof(float));
            GL.TexCoordPointer(TWO_VALUES, TexCoordPointerType.Float, Point.ByteSize, 10 * sizeof(float));

            // enable client side states
            GL.EnableClientState(ArrayCap.VertexArray);

            // All four pointers are always set, but only arrays whose command was called are
            // enabled, so unused attributes come from current GL state instead.
            if (hasNormals == true)
            {
                GL.EnableClientState(ArrayCap.NormalArray);
            }

            if (hasColors == true)
            {
                GL.EnableClientState(ArrayCap.ColorArray);
            }

            if (hasTexCoords == true)
            {
                GL.EnableClientState(ArrayCap.TextureCoordArray);
            }

            // ok draw it, finally
            GL.DrawElements(topology, nelements, DrawElementsType.UnsignedInt, 0);

            // bind back to zero
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, 0);

            // disable client side state
            GL.DisableClientState(ArrayCap.VertexArray);
            // Every array is disabled regardless of what was enabled, so no client state leaks
            // into later drawing.
            GL.DisableClientState(ArrayCap.NormalArray);
            GL.DisableClientState(ArrayCap.ColorArray);
            GL.DisableClientState(ArrayCap.TextureCoordArray);

        }

        /// <summary>
        /// Returns false with nothing uploaded when no vertex was given or either list is empty.
        /// Upload happens only while isFirstDraw is set, so data added after the first successful
        /// call is not sent until glBegin starts over.
        /// </summary>
        public bool BufferData()
        {
            // get some counts
            int npoints = PointVec.Count();
            int nelements = ElementVec.Count();

            // if we don't have vertex data just return
            if (!hasVertices || npoints == 0 || nelements == 0)
            {
                return false;
            }

            // if this is the first time to fill the buffers
            if (isFirstDraw)
            {
                // copy the point and element data
                Point[] pdata = PointVec.ToArray();
                uint[] edata = ElementVec.ToArray();

                // set up the primitive restart capability
                GL.PrimitiveRestartIndex(RESTART_INDEX);
                GL.Enable(EnableCap.PrimitiveRestart);

                // delete any existing data
                if (pbuffer != 0)
                {
                    // Old handles are freed before new ones are generated, so repeated uploads
                    // after glBegin do not accumulate buffers.
                    GL.DeleteBuffers(1, ref pbuffer);
                    pbuffer = 0;
                }

                if (ebuffer != 0)
                {
                    GL.DeleteBuffers(1, ref ebuffer);
                    ebuffer = 0;
                }

                // we need to create a Vertex Buffer Object and set its buffer data
                GL.GenBuffers(1, out pbuffer);
                GL.BindBuffer(BufferTarget.ArrayBuffer, pbuffer);
                // Byte size is point count times 48, e.g. 100 points give 4800 bytes.
                GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(npoints * Point.ByteSize), pdata, BufferUsageHint.StaticDraw);
                GL.UnmapBuffer(BufferTarget.ArrayBuffer);

                // we need to create a Element Buffer Object and set its buffer data
                GL.GenBuffers(1, out ebuffer);
                GL.BindBuffer(BufferTarget.ElementArrayBuffer, ebuffer);
                // Elements are 4-byte unsigned ints, matching DrawElementsType.UnsignedInt in
                // Draw.
                GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(nelements * sizeof(uint)), edata, BufferUsageHint.StaticDraw);
                GL.UnmapBuffer(BufferTarget.ElementArrayBuffer);

                // ok, not first time anymore
                isFirstDraw = false;
            }

            // ok it's cool
            return true;
        }

        /// <summary>
        /// Starts a new batch: all gathered points and indices are dropped and the next Draw
        /// uploads again.
        /// </summary>
        public void glBegin(BeginMode mode)
        {
            this.topology = mode;

            // reset
            this.Reset();
        }

        /// <summary>
        /// Alpha is forced to opaque, replacing any alpha from an earlier glColor4f.
        /// </summary>
        public void glColor3f(float r, float g, float b)
        {
            hasColors = true;
            c_r = r;
            c_g = g;
            c_b = b;
            c_a = 1;
        }

        public void glColor4f(float r, float g, float b, float a)
        {
            hasColors = true;
            c_r = r;
            c_g = g;
            c_b = b;
            c_a = a;
        }

        /// <summary>
        /// Null or wrong-length arrays are ignored without error and leave the current colour
        /// unchanged; the other fv methods behave the same way.
        /// </summary>
        public void glColor3fv( float[] rgb )
        {
            if (rgb != null)
            {
                if(rgb.Count() == 3)
                {
                    this.glColor3f(rgb[0], rgb[1], rgb[2]);
                }
            }
        }

        public void glColor4fv(float[] rgba)
        {
            if (rgba != null)
            {
                if (rgba.Count() == 4)
                {
                    this.glColor4f(rgba[0], rgba[1], rgba[2], rgba[3]);
                }
            }
        }


        public void glColor(System.Drawing.Color color)
        {
            glColor4f(this.byteToFloatColor(color.R), this.byteToFloatColor(color.G), this.byteToFloatColor(color.B), this.byteToFloatColor(color.A));
        }

        /// <summary>
        /// Maps 0..255 onto 0..1, e.g. 255 gives 1.0 and 128 gives about 0.502.
        /// </summary>
        private float byteToFloatColor(byte input)
        {
            return (input / 255.0f);
        }

        public void glEnd()
        {
        }

        public void glNormal3f(float nx, float ny, float nz)
        {
            hasNormals = true;
            c_nx = nx;
            c_ny = ny;
            c_nz = nz;
        }

        public void glNormal3fv(float[] nxyz)
        {
            if (nxyz != null)
            {
                if (nxyz.Count() == 3)
                {
                    this.glNormal3f(nxyz[0], nxyz[1], nxyz[2]);
                }
            }
        }

        public void glTexCoord2f(float s, float t)
        {
            hasTexCoords = true;
            c_s = s;
            c_t = t;
        }

        public void glTexCoord2fv(float[] st)
        {
            if (st != null)
            {
                if (st.Count() == 2)
                {
                    this.glTexCoord2f(st[0], st[1]);
                }
            }
        }

        /// <summary>
        /// Every call adds one element, even when collapsing reuses an existing point.
        /// </summary>
        public void glVertex3f(float x, float y, float z)
        {
            hasVertices = true;
            uint pointIndex = this.AddVertex(x, y, z);
            ElementVec.Add(pointIndex);
        }

        public void glVertex3fv(float[] xyz)
        {
            if (xyz != null)
            {
                if (xyz.Count() == 3)
                {
                    this.glVertex3f(xyz[0], xyz[1], xyz[2]);
                }
            }
        }

        /// <summary>
        /// Adds a separator in the element list; the next vertices start a new primitive of the
        /// same topology.
        /// </summary>
        public void RestartPrimitive()
        {
            ElementVec.Add(RESTART_INDEX);
        }

        public float Tol
        {
            set { tol = value; }
            get { return tol; }
        }

        #region IDisposable Support


        /// <summary>
        /// Releases the buffers held by this object.
        /// </summary>
        public void Dispose()
        {

            Dispose(true);
        }
        // To detect redundant calls
        private bool _disposed = false;

        /// <summary>
        /// Dispose implementation.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Clears the gathered lists before buffer deletion so nothing can be uploaded
                // again.
                this.Reset();

                // Any exception from the GL calls is swallowed so disposal always completes.
                try
                {
                    // kill buffers
                    var context = GraphicsContext.CurrentContext;
                    // GL calls need a current context; without one the buffer handles are left
                    // untouched.
                    if (context != null && GraphicsContext.CurrentContext.IsCurrent)
                    {
                        // set up the primitive restart capability
                        GL.PrimitiveRestartIndex(RESTART_INDEX);
                        GL.Enable(EnableCap.PrimitiveRestart);

                        // delete any existing data
                        if (pbuffer != 0)
                        {
                            GL.DeleteBuffers(1, ref pbuffer);
                            pbuffer = 0;
                        }

                        if (ebuffer != 0)
                        {
                            GL.DeleteBuffers(1, ref ebuffer);
                            ebuffer = 0;
                        }
                    }
                    
                }
                catch
                {
                }


               
            }
            // Set even when the buffers were not deleted, so later calls return at once.
            _disposed = true;
        }

        #endregion
    }
}
