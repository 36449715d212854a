/*
 * Uploads frame images to GL textures on a dedicated thread with its own graphics context. Create
 * builds the context, the wake-up event and the pending map, then starts Loop. Upload calls only
 * store the latest image per stream index and set the event, and Loop drains the map into textures
 * under _lockObject. Dispose signals the loop to quit, joins it and then frees the textures, event
 * and context, so Create must run before any Upload.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using Telviren.SDK.Interfaces;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Platform;

namespace Telviren.SDK.Utils.OpenGL
{
    public class UploaderImageThreaded : UploaderImageBase
    {
        /// <summary>
        /// A pending upload: the image plus whether the loop should dispose it once it has been
        /// uploaded.
        /// </summary>
        private class UploadImage
        {
            public UploadImage(IFrameImage image, bool dispose)
            {
                Image = image;
                Dispose = dispose;
            }

            public IFrameImage Image { get; private set; }

            public bool Dispose { get; private set; }
        }

        private const string _NAME = "Thread::ImageUpload::";
        /// <summary>
        /// Milliseconds the loop sleeps after each batch, so images for one stream that arrive
        /// within that pause overwrite each other and only the newest is uploaded.
        /// </summary>
        private const int _SLEEPTIME = 20;
        private Thread _uploadThread;
        private ManualResetEvent _flip;
        private bool _quit;
        /// <summary>
        /// Pending images, at most one per stream index, shared between the Upload callers and the
        /// loop under _lockObject.
        /// </summary>
        private IDictionary<int, UploadImage> _streamIndexFrameImages;
        private IWindowInfo _windowInfo;
        private bool _disposed;

        public UploaderImageThreaded(IntPtr windowHandle)
        {
            _windowInfo = Utilities.CreateWindowsWindowInfo(windowHandle);
        }

        public UploaderImageThreaded(IWindowInfo windowInfo)
        {
            _windowInfo = windowInfo;
        }

        /// <summary>
        /// With this constructor _windowInfo stays null until a Create overload that takes a handle
        /// or window info sets it.
        /// </summary>
        public UploaderImageThreaded()
        { }

        public void Create(IntPtr handle)
        {
            Create(Utilities.CreateWindowsWindowInfo(handle));
        }

        public void Create(IWindowInfo windowInfo)
        {
            _windowInfo = windowInfo;
            Create();
        }

        #region overrides

        public override void Create()
        {
            _graphicsContext = new GraphicsContext(GraphicsMode.Default, _windowInfo);

            _flip = new ManualResetEvent(false);
            _streamIndexFrameImages = new Dictionary<int, UploadImage>();

            _uploadThread = new Thread(Loop);
            _uploadThread.Name = _NAME + this;
            _uploadThread.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // _quit is set before the event, so the woken loop runs one more pass over any
                // pending images and then exits at the while check.
                _quit = true;
                // Nothing was created when the window never got a GL context.
                _flip?.Set();

                if (_uploadThread != null && _uploadThread.IsAlive)
                {
                    // Joining waits for the loop to release the context from its thread before the
                    // textures and the context are disposed here.
                    _uploadThread.Join();
                }

                _quit = false;

                foreach (ITexture texture in _idTexture.Values)
                {
                    texture.Dispose();
                }

                _flip?.Dispose();
                // The context is detached only when it is current on the disposing thread, and it
                // is then disposed either way if it exists.
                if (_graphicsContext != null && _graphicsContext.IsCurrent)
                {
                    _graphicsContext.MakeCurrent(null);
                }
                _graphicsContext?.Dispose();
            }

            _disposed = true;
        }

        #endregion

        #region Methods

        private void Loop()
        {
            try
            {
                // The context is made current on the upload thread, where every texture call in
                // the loop is made.
                _graphicsContext.MakeCurrent(_windowInfo);
                _graphicsContext.LoadAll();
            }
            catch (System.Exception)
            {
                // A failure is swallowed and the loop still starts; resetting the event leaves it
                // blocked until the next Upload or Dispose sets it.
                _flip.Reset(); 
            }

            while (!_quit)
            {
                // Blocks until Upload or Dispose sets the event. The event stays set until the
                // reset below, so several Set calls before then lead to one batch.
                _flip.WaitOne();
                int bmpWidth = 0;
                ITexture texture;
                

                lock (_lockObject)
                {
                    foreach (UploadImage uploadImage in _streamIndexFrameImages.Values)
                    {
                        // With a raw data pointer the width comes from the image itself, otherwise
                        // from its bitmap. For example, a pointer frame of width 640 over a
                        // 320-wide bitmap is compared against the texture using 640.
                        bmpWidth = uploadImage.Image.PtrInitialized ? uploadImage.Image.Width : uploadImage.Image.Bitmap.Width;

                        // An existing texture is reused when its width matches the incoming
                        // frame and its height matches the bitmap's.
                        if (_idTexture.ContainsKey(uploadImage.Image.StreamIndex) && _idTexture[uploadImage.Image.StreamIndex].Size.Width.Equals(bmpWidth) && _idTexture[uploadImage.Image.StreamIndex].Size.Height.Equals(uploadImage.Image.Bitmap.Height))
                        {
                            if (uploadImage.Image.PtrInitialized)
                            {
                                _idTexture[uploadImage.Image.StreamIndex].Upload(uploadImage.Image.DataPtr);
                            }
                            else
                            {
                                _idTexture[uploadImage.Image.StreamIndex].Upload(uploadImage.Image.Bitmap);
                            }
                        }
                        else
                        {
                            // Dictionary.Add below throws on a duplicate key, so a mismatched
                            // texture for this stream must be gone before that call.
                            if (_idTexture.ContainsKey(uploadImage.Image.StreamIndex))
                            {
                                // The old texture is removed when its size differs from the
                                // bitmap's size or its width differs from the frame's width.
                                if (!_idTexture[uploadImage.Image.StreamIndex].Size.Equals(uploadImage.Image.Bitmap.Size) || !_idTexture[uploadImage.Image.StreamIndex].Size.Width.Equals(bmpWidth))
                                {
                                    _idTexture[uploadImage.Image.StreamIndex].Dispose();
                                    _idTexture.Remove(uploadImage.Image.StreamIndex);
                                }
                            }

                            // New textures take the bitmap's size and pixel format, even when the
                            // data comes from the pointer.
                            texture = TextureFactory.CreateTexture(uploadImage.Image.Bitmap.Size, uploadImage.Image.Bitmap.PixelFormat);
                            _idTexture.Add(uploadImage.Image.StreamIndex, texture);

                            if (uploadImage.Image.PtrInitialized)
                            {
                                _idTexture[uploadImage.Image.StreamIndex].Upload(uploadImage.Image.DataPtr);
                            }
                            else
                            {
                                _idTexture[uploadImage.Image.StreamIndex].Upload(uploadImage.Image.Bitmap);
                            }
                        }

                        //Dispose the image if it should be disposed
                        if (uploadImage.Dispose)
                        {
                            uploadImage.Image.Dispose(); 
                        }
                    }

                    
                    // The map is emptied and the event reset together under the lock, so an Upload
                    // can only queue new work after this batch, and its Set then wakes the next
                    // pass.
                    _streamIndexFrameImages.Clear();
                    _flip.Reset();

                }
                Thread.Sleep(_SLEEPTIME);

            }

            _graphicsContext.MakeCurrent(null);
        }

        public override void Upload(IList<IFrameImage> frameImages, bool dispose)
        {
            lock (_lockObject)
            {
                foreach (IFrameImage image in frameImages)
                {
                    if (_streamIndexFrameImages.ContainsKey(image.StreamIndex))
                    {
                        UploadImage replaced = _streamIndexFrameImages[image.StreamIndex];
                        // A queued image that never reached the loop is disposed when it is
                        // replaced, if it was marked for disposal and is not the very object being
                        // queued again.
                        if (replaced.Dispose && !ReferenceEquals(replaced.Image, image))
                        {
                            replaced.Image.Dispose();
                        }
                        _streamIndexFrameImages[image.StreamIndex] = new UploadImage(image, dispose);
                    }
                    else
                    {
                        _streamIndexFrameImages.Add(image.StreamIndex, new UploadImage(image, dispose));
                    }
                    _flip.Set();
                }
            }
        }

        public override void Upload(IFrameImage image, bool dispose)
        {
            lock (_lockObject)
            {
                if (_streamIndexFrameImages.ContainsKey(image.StreamIndex))
                {
                    UploadImage replaced = _streamIndexFrameImages[image.StreamIndex];
                    if (replaced.Dispose && !ReferenceEquals(replaced.Image, image))
                    {
                        replaced.Image.Dispose();
                    }
                    _streamIndexFrameImages[image.StreamIndex] = new UploadImage(image, dispose);
                }
                else
                {
                    _streamIndexFrameImages.Add(image.StreamIndex, new UploadImage(image, dispose));
                }
                _flip.Set();
            }
        }

        #endregion
    }
}
