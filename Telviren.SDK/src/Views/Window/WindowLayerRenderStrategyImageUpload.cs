/*
 * Keeps a collection of layers in step with a multi-layer renderer, and exposes that renderer's
 * position and orientation for a window that also uploads frame images. Adding a layer wraps it in
 * a new render buffer marked invalid, and removing it drops the matching buffer. Any change
 * reported by a layer renderer flags the window for another upload pass. Init prepares the
 * renderer and switches it to proxy mode, and each Upload pass runs the base image upload before
 * invalidating the renderer. Position setters feed the renderer and, when the active render
 * strategy supports orientation correction, the strategy too.
 */
namespace Telviren.SDK.Views.Window
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    using Telviren.SDK.Data.Internal.Layer.FeatureProviders;
    using Telviren.SDK.Data.Types;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Utils.OpenGL;
    using Telviren.SDK.Views.RenderStrategies;
    using Telviren.SDK.Views.RenderStrategies.Events;

	using OpenTK.Graphics.OpenGL;

	public class WindowLayerRenderStrategyImageUpload : WindowRenderStrategyImageUpload, IWindowLayerRendererImageUpload, IHaveLatitudeLongitudeAltitudeYawPitchRoll, ICoordinateProviderObservable, IViewChangesObservableProvider, ICanProvideYawPitch
    {
		/// <summary>
		/// Holds one render buffer per layer and is the source of every position and orientation
		/// property below.
		/// </summary>
		private IMultipleLayerRenderer _multipleLayerRenderer;
		private ILayerCollection _layers;
        private RealWorldMousePointerProvider _realWorldMousePointerProvider;
        private ViewChangesObservable _viewChangesObservable = new ViewChangesObservable();
        private IPair<double, double> _yawPitch = new Pair<double, double>(0, 0);
        private ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();
        
        private bool _disposed;

        public WindowLayerRenderStrategyImageUpload(IRenderStrategy<int> renderStrategy)
			: this(renderStrategy, new RenderConfiguration(null))
        {
        }

        public WindowLayerRenderStrategyImageUpload(IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration)
			: this(renderStrategy, renderConfiguration, new UploaderImageDummy())
        {
        }

        public WindowLayerRenderStrategyImageUpload(IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration, IUploaderImage uploaderImage)
			: base(renderStrategy, renderConfiguration, uploaderImage)
        {
            _layers = new Data.Entities.LayerCollection();
            // The handlers are attached before the pointer layer is added further down, so that
            // addition reaches OnLayerAdded like any other.
            _layers.LayerAdded += OnLayerAdded;
			_layers.LayerRemoved += OnLayerRemoved;
			_multipleLayerRenderer = new MultipleLayerRenderer();
			_multipleLayerRenderer.LayerRendererChangedEvent += LayerRendererChangedHandler;

			// Proxy stays false while the pointer provider is built, and Init later switches it to
			// true.
			_multipleLayerRenderer.Proxy = false;
            _realWorldMousePointerProvider = new RealWorldMousePointerProvider(_multipleLayerRenderer, _multipleLayerRenderer, this);

            InitializeForRenderStrategy(this.RenderStrategy);

            // Adds the pointer layer only if no layer already has that name, and keeps it out of
            // selection.
            if (!_layers.Any(x => x.Name == Constants.MouseLayerName))
            {
                ILayer pointerLayer = new Data.Entities.Layer(Constants.MouseLayerName);
                pointerLayer.Selectable = false;
                _layers.Add(pointerLayer);
            }
        }

        private void InitializeForRenderStrategy(IRenderStrategy<int> renderStrategy)
        {
            _viewChangesObservable.Observe(this.RenderStrategy);
        }

        protected override void OnRenderStrategyChanged(RenderStrategyChangedEventArgs args)
        {
            InitializeForRenderStrategy(args.NewRenderStrategy);
            base.OnRenderStrategyChanged(args);
        }

        private void OnLayerRemoved(object sender, ILayerRemovedEventArgs args)
        {
            // Only the first buffer that wraps the removed layer is dropped; if none matches,
            // nothing happens.
            var first = _multipleLayerRenderer.FirstOrDefault(x => x.Layer == args.Layer);

            if (first != null)
            {
                _multipleLayerRenderer.Remove(first);
            }
        }

        private void OnLayerAdded(object sender, ILayerAddedEventArgs args)
        {
            if (args.Layer != null)
            {
                var layerRenderBuffer = new LayerRenderBuffer(args.Layer);
                // A new buffer starts invalid, so it is treated as needing a refresh from the
                // start.
                layerRenderBuffer.Invalid = true;
                _multipleLayerRenderer.Add(layerRenderBuffer);
            }
        }

        void LayerRendererChangedHandler(ILayerRenderer layerRenderer)
        {
            layerRenderer.Invalid = true;
            // The state is added between Lock and Release, the same pair UploadImages uses, so it
            // cannot interleave with a concurrent change to the image queue.
            Lock();
            AddState(WindowGLStates.UPLOAD);
            Release();
        }

        protected override void Upload()
		{
			base.Upload();
			// The base pass uploads and clears the queued images first, and only then is the layer
			// renderer invalidated.
			_multipleLayerRenderer.Invalidate();
        }

        protected override void Init()
		{
			base.Init();

			_multipleLayerRenderer.Init();
			_multipleLayerRenderer.Invalid = true;
			_multipleLayerRenderer.Proxy = true;

			// The lever arm is set only when the configuration, its camera server part and the
			// camera height are all present. Example: a camera height of 2.5 gives lever arms (0,
			// 0, 2.5).
			if (RenderConfiguration != null)
			{
				if (RenderConfiguration.CameraServerConfiguration != null)
				{
					if (RenderConfiguration.CameraServerConfiguration.CameraHeight != null)
					{
                        this._multipleLayerRenderer.SetLeverArms(0, 0, (double)this.RenderConfiguration.CameraServerConfiguration.CameraHeight.Value);
					}
				}
			}

			_multipleLayerRenderer.Invalidate();
        }

        protected override void Render()
        {
            base.Render();
        }
        
        public void SetLongitudeLatitudeAltitudeYawPitchRoll(double longitude, double latitude, double altitude, double yaw, double pitch, double roll)
        {
			_multipleLayerRenderer.SetLongitudeLatitudeAltitudeYawPitchRoll(longitude, latitude, altitude, yaw, pitch, roll);

			// The renderer always receives all six values, but the strategy gets yaw, pitch and
			// roll only if it implements ICanCorrectForYawPitchRoll.
			if (RenderStrategy is ICanCorrectForYawPitchRoll)
			{
				((ICanCorrectForYawPitchRoll)this.RenderStrategy).CorrectYawPitchRoll(yaw, pitch, roll);
			}
		}

		public void SetLongitudeLatitudeAltitudeYawPitchRoll(double longitude, double latitude, double altitude, IPose pose)
		{
			// Applies only the pose quaternion, and only when the strategy supports correction and
			// a pose is given.
			if (RenderStrategy is ICanCorrectForYawPitchRoll && pose != null)
			{
				((ICanCorrectForYawPitchRoll)this.RenderStrategy).SetRotation(pose.Quaternion);
			}
		}

        /// <summary>
        /// These read back whatever the renderer currently holds, which is what the six-value
        /// setter above last passed to it.
        /// </summary>
        public double Latitude 
        {
            get { return _multipleLayerRenderer.Latitude; } 
        }

        public double Longitude  { get { return _multipleLayerRenderer.Longitude; } }

        public double Altitude  { get { return _multipleLayerRenderer.Altitude; } }

        public double Yaw { get { return _multipleLayerRenderer.Yaw; } }

        public double Pitch { get { return _multipleLayerRenderer.Pitch; } }

        public double Roll { get { return _multipleLayerRenderer.Roll; } }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
            base.MouseDown(sender, e);
        }

        public override void MouseLeave(object sender, EventArgs e)
        {
            base.MouseLeave(sender, e);
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            base.MouseMove(sender, e);
        }

        public override void MouseUp(object sender, MouseEventArgs e)
        {
            base.MouseUp(sender, e);
        }

        public override void MouseWheel(object sender, MouseEventArgs e)
        {
            base.MouseWheel(sender, e);
        }

        public IPair<double,double> GetYawPitchFromScreenXY(int x, int y)
        {
            // Falls back to (0, 0) when the active strategy is not a SphericalRenderStrategy.
            // Example: any other strategy with x = 100 and y = 50 yields (0, 0).
            IPair<double,double> result = new Pair<double, double>(0,0);

            if (RenderStrategy is SphericalRenderStrategy)
            {

                var spherical = RenderStrategy as SphericalRenderStrategy;
                result = spherical.GetYawPitchFromScreenXY(x, y);
            }

            return result;
        }

        public ILayerCollection Layers
        {
            get { return _layers;  }
        }
        

        /// <summary>
        /// No observer list is kept: every observer is handed the same shared provider. The next
        /// method does the same with the view-changes observable.
        /// </summary>
        public void AddObserver(ICoordinateProviderObserver observer)
        {
            observer.CoordinateProvider = _realWorldMousePointerProvider;
        }

        public void AddObserver(IViewChangesObserver observer)
        {
            observer.ViewChangesObservable = _viewChangesObservable;
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated calls return early. The layer renderer is disposed only on the managed
            // path, and the base class is called once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _multipleLayerRenderer.Dispose();
            }

            _disposed = true;
            base.Dispose(disposing);
        }
    }
}
