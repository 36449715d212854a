/*
 * Renders camera streams through a replaceable IRenderStrategy on top of WindowBase's render
 * thread. Init loads the camera server configuration once and passes it to the strategy. Render
 * binds each uploaded texture to the strategy's entry for its stream index, sets the viewport and
 * draws. Setters for the strategy, the configuration and the camera server configuration take the
 * window lock and queue INIT so the render thread reinitializes. Mouse events are forwarded
 * according to the capability interfaces the strategy implements. GetCameraImages and
 * ScreenShot(int) queue states and wait up to three seconds for the render thread's results.
 */
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Views.RenderStrategies;
using Telviren.SDK.Utils.OpenGL;
using System.Linq;
using Point = System.Drawing.Point;
using System.Collections.Concurrent;

namespace Telviren.SDK.Views.Window
{
    public abstract class WindowRenderStrategy : WindowBase, IWindowRenderer, ISupportCameraServerConfiguration, IEmitSelectedCamera<int>
    {
        #region events

        /// <summary>
        /// Emitted if the current render strategy is changed
        /// </summary>
        public event EventHandler<RenderStrategyChangedEventArgs> RenderStrategyChanged;

        /// <summary>
        /// Emitted if the current selected camera is changed
        /// </summary>
        public event CameraSelectionChangedEventHandler<int> CameraSelectionChangedEvent;
        #endregion


        #region private members
        /// <summary>
        /// Replaced only through the RenderStrategy setter, which moves the camera-selection
        /// subscription along with it.
        /// </summary>
        private IRenderStrategy<int> _renderStrategy;
        private RenderConfiguration _renderConfiguration;
        private IUploaderImage _imageUploader;
        /// <summary>
        /// True only between a left press on a draggable strategy and the next release or mouse
        /// leave.
        /// </summary>
        private bool _dragging = false;
        private Point _oldMousePosition;
        /// <summary>
        /// Filled by Images on the render thread and returned as-is by GetCameraImages, so callers
        /// hold the same dictionary that the next capture clears.
        /// </summary>
        private readonly IDictionary<int, System.Drawing.Bitmap> _images;
        private readonly ManualResetEventSlim _imagesResetEvent;

        #endregion

        #region constructor
        /// <summary>
        /// Creates a new WindowRenderStrategy
        /// </summary>
        /// <param name="renderStrategy"></param>
        public WindowRenderStrategy(IRenderStrategy<int> renderStrategy)
            : this(renderStrategy, new RenderConfiguration(null), new UploaderImageDummy())
        {


        }

        /// <summary>
        /// Creates a new WindowRenderStrategy
        /// </summary>
        /// <param name="renderStrategy"></param>
        public WindowRenderStrategy(IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration)
            : this(renderStrategy, renderConfiguration, new UploaderImageDummy())
        {
        }

        /// <summary>
        /// Creates a new WindowRenderStrategy
        /// </summary>
        /// <param name="renderStrategy"></param>
        public WindowRenderStrategy(IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration, IUploaderImage uploaderImage)
        {
            // The base constructor has already started the render thread, but that thread waits
            // until a handle exists, so these fields are set before any state runs.
            _renderStrategy = renderStrategy;
            _imageUploader = uploaderImage;
            _renderConfiguration = renderConfiguration;

            if (_renderStrategy is CameraSelectRenderStrategy)
            {
                ((CameraSelectRenderStrategy)_renderStrategy).CameraSelectionChangedEvent += CameraSelectionChanged;
            }

            if (!Check(_renderStrategy, _renderConfiguration, _imageUploader))
            {
                Dispose();
            }
            _imagesResetEvent = new ManualResetEventSlim();
            _images = new ConcurrentDictionary<int, Bitmap>();
        }

        /// <summary>
        /// Returns false only when all three arguments are null, in which case the constructor
        /// disposes the instance.
        /// </summary>
        private bool Check(IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration, IUploaderImage imageUploader)
        {
            return (renderStrategy != null || renderConfiguration != null || imageUploader != null);
        }
        #endregion
        #region properties

        /// <summary>
        /// Current Render Configurationd
        /// </summary>
        public RenderConfiguration RenderConfiguration
        {
            protected get
            {
                return _renderConfiguration;
            }
            set
            {
                // A null value is ignored; otherwise INIT is queued so the render thread hands the
                // new configuration to the strategy.
                if (value != null)
                {
                    Lock();
                    _renderConfiguration = value;
                    AddState(WindowGLStates.INIT);
                    Release();
                }
            }
        }

