/*
 * Uploads frame bitmaps into GL textures synchronously on the calling thread, keyed by stream
 * index in _idTexture. Both Upload overloads act only when the supplied graphics context is
 * current on that thread, and they hold _lockObject while touching the texture map. A stream's
 * texture is reused when the sizes match and replaced otherwise. Dispose frees the textures and
 * the context, and Create does nothing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Telviren.SDK.Interfaces;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    public class UploaderImageThreadLess : UploaderImageBase
    {
        private bool _disposed;

        public UploaderImageThreadLess(IGraphicsContext graphicsContext)
        {
            // The context is kept from here on, and Dispose releases and disposes it.
            _graphicsContext = graphicsContext;
        }

        public override void Upload(IList<IFrameImage> frameImages, bool dispose)
        {
            // When the context is not current, the whole call is skipped, and no image is disposed
            // either.
            if (_graphicsContext.IsCurrent)
            {
                lock (_lockObject)
                {
                    ITexture texture;
                    foreach (IFrameImage image in frameImages)
                    {
                        // Same-size frames upload into the existing texture. A size change
                        // disposes and removes the old entry first, because Dictionary.Add below
                        // throws on a duplicate key.
                        if (_idTexture.ContainsKey(image.StreamIndex) && _idTexture[image.StreamIndex].Size.Equals(image.Bitmap.Size))
                        {
                            _idTexture[image.StreamIndex].Upload(image.Bitmap);
                        }
                        else
                        {
                            if (_idTexture.ContainsKey(image.StreamIndex) && !_idTexture[image.StreamIndex].Size.Equals(image.Bitmap.Size))
                            {
                                _idTexture[image.StreamIndex].Dispose();
                                _idTexture.Remove(image.StreamIndex);
                            }

                            texture = TextureFactory.CreateTexture(image.Bitmap.Size, image.Bitmap.PixelFormat);
                            texture.Upload(image.Bitmap);
                            _idTexture.Add(image.StreamIndex, texture);
                        }

                        // Each image is disposed right after its upload when the caller asks for
                        // it. A list that holds one stream index twice uploads both images, and
                        // the later one lands last.
                        if (dispose)
                        { 
                            image.Dispose();
                        }
                    }
                }
            }
            
        }

        public override void Upload(IFrameImage image, bool dispose)
        {
            if (_graphicsContext.IsCurrent)
            {
                lock (_lockObject)
                {
                    // This overload reuses an existing texture for the stream only when it matches
                    // the bitmap's size.
                    if (_idTexture.ContainsKey(image.StreamIndex) && _idTexture[image.StreamIndex].Size.Equals(image.Bitmap.Size))
                    {
                        _idTexture[image.StreamIndex].Upload(image.Bitmap);
                    }
                    else
                    {
                        if (_idTexture.ContainsKey(image.StreamIndex))
                        {
                            _idTexture[image.StreamIndex].Dispose();
                            _idTexture.Remove(image.StreamIndex);
                        }

                        ITexture texture = TextureFactory.CreateTexture(image.Bitmap.Size, image.Bitmap.PixelFormat);
                        texture.Upload(image.Bitmap);
                        _idTexture.Add(image.StreamIndex, texture);
                    }

                    if (dispose)
                    { 
                        image.Dispose();
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Textures and the context are released only when the context is still alive and
                // current on the disposing thread. Otherwise they are left as they are, and the
                // object is still marked disposed.
                if (!_graphicsContext.IsDisposed && _graphicsContext.IsCurrent)
                {
                    lock (_lockObject)
                    {
                        foreach (var texture in _idTexture.Values)
                        {
                            texture.Dispose();
                        }
                    }
                    // The context is detached from this thread before it is disposed.
                    _graphicsContext.MakeCurrent(null);
                    _graphicsContext.Dispose();
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Needs no implementation in this derived class
        /// </summary>
        public override void Create()
        {
        }
    }
}
