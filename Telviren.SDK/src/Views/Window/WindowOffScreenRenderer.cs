/*
 * Drives an off-screen OpenGL window that draws camera streams through a pluggable render
 * strategy, using textures supplied by an image uploader. Public callers queue frames with
 * UploadImages and request captures with GetCameraImages, recording states such as UPLOAD or
 * IMAGES. The overridden hooks Init, PreRender, Render, Upload, Images and Exit do the GL work on
 * the shared configuration, strategy and uploader. The setters swap those same objects between
 * Lock and Release. Captured images come back through a shared dictionary and a reset event.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Platform;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

using Telviren.SDK.Interfaces;
using Telviren.SDK.Utils;
using Telviren.SDK.Utils.OpenGL;
using Telviren.SDK.Views.RenderStrategies;

namespace Telviren.SDK.Views.Window
{
    public class WindowOffScreenRenderer : WindowOffScreenBase
    {
        private IRenderStrategy<int> _renderStrategy;
        private RenderConfiguration _renderConfiguration;
        private IUploaderImage _imageUploader;
        /// <summary>
        /// Pending frames, keyed by the dispose flag given to UploadImages; Upload forwards that
        /// key to the uploader, and Dispose(bool) disposes only the images under true.
        /// </summary>
        private readonly IDictionary<bool, IList<IFrameImage>> _frameImage;
        private readonly IDictionary<int, Bitmap> _images;
        /// <summary>
        /// Set by Images once _images is filled, so GetCameraImages can stop waiting.
        /// </summary>
        private readonly ManualResetEventSlim _imagesResetEvent;

        private bool _disposed;

        #region Constructor

        /// <summary>
        /// The shorter constructors chain here with a configuration built from null and a dummy
        /// uploader, which CreateHandle later replaces.
        /// </summary>
        public WindowOffScreenRenderer(IRenderStrategy<int> renderStrategy) :
            this(renderStrategy, new RenderConfiguration(null), new UploaderImageDummy())
        { }

        public WindowOffScreenRenderer(Size size, IRenderStrategy<int> renderStrategy) :
            this(size, renderStrategy, new RenderConfiguration(null), new UploaderImageDummy())
        { }

        public WindowOffScreenRenderer(IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration) :
            this(renderStrategy, renderConfiguration, new UploaderImageDummy())
        { }
        public WindowOffScreenRenderer(IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration, IUploaderImage uploaderImage)
        {
            _renderStrategy = renderStrategy;
            _imageUploader = uploaderImage;
            _renderConfiguration = renderConfiguration;

            // Dispose is reached only when all three arguments are null, because Check joins its
            // tests with OR.
            if (!Check(_renderStrategy, _renderConfiguration, _imageUploader)) { Dispose(); }

            _frameImage = new Dictionary<bool, IList<IFrameImage>>();
            _frameImage.Add(true,  new List<IFrameImage>());
            _frameImage.Add(false, new List<IFrameImage>());

            _imagesResetEvent = new ManualResetEventSlim();
            _images = new ConcurrentDictionary<int, Bitmap>();

        }

        public WindowOffScreenRenderer(Size size, IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration, IUploaderImage uploaderImage) : base (size)
        {
            _renderStrategy = renderStrategy;
            _imageUploader = uploaderImage;
            _renderConfiguration = renderConfiguration;

            if (!Check(_renderStrategy, _renderConfiguration, _imageUploader)) { Dispose(); }

            _frameImage = new Dictionary<bool, IList<IFrameImage>>();
            _frameImage.Add(true, new List<IFrameImage>());
            _frameImage.Add(false, new List<IFrameImage>());

            _imagesResetEvent = new ManualResetEventSlim();
            _images = new ConcurrentDictionary<int, Bitmap>();
        }
        #endregion

        #region Properties

        private bool Check (IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration, IUploaderImage imageUploader)
        {
            // Returns false only when every argument is null; one non-null argument is enough for
            // true.
            return ( renderStrategy != null || renderConfiguration != null || imageUploader != null);
        }

        public RenderConfiguration RenderConfiguration
        {
            // A null value is ignored; a non-null one is stored under the lock and the INIT state
            // is recorded, so the strategy can be handed the new configuration.
            protected get
            {
                return _renderConfiguration;
            }

            set
            {
                if(value != null)
                {
                    Lock();

                    _renderConfiguration = value;
                    AddState(WindowGLStates.INIT);

                    Release();
                }
            }
        }

        public IRenderStrategy<int> RenderStrategy
        {
            get
            {
                return _renderStrategy;
            }

            // Same pattern as RenderConfiguration: null is ignored, otherwise the strategy is
            // swapped under the lock and INIT is recorded.
            set
            {
                if(value != null)
                {
                    Lock();
                    _renderStrategy = value;
                    AddState(WindowGLStates.INIT);

                    Release();
                }
            }
        }

        public IUploaderImage UploaderImage
        {
            protected get
            {
                return _imageUploader;
            }

            // Swapping the uploader does not record INIT, unlike the other setters.
            set
            {
                if(value != null)
                {
                    Lock();
                    _imageUploader = value;

                    Release();
                }
            }
        }

        public ICameraServerConfiguration CameraServerConfiguration
        {
            get
            {
                return _renderConfiguration.CameraServerConfiguration;
            }

            // Unlike the other setters this accepts null, wrapping the value in a fresh
            // RenderConfiguration just as the short constructors do.
            set
            {
                Lock();

                _renderConfiguration = new RenderConfiguration(value);
                AddState(WindowGLStates.INIT);

                Release();
            }
        }

        #endregion

        /// <summary>
        /// Once the base has created the handle and GraphicsContext, the uploader is replaced by
        /// one bound to that context, so uploads go to real GL textures.
        /// </summary>
        public override void CreateHandle(IntPtr WindowHandle)
        {
            base.CreateHandle(WindowHandle);

            Lock();
            _imageUploader = new UploaderImageThreadLess(GraphicsContext);
            Release();
        }

        /// <summary>
        /// Double-checked locking on the configuration object: the loaded flag is tested again
        /// inside the lock so only one thread runs HandleCameraServerConfiguration. Returns whether
        /// loading succeeded.
        /// </summary>
        private bool InitializeCameraConfiguration()
        {
            if (!_renderConfiguration.ConfigurationLoaded)
            {
                lock (_renderConfiguration)
                {
                    if (!_renderConfiguration.ConfigurationLoaded)
                    {
                        _renderConfiguration.HandleCameraServerConfiguration();
                    }
                }
            }

            return _renderConfiguration.ConfigurationLoaded;
        }

        private void InitializeRenderStrategy()
        {
            RenderStrategy.RenderConfiguration = RenderConfiguration;
        }

        /// <summary>
        /// The strategy receives the configuration only after it has loaded; otherwise Init leaves
        /// the strategy unchanged.
        /// </summary>
        protected override void Init()
        {
            if (InitializeCameraConfiguration())
                InitializeRenderStrategy();

        }

        protected override void PreRender()
        {
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            _renderStrategy.PreRender();
        }

        /// <summary>
        /// Each stream index the uploader has a texture for becomes the material of the strategy's
        /// matching entry; indices the strategy has no entry for are skipped.
        /// </summary>
        protected override void Render()
        {
            var streams = _imageUploader.StreamIndexTexture;

            foreach (int key in streams.Keys)
            {
                if(_renderStrategy[key] != null) _renderStrategy[key].Material = streams[key];
            }

            _renderStrategy.SetViewPort(Size);
            _renderStrategy.Render();
        }

        protected override void Update(Size size)
        {
            // A zero area, for example 0x480 giving 0, skips the viewport change; so does a
            // negative product.
            if (size.Width * size.Height > 0) _renderStrategy.SetViewPort(size);
        }

        /// <summary>
        /// Appends to the list for the given flag as a new list: with two pending frames under
        /// false, adding three more with dispose false leaves five.
        /// </summary>
        public virtual void UploadImages(IEnumerable<IFrameImage> images, bool dispose)
        {
            Lock();

            _frameImage[dispose] = _frameImage[dispose].Concat(images).ToList();
            AddState(WindowGLStates.UPLOAD);

            Release();
        }

        /// <summary>
        /// The non-disposing list is uploaded before the disposing one, then both are emptied;
        /// GL.Finish blocks until the queued GL commands have completed.
        /// </summary>
        protected override void Upload()
        {
            UploaderImage.Upload(_frameImage[false], false);
            UploaderImage.Upload(_frameImage[true], true);
            _frameImage[false].Clear();
            _frameImage[true].Clear();
            GL.Finish();
        }

        protected override void Exit()
        {
            _renderConfiguration.Dispose();
            _renderStrategy.Dispose();
            UploaderImage.Dispose();
        }

        /// <summary>
        /// Guarded by _disposed, so a second call returns at once; managed resources are released
        /// only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                foreach (var image in _frameImage[true]) image.Dispose();
                foreach (var image in _images.Values) image.Dispose();
                _imageUploader.Dispose();
                _imagesResetEvent.Dispose();
                _renderConfiguration.Dispose();
            }
            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rebuilds _images from scratch with one bitmap per stream the strategy enumerates, waits
        /// for GL to finish, then signals GetCameraImages.
        /// </summary>
        protected override void Images()
        {
            _images.Clear();
            foreach (int stream in RenderStrategy)
            {
                _images.Add(stream, RenderStrategy.GetBitmap(stream));
            }

            GL.Finish();
            _imagesResetEvent.Set();
        }

        /// <summary>
        /// Extracts the image of each stream.
        /// </summary>
        public IDictionary<int, Bitmap> GetCameraImages()
        {
            // The event is reset before IMAGES is recorded so a signal left from an earlier
            // capture cannot end this wait early.
            _imagesResetEvent.Reset();
            AddState(WindowGLStates.IMAGES);
            // The wait is capped at 3000 ms and its result is not checked; the shared dictionary
            // is returned either way and may still be filling or empty.
            _imagesResetEvent.Wait(3000);
            return _images;
        }

        /// <summary>
        /// Renders only the requested stream by temporarily making it the whole render order; the
        /// old order is copied with ToList before being replaced, then restored after the capture.
        /// </summary>
        public Bitmap ScreenShot(int streamindex)
        {
            IList<int> streamOrder = new List<int>();
            streamOrder.Add(streamindex);
            IList<int> lastOrder = RenderStrategy.RenderOrder.ToList();
            RenderStrategy.RenderOrder = streamOrder;
            Bitmap screenshot = ScreenShot();
            RenderStrategy.RenderOrder = lastOrder;
            return screenshot;
        }

        /// <summary>
        /// Same single-stream swap as ScreenShot(int), but captures through ScreenShotAlpha.
        /// </summary>
        public Bitmap ScreenShotAlpha(int streamindex)
        {
            IList<int> streamOrder = new List<int>();
            streamOrder.Add(streamindex);
            IList<int> lastOrder = RenderStrategy.RenderOrder.ToList();
            RenderStrategy.RenderOrder = streamOrder;
            Bitmap screenshot = ScreenShotAlpha();
            RenderStrategy.RenderOrder = lastOrder;
            return screenshot;
        }
    }
}