        /// <summary>
        /// Gives the current Active Render Strategy, or sets the new one.
        /// If the new one is accepted it emits RenderStrategyChanged.
        /// </summary>
        /// <param name="value">The new Render Strategy, if null it is discarded.</param>
        /// <returns>the current Render Strategy</returns>
        public IRenderStrategy<int> RenderStrategy
        {
            get
            {
                return _renderStrategy;
            }
            set
            {
                // Uses a reference comparison, so assigning the current strategy again raises no
                // event.
                if (value != null && value != _renderStrategy)
                {
                    Lock();
                    try
                    {

                        // The camera-selection handler moves to the new strategy, so only the
                        // active strategy reports selections.
                        if (_renderStrategy is CameraSelectRenderStrategy)
                        {
                            ((CameraSelectRenderStrategy)_renderStrategy).CameraSelectionChangedEvent -= CameraSelectionChanged;
                        }

                        _renderStrategy = value;
                        if (_renderStrategy is CameraSelectRenderStrategy)
                        {
                            ((CameraSelectRenderStrategy)_renderStrategy).CameraSelectionChangedEvent += CameraSelectionChanged;
                        }

                        // Handlers run on the setting thread while the window lock is held, so the
                        // render loop skips passes until they return.
                        OnRenderStrategyChanged(new RenderStrategyChangedEventArgs(value));
                        // INIT makes the render thread pass the configuration to the new strategy
                        // and queue rendering again.
                        AddState(WindowGLStates.INIT);
                    }
                    finally
                    {
                        Release();
                    }
                }
            }
        }


        /// <summary>
        /// Event dispatched after the render strategy is changed
        /// </summary>
        protected virtual void OnRenderStrategyChanged(RenderStrategyChangedEventArgs args)
        {
            if (RenderStrategyChanged != null) RenderStrategyChanged(this, args);
        }

        /// <summary>
        /// Event dispatched after the selected camera was changed
        /// </summary>
        /// <param name="streamindex">the new selected camera by given stream index</param>
        private void CameraSelectionChanged(int streamindex)
        {
            // Forwards the strategy's stream index unchanged; nothing is raised when there are no
            // subscribers.
            if(CameraSelectionChangedEvent != null)
            {
                CameraSelectionChangedEvent(streamindex);
            }
        }


        /// <summary>
        /// Sets and announces a new UploaderImage which will be used to upload and call unload of the given images itself
        /// </summary>
        /// <param name="uploaderImage">the new uploader image to use for loading the given images</param>
        public IUploaderImage UploaderImage
        {
            protected get
            {
                return _imageUploader;
            }
            set
            {
                // A null value is ignored; the swap happens under the lock, so a render pass never
                // sees the uploader change midway.
                if (value != null)
                {
                    Lock();
                    _imageUploader = value;
                    Release();
                }
            }
        }


        /// <summary>
        /// Returns all texture sizes for the according StreamIndex
        /// </summary>
        public System.Collections.Generic.Dictionary<int, Size> ImageSizes
        {
            get
            {
                Lock();
                try
                {
                    // Copied under the lock into a new dictionary, so callers get a snapshot of
                    // the texture size for each stream index.
                    return _imageUploader.StreamIndexTexture.ToDictionary(x => x.Key, x => x.Value.Size);
                }
                finally
                {
                    Release();
                }
            }
        }
        #endregion

        #region public methods 
        public override void CreateHandle(IntPtr WindowHandle)
        {
            base.CreateHandle(WindowHandle);

            Lock(); // just because Action is not executed on the window, we can not ensure that the _imageUploader was used, so we going to change it.
            // Only the default dummy is replaced, with an uploader bound to the newly created
            // context; an uploader passed in by the caller is kept.
            if (_imageUploader is UploaderImageDummy)
                _imageUploader = new UploaderImageThreadLess(GraphicsContext);
            Release();
        }
        #endregion

        #region vtable

        #region init
        /// <summary>
        /// Initializes the Camera Configurations.
        /// </summary>
        private bool InitializeCameraConfiguration()
        {
            // Double-checked: the outer test skips locking once the configuration is loaded. The
            // inner test, under a lock on the configuration, keeps concurrent initializations of a
            // shared configuration from loading it twice.
            if (!_renderConfiguration.ConfigurationLoaded)
            {
                lock (_renderConfiguration)
                {
                    if (!_renderConfiguration.ConfigurationLoaded) _renderConfiguration.HandleCameraServerConfiguration();
                }
            }

            // Init queues RENDER only when this returns true.
            return _renderConfiguration.ConfigurationLoaded;
        }

        /// <summary>
        /// Initializes the RenderStrategy with the set Render Configuration.
        /// </summary>
        private void InitializeRenderStrategy()
        {
            RenderStrategy.RenderConfiguration = RenderConfiguration;
        }

        protected override void Init()
        {
            if (InitializeCameraConfiguration())
            {
                InitializeRenderStrategy();
                AddState(WindowGLStates.RENDER);
            }

        }
        #endregion


        #region rendering

        protected override void PreRender()
        {
            _renderStrategy.PreRender();
        }

