/*
 * Holds a list of quads and compiles them into an OpenGL display list, which callers execute
 * through DisplayListID. A list id is allocated in the constructor, so a GL context must be
 * current when a mesh is created. InitQuads recompiles into that same id each time it is called.
 * Vertices are emitted either with one set of texture coordinates or, in alpha-mask mode, with the
 * same coordinates on texture units 0 and 1. Dispose deletes the display list.
 */
using Telviren.SDK.Data.Types;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;

namespace Telviren.SDK.Utils.OpenGL
{
    public class QuadMesh : IDisposable
    {
        private List<Quad> _quads;
        /// <summary>
        /// Display list name from GL.GenLists; 0 means none.
        /// </summary>
        private int _displayListId;

        private bool _usingAlphaMask;

        private bool _disposed;

        public int DisplayListID { get { return _displayListId; } }

        public bool UsingAlphaMask { get { return _usingAlphaMask; } }

        public QuadMesh()
        {
            Init();
        }

        public int GetQuadCount() { if (_quads != null) { return _quads.Count; } else { return 0; } }

        /// <summary>
        /// Returns the stored list itself rather than a copy.
        /// </summary>
        public List<Quad> GetQuads() { return _quads; }

        public void InitQuads(List<Quad> quads, bool useAlphaMask)
        {
            // we should have issue if we dispose this obhect!! but its not the case
            if (_displayListId == 0)
            {
                // create the display list
                _displayListId = GL.GenLists(1);
            }

            // Copies the caller's list, so later changes to it do not affect the stored quads.
            _quads = new List<Quad>();
            _quads.AddRange(quads);

            _usingAlphaMask = useAlphaMask;

            if (useAlphaMask)
            {
                CreateAlphaMaskDisplayList();
            }
            else
            {
                CreateDisplayList();
            }
        }

        private void CreateAlphaMaskDisplayList()
        {
            // Compile mode only records the commands; nothing is drawn until the list is called.
            GL.NewList(_displayListId, ListMode.Compile);

            // Quads mode takes vertices in groups of four, so each Quad needs exactly four
            // vertices or every following primitive shifts.
            GL.Begin(BeginMode.Quads);
            // Colour is set once to white for every vertex in the list.
            GL.Color3(1.0, 1.0, 1.0);
            foreach (Quad quad in _quads)
            {
                foreach (Vertex vertex in quad.Vertices)
                {
                    // The same S, T goes to units 0 and 1, so a texture bound on unit 1 lines up
                    // with the one on unit 0.
                    GL.MultiTexCoord2(TextureUnit.Texture0, vertex.S, vertex.T);
                    GL.MultiTexCoord2(TextureUnit.Texture1, vertex.S, vertex.T);
                    GL.Vertex3(vertex.X, vertex.Y, vertex.Z);
                }
            }

            GL.End();
            GL.EndList();
        }

        private void CreateDisplayList()
        {
            GL.NewList(_displayListId, ListMode.Compile);

            GL.Begin(BeginMode.Quads);

            foreach (Quad quad in _quads)
            {
                foreach (Vertex vertex in quad.Vertices)
                {
                    GL.TexCoord2(vertex.S, vertex.T);
                    GL.Vertex3(vertex.X, vertex.Y, vertex.Z);
                }
            }

            GL.End();
            GL.EndList();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // free managed resources here;
                Clear();
            }

            _disposed = true;
        }

        private void Clear()
        {
            if (_displayListId != 0)
            {
                // Any exception from DeleteLists is swallowed, so Dispose does not throw here.
                try
                {
                    GL.DeleteLists(_displayListId, 1);
                }
                catch
                {

                }
            }
        }

        #endregion


        private void Init()
        {
            _displayListId = OpenTK.Graphics.OpenGL.GL.GenLists(1);
        }

        public static QuadMesh CreateDefault(float left, float right, float top, float bottom)
        {
            QuadMesh mesh = new QuadMesh();

            // this creates a full screen quad
            List<Quad> quads = new List<Quad>();
            // One quad spanning the given bounds at z = 0, with corners in the order left-top,
            // left-bottom, right-bottom, right-top. The last two Vertex arguments put (0, 0) at
            // left-bottom and (1, 1) at right-top.
            Quad quad = new Quad();
            quad.Vertices.Add(new Vertex(left, top, 0, 0.0f, 1.0f));
            quad.Vertices.Add(new Vertex(left, bottom, 0, 0.0f, 0.0f));
            quad.Vertices.Add(new Vertex(right, bottom, 0, 1.0f, 0.0f));
            quad.Vertices.Add(new Vertex(right, top, 0, 1.0f, 1.0f));

            quads.Add(quad);

            // Compiled without the alpha mask; the other overload lets the caller choose.
            mesh.InitQuads(quads, false);

            return mesh;
        }

        public static QuadMesh CreateDefault(float left, float right, float top, float bottom, bool useAlphaMask)
        {
            QuadMesh mesh = new QuadMesh();

            // this creates a full screen quad
            List<Quad> quads = new List<Quad>();
            Quad quad = new Quad();
            quad.Vertices.Add(new Vertex(left, top, 0, 0.0f, 1.0f));
            quad.Vertices.Add(new Vertex(left, bottom, 0, 0.0f, 0.0f));
            quad.Vertices.Add(new Vertex(right, bottom, 0, 1.0f, 0.0f));
            quad.Vertices.Add(new Vertex(right, top, 0, 1.0f, 1.0f));

            quads.Add(quad);

            mesh.InitQuads(quads, useAlphaMask);
            return mesh;
        }


    }

}
