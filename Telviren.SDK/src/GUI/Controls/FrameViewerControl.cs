#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.Enumerations;
using Telviren.SDK.Data.Internal.Layer.FeatureProviders;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Events;
using Telviren.SDK.Window;
using System.Threading;
using Telviren.SDK.Views.RenderStrategies;
using Constants = Telviren.SDK.Interfaces.Constants;

#endregion

namespace Telviren.SDK.GUI.Controls
{
    public class FrameViewerControl : UserControl, IFrameViewerControl, IViewChangesObserver
    {
        #region IFrameViewerControl Members

        /// <summary>
        /// Occurs when [drawing completed].
        /// </summary>
        public event EventHandler<DrawingCompletedEventArgs> DrawingCompleted;
        /// <summary>
        /// Occurs when [drawing state changed].
        /// </summary>
        public event ActiveStateChangedEventHandler DrawingStateChanged;
        /// <summary>
        /// Occurs when [view direction changed].
        /// </summary>
        public event ViewChangedEventHandler ViewDirectionChanged;
        /// <summary>
        /// Occurs when [field of view changed].
        /// </summary>
        public event FieldOfViewChangedEventHandler FieldOfViewChanged;
        /// <summary>
        /// Occurs when [camera selection changed].
        /// </summary>
        public event CameraSelectionChangedEventHandler<int> CameraSelectionChanged;
        /// <summary>
        /// Gets or sets the camera server configuration.
        /// </summary>
        public ICameraServerConfiguration CameraServerConfiguration
        {
            get
            {
                return _lastCameraServerConfiguration;
            }
            set
            {
                _lastCameraServerConfiguration = value;
                _telvirenWindow.CameraServerConfiguration = value;
            }
        }
        #endregion

        private TelvirenWindow _telvirenWindow;
        private ICameraServerConfiguration _lastCameraServerConfiguration;
        private IViewChangesObservable _viewChangesObservable;

        private IGeometryBuilder _geomBuilder;
        private MouseLayerCoordinateProvider _mouseLayerCorProv;

        private Thread _workerThread;
        private bool _running = true;
        private FrameContentsProvider _contentsProvider = new FrameContentsProvider();
        private List<string> _streamNames;

        private Queue<Frame> _framesToShow = new Queue<Frame>();
        private Object _framesToShowLock = new Object();
        private ManualResetEvent _workerSignal = new ManualResetEvent(false);
        private RenderMode _currentRenderMode;

        private object _createTelvirenWindowLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameViewerControl"/> class.
        /// </summary>
        public FrameViewerControl()
        {
            CreateTelvirenWindow(RenderMode.Spherical);
        }

        /// <summary>
        /// Builds the render window and starts the queue worker; called from the constructor, so
        /// the worker is running before a handle exists.
        /// </summary>
        private void CreateTelvirenWindow(RenderMode mode)
        {
            _telvirenWindow = new TelvirenWindow(RenderStrategyProviderFactory.Provider().RenderStrategy(mode));
            MouseDown += _telvirenWindow.MouseDown;
            MouseMove += _telvirenWindow.MouseMove;
            MouseUp += _telvirenWindow.MouseUp;
            MouseWheel += _telvirenWindow.MouseWheel;
            MouseLeave += _telvirenWindow.MouseLeave;
            // The mouse-coordinate provider is only created when the window has a layer named
            // Constants.MouseLayerName; otherwise _mouseLayerCorProv stays null.
            ILayer FirstMouseLayer = _telvirenWindow.Layers.Where(x=> x.Name.Equals(Constants.MouseLayerName)).FirstOrDefault();
            if (FirstMouseLayer != null)
            {
                _mouseLayerCorProv = new MouseLayerCoordinateProvider(CoordinateHandling.None);
                _mouseLayerCorProv.Layer = FirstMouseLayer;
                _telvirenWindow.AddObserver(_mouseLayerCorProv);
            }
            // Registers this control so window view changes reach IViewChangesObserver.
            _telvirenWindow.AddObserver(this);

            _telvirenWindow.CameraSelectionChangedEvent += _telvirenWindow_CameraSelectionChangedEvent;
            _workerThread = new Thread(ProcessQueue);
            _workerThread.Start();
        }

        /// <summary>
        /// Forwards the window's camera selection to CameraSelectionChanged subscribers with the
        /// same stream index.
        /// </summary>
        private void _telvirenWindow_CameraSelectionChangedEvent(int streamindex)
        {
            if (CameraSelectionChanged != null)
            {
                CameraSelectionChanged(streamindex);
            }
        }

