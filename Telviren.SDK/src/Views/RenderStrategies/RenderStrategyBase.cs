/*
 * Base for render strategies that draw one mesh per camera, keyed by an int camera id. Subclasses
 * supply Render, viewport setup and the render configuration, and they fill Meshes and
 * RenderOrder. The base adds lookup by id, enumeration over the ids, bitmap capture and teardown.
 * ClearRenderStrategy empties both collections, so a strategy can be reloaded by clearing and
 * refilling, and Dispose runs that clearing at most once.
 */
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Utils.OpenGL;
using Telviren.SDK.Interfaces.Camera;
using OpenTK;
using System;

namespace Telviren.SDK.Views.RenderStrategies
{
    public abstract class RenderStrategyBase : IRenderStrategy<int>
    {
        private bool _disposed = false;

        public abstract void Render();

        public virtual void PreRender()
        {
        }

        public abstract void SetViewPort(Size size);
        
        public abstract void SetViewPortYInverted(Size size);

        public RenderStrategyBase()
        {
            //Initilise variables
            Meshes = new Dictionary<int, IMesh>();
            NamedParameters = new Dictionary<string, object>();
            RenderOrder = new List<int>();
            FlippedVertical = false;
        }

        /// <summary>
        /// Returns null for an id with no mesh instead of throwing as the dictionary's own indexer
        /// would.
        /// </summary>
        public IMesh this[int cam]
        {
            get
            {
                if (Meshes.ContainsKey(cam))
                {
                    return Meshes[cam];
                }
                return null;
            }
        }

        /// <summary>
        /// Yields camera ids in the dictionary's key order, which need not match RenderOrder.
        /// </summary>
        public IEnumerator<int> GetEnumerator()
        {
            return Meshes.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected IDictionary<int, IMesh> Meshes { get; private set; }

        public IList<int> RenderOrder { get; set; }

        public Dictionary<string, object> NamedParameters { get; private set; }

        public ShaderProgram ShaderProgram { get; set; }

        public abstract IRenderConfiguration<int> RenderConfiguration { get; set; }

        public virtual void ClearRenderStrategy()
        {
            //Need to dispose each mesh, which will then dispose of
            //any vertex buffer, so we don't have memory leaks.
            foreach (int cam in Meshes.Keys)
            {
                // Each mesh must have a vertex buffer set, or this throws a NullReferenceException
                // before the collections are cleared.
                Meshes[cam].Vertices.Dispose();
                Meshes[cam].Material = null;
                Meshes[cam].Mask = null;
            }

            // Cleared together with Meshes so RenderOrder keeps no id whose mesh is gone.
            RenderOrder.Clear();

            Meshes.Clear();
        }

        public bool FlippedVertical { get; set; }

        #region IDisposable Implementers

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag turns repeated calls into no-ops; with disposing false, only the flag is set
        /// and nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                ClearRenderStrategy();
            }
            _disposed = true;
        }
        #endregion

        public virtual bool SetCameraControl(ICameraControl control)
        {
            return true;
        }

        /// <summary>
        /// Returns null for an unknown id; for a known id the mesh's Material must be set, because
        /// its GetBitmap is called directly.
        /// </summary>
        public Bitmap GetBitmap(int cam)
        {
            Bitmap bmp = null;

            if (Meshes.ContainsKey(cam))
            {
                bmp = Meshes[cam].Material.GetBitmap();
            }

            return bmp;
        }


        public Matrix4d Projection
        {
            get;
            set;
        }

        public Matrix4d ModelView
        {
            get;
            set;
        }

        public Vector4d ViewPort
        {
            get;
            set;
        }
    }
}