        protected override void Render()
        {
            // For each stream index that has an uploaded texture, the texture becomes the material
            // of the strategy entry at that index; indices for which the strategy returns no entry
            // are skipped.
            IDictionary<int, ITexture> textures = _imageUploader.StreamIndexTexture;
            foreach (var index in textures.Keys)
            {
                if (_renderStrategy[index] != null)
                    _renderStrategy[index].Material = textures[index];
            }
            _renderStrategy.SetViewPort(this.Size);
            _renderStrategy.Render();
        }

        protected override void Update(Size size)
        {
            // Zero-area sizes are ignored, so the strategy keeps its last viewport; for example, a
            // width of 0 makes the product 0.
            if (size.Width * size.Height > 0)
            {
                _renderStrategy.SetViewPort(size);

            }
        }

        protected override void Upload()
        {
            //uploaded by the data source
        }

        protected override void Exit()
        {
            // Runs on the render thread when QUIT is processed.
            _renderConfiguration.Dispose();
            _renderStrategy.Dispose();
        }
        #endregion

        #region mouse interaction

        public override void MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    // Strategies that select cameras use the left click only for selection and
                    // never start a drag.
                    if (_renderStrategy is ISupportCameraIDSelection<int>)
                    {
                        ((ISupportCameraIDSelection<int>)_renderStrategy).SetSelectedCam(e.Location);
                        return;
                    }
                    // Dragging is armed only when the strategy can drag, and the press position
                    // becomes the origin of the first delta.
                    _dragging = _renderStrategy is ICanDrag;
                    _oldMousePosition = e.Location;
                    break;
                case MouseButtons.Right:
                    if (_renderStrategy is ICanSwitch)
                    {
                        (_renderStrategy as ICanSwitch).Switch();
                    }
                    break;
            }
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            if (!_dragging) return;

            ICanDrag dragger = _renderStrategy as ICanDrag;
            if (dragger == null) return;
            // Deltas are relative to the last move: going from (100, 50) to (110, 45) gives
            // Drag(10, -5), and the new position becomes the next origin.
            int deltax = e.X - _oldMousePosition.X;
            int deltay = e.Y - _oldMousePosition.Y;
            dragger.Drag(deltax, deltay);
            _oldMousePosition = e.Location;
        }

        public override void MouseWheel(object sender, MouseEventArgs e)
        {
            ICanZoom zoomer = _renderStrategy as ICanZoom;
            if (zoomer != null)
            {
                // The raw wheel delta is passed on unchanged.
                zoomer.Zoom(e.Delta);
            }
        }

        public override void MouseLeave(object sender, EventArgs e)
        {
            _dragging = false;
        }

        #endregion
        #endregion

        #region interfaces

        #region ISupportCameraServerConfiguration Members

        public ICameraServerConfiguration CameraServerConfiguration
        {
            set
            {
                // Every assignment wraps the value in a new RenderConfiguration and queues INIT,
                // so the configuration is loaded again by the next Init.
                Lock();
                _renderConfiguration = new RenderConfiguration(value);
                AddState(WindowGLStates.INIT);
                Release();
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// Runs on the render thread for the IMAGES state. The strategy enumerates its stream
        /// indices, and each index gets the bitmap the strategy returns for it.
        /// </summary>
        protected override void Images()
        {
            _images.Clear();
            foreach (var si in RenderStrategy)
            {
                _images.Add(si, RenderStrategy.GetBitmap(si));
            }
            // Waits for GL work to finish before signalling the waiting caller.
            GL.Finish();
            _imagesResetEvent.Set();
        }


        public IDictionary<int, System.Drawing.Bitmap> GetCameraImages()
        {
            // Reset before queuing so an earlier signal is not taken as this capture's completion.
            _imagesResetEvent.Reset();
            AddState(WindowGLStates.IMAGES);
            _imagesResetEvent.Wait(3000); // we don't need to wait, because if no new images are avaiable we use the old ones. Still if we wait we avoid flickering.
            return _images;
        }

        public Bitmap ScreenShot(int streamindex)
        {
            // Temporarily limits the render order to the single stream so the captured frame shows
            // only that stream, then restores the previous order.
            List<int> renderorder = new List<int>();
            renderorder.Add(streamindex);
            var originalOrder = RenderStrategy.RenderOrder.ToList();
            RenderStrategy.RenderOrder = renderorder;
            Bitmap bmp = ScreenShot();
            RenderStrategy.RenderOrder = originalOrder;
            return bmp;
        }


        protected override void Dispose(bool disposing)
        {
            // This class keeps its own _disposed flag; the base class tracks its disposal
            // separately.
            if (_disposed) return;
            // The base stops and joins the render thread first, so that Render and Images no
            // longer use what is disposed below.
            base.Dispose(disposing);
            if (disposing)
            {
                _renderConfiguration.Dispose();
                _imagesResetEvent.Dispose();
                _imageUploader.Dispose();
            }
            _disposed = true;
        }
        private bool _disposed = false;
    }
}