        /// <summary>
        /// Finalizeds the geometry.
        /// </summary>
        public void FinalizeGeometry()
        {
            // Does nothing when no builder has been set by EnableDrawing.
            if (_telvirenWindow != null && _geomBuilder != null)
                _geomBuilder.GeometryComplete();
        }


        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// true, to release both managed and unmanaged resources; false, to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The worker is stopped and awaited before the window and contents provider are
            // disposed, so a frame being shown finishes first.
            if (disposing)
            {
                _running = false;
                _workerSignal.Set();
                if (_workerThread != null && _workerThread != Thread.CurrentThread)
                    _workerThread.Join();
            }

            base.Dispose(disposing);

            if (disposing)
            {
                _running = false;
                _telvirenWindow.Dispose();
                _contentsProvider.Dispose();
            }
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the<see cref="FrameViewerControl"/> is reclaimed by garbage collection.
        /// </summary>
        ~FrameViewerControl()
        {
        }

        /// <summary>
        /// Creates the control's window handle.
        /// </summary>
        protected override void CreateHandle()
        {
            // The base handle must exist first because the render window is attached to
            // this.Handle.
            base.CreateHandle();
            _telvirenWindow.CreateHandle(this.Handle);
        }

        /// <summary>
        /// Destroys the control's window handle.
        /// </summary>
        protected override void DestroyHandle()
        {
            // The render window is released before the base handle, which it draws into, is
            // destroyed.
            _telvirenWindow.Dispose();
            base.DestroyHandle();
        }

