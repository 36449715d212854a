/*
 * An abstract base for uploaders of IFrameImage objects that keeps a map from integer id to
 * ITexture, guarded by _lockObject. Subclasses supply Create, both Upload overloads and
 * Dispose(bool). The public Dispose forwards to Dispose(true).
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Data;


namespace Telviren.SDK.Utils.OpenGL
{
    public abstract class UploaderImageBase : IUploaderImage, IDisposable
    {
        protected IGraphicsContext _graphicsContext;
        /// <summary>
        /// StreamIndexTexture reads this map under _lockObject. Subclass code that changes it under
        /// the same lock stays consistent with those reads.
        /// </summary>
        protected IDictionary<int, ITexture> _idTexture;

        protected object _lockObject = new object();

        public UploaderImageBase()
        {
            _idTexture = new Dictionary<int, ITexture>();
        }

        #region Properties

        /// <summary>
        /// Returns a new dictionary filled under the lock, so callers can enumerate it while
        /// _idTexture changes. Only the map is copied; the ITexture objects are shared.
        /// </summary>
        public IDictionary<int, ITexture> StreamIndexTexture
        {
            get
            {
                IDictionary<int, ITexture> textures = new Dictionary<int, ITexture>();

                lock (_lockObject)
                {
                    foreach (int i in _idTexture.Keys){textures.Add(i,_idTexture[i]);}
                }

                return textures;
            }
        }
        #endregion

        public abstract void Upload(IList<IFrameImage> images, bool dispose);

        public abstract void Upload(IFrameImage image, bool dispose);

        public abstract void Create();

        public void Dispose()
        {
            Dispose(true);
        }

        protected abstract void Dispose(bool disposing);
    }
}