        /// <summary>
        /// Overrides the OnPaint-Method so that nothing is happening there.
        /// This is necessary so that we stay in complete control of the form's update process.
        /// </summary>
        /// <param name="e">Some PaintEventArguments, not used.</param>
        protected override void OnPaint(PaintEventArgs e)
        {

        }
        /// <summary>
        /// Overrides the OnPaintBackground-Method, so that nothing is happening there.
        /// This is necessary so that we stay in complete control of the form's update process.
        /// </summary>
        /// <param name="e">Some PaintEventArguments, not used.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
        /// <summary>
        /// Overrides the OnResize-Method, calling the TelvirenWindow's Resize-Method with this control's size.
        /// </summary>
        /// <param name="e">Some EventArguments, not used.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Keeps the render surface the same size as the control.
            _telvirenWindow.Resize(this.Size);
        }
        /// <summary>
        /// Overrides the OnParentChanged-Method, calling the TelvirenWindow's Update-Method
        /// </summary>
        /// <param name="e">Some EventArguments, not used.</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            _telvirenWindow.Update();
        }

        /// <summary>
        /// Lädt Bilder hoch und zeigt in an.
        /// </summary>
        /// <param name="images">Liste von Bildern.</param>		
        public void UploadImages(IEnumerable<IFrameImage> images, bool dispose)
        {
            _telvirenWindow.UploadImages(images, dispose);
        }


        /// <summary>
        /// Setzt den RenderModus. z.B. Spherical oder Ortho
        /// </summary>
        /// <param name="mode">Zu setzender RenderMode</param>
        public void SetRenderMode(RenderMode mode)
        {
            // The mode is stored only here; GetRenderMode returns it and not the window's current
            // strategy.
            _currentRenderMode = mode;
            _telvirenWindow.RenderStrategy = RenderStrategyProviderFactory.Provider().RenderStrategy(mode);
        }

        /// <summary>
        /// Gets the rendermode.
        /// </summary>
        /// <returns></returns>
        public RenderMode GetRenderMode()
        {
            return _currentRenderMode;
        }

        /// <summary>
        /// Sets the stream index.
        /// </summary>
        /// <param name="index">The index.</param>
        public void SetStreamIndex(int index)
        {
            // Camera selection depends on the active strategy: CameraSelectRenderStrategy selects
            // through selectCamera, SingleCamRenderStrategy through SelectedCam; for any other
            // strategy the index is ignored.
            if (_telvirenWindow.RenderStrategy is CameraSelectRenderStrategy)
            {
                ((CameraSelectRenderStrategy)_telvirenWindow.RenderStrategy).selectCamera(index);
                return;
            }
            if (_telvirenWindow.RenderStrategy is SingleCamRenderStrategy)
            {
                ((SingleCamRenderStrategy)_telvirenWindow.RenderStrategy).SelectedCam = index;
            }
        }

        /// <summary>
        /// Layers of the instance
        /// </summary>
        public ILayerCollection Layers
        {
            get { return _telvirenWindow.Layers; }
        }


        /// <summary>
        /// process the frame queue
        /// </summary>
        private void ProcessQueue()
        {
            while(_running)
            {
                // The 200 ms timeout lets the loop re-check _running even when no frame is
                // signalled, so the thread ends within about 200 ms after Dispose clears the flag.
                _workerSignal.WaitOne(TimeSpan.FromMilliseconds(200));
                // Reset comes before draining, so a frame enqueued while draining sets the signal
                // again and is picked up on the next pass instead of being lost.
                _workerSignal.Reset();
                // Drains the whole queue under the lock one frame at a time; the lock is released
                // before rendering so ShowFrame callers never wait on image loading.
                while (true)
                {
                    Frame frame = null;
                    lock (_framesToShowLock)
                    {
                        if(_framesToShow.Count > 0)
                            frame = _framesToShow.Dequeue();
                        else
                            break;
                    }
                    if(frame != null)
                        ShowFrameInternal(frame);
                }
            }
        }

        /// <summary>
        /// Does actual image showning on queue processing
        /// </summary>
        /// <param name="frame">[in] Frame to show</param>
        private void ShowFrameInternal(Frame frame)
        {
            ICameraServerConfiguration config = frame.Recording.CameraServerConfiguration;
            // Pose is set before images are uploaded so the new images appear at the new frame's
            // position.
            _telvirenWindow.SetLongitudeLatitudeAltitudeYawPitchRoll(frame.Longitude, frame.Latitude,
                frame.Altitude, frame.Pose);
            // A null stream list means all streams of the frame are loaded; otherwise only the
            // streams named by ShowSelection.
            if (_streamNames == null)
            {
                // Images are uploaded with dispose true, so they belong to the window after the
                // call and must not be used by the caller afterwards.
                IEnumerable<IFrameImage> images = _contentsProvider.GetFrameContents(frame).Images;
                UploadImages(images, true);
            }
            else
            {
                IEnumerable<IFrameImage> images = _contentsProvider.GetFrameContents(frame, _streamNames).Images;
                UploadImages(images, true);
            }
        }

        /// <summary>
        /// Shows the frame images.
        /// </summary>
        /// <param name="images">The images.</param>
        /// <returns></returns>
        public bool ShowFrameImages(IEnumerable<IFrameImage> images)
        {
            // Returns false without uploading once the control is disposed.
            if (!IsDisposed)
            {
                UploadImages(images, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the frame image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns></returns>
        public bool ShowFrameImage(IFrameImage image)
        {
            // Wraps the single image so it goes through the same disposed check and upload.
            return ShowFrameImages(new List<IFrameImage>{image});
        }

        /// <summary>
        /// Shows the frame.
        /// </summary>
        /// <param name="frame">The frame.</param>
        /// <returns></returns>
        public bool ShowFrame(Frame frame)
        {
            // Returns true once the frame is queued, not once it is shown; display happens later
            // on the worker thread.
            if (!IsDisposed && frame != null)
            {
                lock (_framesToShowLock)
                {
                    // Keeps the backlog short: once more than two frames are waiting they are
                    // dropped and only the newest is queued, so fast scrubbing shows the latest
                    // position rather than replaying stale frames.
                    if(_framesToShow.Count > 2) _framesToShow.Clear();
                    _framesToShow.Enqueue(frame);
                    // Set inside the lock so the worker cannot reset the signal between the
                    // enqueue and the wake-up.
                    _workerSignal.Set();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the selection.
        /// </summary>
        /// <param name="names">The names.</param>
        public void ShowSelection(List<string> names)
        {
            // Takes effect for frames processed afterwards; frames already being shown use the
            // list read at that time.
            _streamNames = names;
        }

        /// <summary>
        /// Forces Framecontrol into DrawingState to enable features of given Layer directly
        /// </summary>
        /// <param name="layer">[Optional] Currently not used. Can be set to null.</param>
        /// <param name="type">Type of feature which is supposed to be drawn </param>
        /// <returns></returns>
        public bool EnableDrawing(ILayer layer, GeometryType type)
        {
            try
            {
                // Detaches the previous builder before a new one is created, so completion and
                // state events come only from the current builder.
                UnloadGeometryBuilder();

                _geomBuilder = GeometryBuilderProvider.Provider(type);
                // If no builder exists for the type, the method still returns true with
                // _geomBuilder null.
                if (_geomBuilder != null)
                {
                    _geomBuilder.Layer = layer;
                    _geomBuilder.ActiveStateChanged += OnGeomBuilderActiveStateChanged;
                    _geomBuilder.GeometryCompleted += OnGeomBuilderGeometryCompleted;
                    _telvirenWindow.AddObserver((ICoordinateProviderObserver)_geomBuilder);
                }
            }
            catch(Exception)
            {
                return false;
            }
            
            return true;
        }

        private void OnGeomBuilderGeometryCompleted(object sender, GeometryCompletedEventArgs e)
        {
            if (DrawingCompleted != null)
            {
                // Reports the feature with the layer given to EnableDrawing, which may be null.
                DrawingCompleted(this, new DrawingCompletedEventArgs(e.Feature, _geomBuilder.Layer));
            }
        }

        private void UnloadGeometryBuilder()
        {
            if (_geomBuilder != null)
            {
                _geomBuilder.ActiveStateChanged -= OnGeomBuilderActiveStateChanged;
                _geomBuilder.GeometryCompleted -= OnGeomBuilderGeometryCompleted;
                _geomBuilder.Unload();
            }
        }

        private void OnGeomBuilderActiveStateChanged(object sender, IActiveStateChangedEventArgs args)
        {
            if (DrawingStateChanged != null)
            {
                DrawingStateChanged(sender, args);
            }
        }
        /// <summary>
        /// Forces control out of drawing mode.
        /// </summary>
        /// <returns>True if control has been switched out of drawing state successfully.</returns>
        public bool DisableDrawing()
        {
            if (_geomBuilder != null)
            {
                // Unloads the builder but keeps its event handlers and reference; a later
                // EnableDrawing detaches them.
                _geomBuilder.Unload();
            }
            return true;
        }

        /// <summary>
        /// Sets the viewing direction.
        /// </summary>
        /// <param name="yaw">The yaw.</param>
        /// <param name="pitch">The pitch.</param>
        public void SetViewDirection(double yaw, double pitch)
        {
            _telvirenWindow.SetViewDirection(yaw, pitch);
        }

        /// <summary>
        /// Sets the field of view.
        /// </summary>
        /// <param name="fov">The fov.</param>
        public void SetFieldOfView(double fov)
        {
            _telvirenWindow.SetFieldOfView(fov);
        }
        /// <summary>
        /// View Changes Observable as Source
        /// </summary>
        public IViewChangesObservable ViewChangesObservable
        {
            get
            {
                return _viewChangesObservable;
            }
            set
            {
                // Each assignment adds handlers to the new source; handlers on a previously
                // assigned source are not removed, and assigning null throws.
                _viewChangesObservable = value;
                _viewChangesObservable.ViewChangedEvent += DirectionChanged;
                _viewChangesObservable.FieldOfViewChangedEvent += FOVChanged;
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public void UnLoad()
        {
            // Always throws; the control is released through Dispose.
            throw new NotSupportedException();
        }

        /// <summary>
/// Directions the changed.
/// </summary>
/// <param name="sender">The sender.</param>
/// <param name="direction">The direction.</param>
private void DirectionChanged(object sender, IViewDirectionChangedEventArgs direction)
        {
            if (ViewDirectionChanged != null)
            {
                ViewDirectionChanged(sender, direction);
            }
        }

        /// <summary>
/// Fovs the changed.
/// </summary>
/// <param name="sender">The sender.</param>
/// <param name="fov">The fov.</param>
private void FOVChanged(object sender, IFieldOfViewChangedEventArgs fov)
        {
            if (FieldOfViewChanged != null)
            {
                FieldOfViewChanged(sender, fov);
            }
        }

        /// <summary>
        /// Get a screenshot of the current 3D-View
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap ScreenShot()
        {
            return _telvirenWindow.ScreenShot();
        }

        /// <summary>
        /// Gets the camera images.
        /// </summary>
        /// <returns></returns>
        public IDictionary<int, System.Drawing.Bitmap> GetCameraImages()
        {
            return _telvirenWindow.GetCameraImages();
        }

        /// <summary>
        /// SetscameraControls
        /// </summary>
        /// <param name="control">Einstellbare Kameraparameter</param>
        /// <returns>Gibt wieder true oder false</returns>
        public bool SetCameraControl(ICameraControl control)
        {
            // Always returns false; camera controls are not applied.
            return false;
        }


        /// <summary>
        /// Gets the render strategy.
        /// </summary>
        /// <returns></returns>
        public IRenderStrategy<int> RenderStrategy()
        {
            return _telvirenWindow.RenderStrategy;
        }
    }
}
