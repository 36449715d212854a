/*
 * Displays camera images in an on-screen OpenGL window, choosing among six render strategies by
 * RenderMode, and overlays performance statistics. Init sets up a text display with a version line
 * and four statistic lines. Each Render times the base render, draws the overlay when
 * RenderStatistics is on and counts the frame, and each Upload counts and times image uploads.
 * When more than ten seconds have passed since the last refresh, Render turns the counters into
 * rates and mean times, writes them to the overlay and resets the counters. Mode switching and
 * camera-control calls forward to the active strategy.
 */
using System;
using System.Collections.Generic ;
using System.Diagnostics ;
using System.Drawing ;
using System.Linq ;
using Telviren.SDK.Interfaces ;
using Telviren.SDK.Interfaces.Camera ;
using Telviren.SDK.Utils.OpenGL ;
using Telviren.SDK.Views.RenderStrategies ;
using Telviren.SDK.Views.Window ;
using OpenTK ;

namespace Telviren.SDK.Window
{
    public class CameraWindow : WindowRenderStrategyImageUpload, ISupportRenderModes, ICanCorrectForYawPitchRoll
    {
        private IDictionary<RenderMode, IRenderStrategy<int>> _renderStrategies ;
        private RenderMode _currentRenderMode ;

        /// <summary>
        /// Becomes true only at the end of Init, after the base class and the text display are set
        /// up.
        /// </summary>
        public bool Initialized { get; private set; }


        /// <summary>
        /// Hides or shows the overlay only; counters and timers keep running either way.
        /// </summary>
        public bool RenderStatistics
        {
            get { return _renderStatistics ; }
            set { _renderStatistics = value ; }
        }


        public RenderMode RenderMode
        {
            get { return _currentRenderMode ; }
            set
            {
                _currentRenderMode = value ;
                RenderStrategy     = _renderStrategies [ _currentRenderMode ] ;
            }
        }

        #region Statistics

        private TextDisplay _textDisplay = new TextDisplay (new Size (512, 512)) ;

        private DateTime _textUpdate = DateTime.UtcNow ;
        private int      _renderCount ;
        private int      _imagesCount ;
        /// <summary>
        /// _fpsStopwatch measures the reporting interval, _rtStopWatch the total time spent in
        /// base.Render and _iutStopWatch the total time in base.Upload; all three are reset when
        /// the statistics are refreshed.
        /// </summary>
        private Stopwatch _fpsStopwatch = new Stopwatch () ;
        private Stopwatch _rtStopWatch = new Stopwatch () ;
        private Stopwatch _iutStopWatch = new Stopwatch () ;

        /// <summary>
        /// Labels used both when the lines are added and when their values are rewritten.
        /// </summary>
        private readonly string FramesPerSecond   = "Frames Per Second   \t: " ;
        private readonly string RenderTime        = "Render Time         \t: " ;
        private readonly string ImagesPerSecond   = "Images Per Second   \t: " ;
        private readonly string ImagesUploadTime  = "Images Upload Time  \t: " ;

        private string _fps = "0" ;
        private string _rt = "0" ;
        private string _ips = "0" ;
        private string _iut = "0" ;
        private bool _renderStatistics = true;

        #endregion


        public CameraWindow()
            : base (new CameraSelectRenderStrategy ())
        {
            // The base class starts with this camera-selection strategy, and Selection maps to
            // that same instance.
            _renderStrategies = new Dictionary<RenderMode, IRenderStrategy<int>> ();
            _renderStrategies.Add (RenderMode.Selection, RenderStrategy) ;
            _renderStrategies.Add (RenderMode.Grid, new GridRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.Panoramic, new EquirectangularRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.Spherical, new SphericalRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.Single, new SingleCamRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.LittlePlanet, new LittlePlanetRenderStrategy ()) ;
            
            _currentRenderMode = RenderMode.Selection ;
            Initialized = false ;
        }



        protected override void Init()
        {
            base.Init () ;

            _textDisplay.Init () ;
            _textDisplay.AddLine ("OpenGL Version      \t: " + OpenGLUtils.GetVersion (), new PointF (5, 5), new SolidBrush (Color.FromArgb (255, Color.Red))) ;
            _textDisplay.AddLine (FramesPerSecond, new PointF (5, 30), new SolidBrush (Color.FromArgb (255, Color.Red))) ;
            _textDisplay.AddLine (RenderTime, new PointF (5, 55), new SolidBrush (Color.FromArgb (255, Color.Red))) ;
            _textDisplay.AddLine (ImagesPerSecond, new PointF (5, 80), new SolidBrush (Color.FromArgb (255, Color.Red))) ;
            _textDisplay.AddLine (ImagesUploadTime, new PointF (5, 105), new SolidBrush (Color.FromArgb (255, Color.Red))) ;

            Initialized = true ;
        }


        protected override void Render()
        {
            // Only base.Render is timed, so drawing the overlay is not counted in the render time.
            _rtStopWatch.Start () ;
            base.Render () ;
            _rtStopWatch.Stop () ;

            if (_renderStatistics)
            {
                _textDisplay.Render () ;
            }
            _renderCount++ ;

            // Example: 300 frames in a 10,000 ms interval give 1000 × 300 / 10000 = 30.0 frames
            // per second, and 1,500 ms of render time gives 1500 / 300 = 5.0 ms per frame; values
            // are formatted with one decimal.
            if ((DateTime.UtcNow - _textUpdate).TotalMilliseconds > 10000)
            {
                _fpsStopwatch.Stop () ;
                _textUpdate = DateTime.UtcNow ;
                _fps = ((1000 * _renderCount) / (double)_fpsStopwatch.ElapsedMilliseconds).ToString ("F01") ;
                _rt = (_rtStopWatch.ElapsedMilliseconds / (double)_renderCount).ToString ("F01") ;
                _ips = ((1000 * _imagesCount) / (double)_fpsStopwatch.ElapsedMilliseconds).ToString ("F01") ;
                _iut = (_iutStopWatch.ElapsedMilliseconds / (double)_imagesCount).ToString ("F01") ;

                _textDisplay.Update (1, FramesPerSecond + _fps) ;
                _textDisplay.Update (2, RenderTime + _rt) ;
                _textDisplay.Update (3, ImagesPerSecond + _ips) ;
                _textDisplay.Update (4, ImagesUploadTime + _iut) ;
                // Counts and stopwatches are reset together so each refresh reports only the last
                // interval.
                _imagesCount = 0 ;
                _renderCount = 0 ;
                _rtStopWatch.Reset () ;
                _iutStopWatch.Reset () ;
                _fpsStopwatch.Reset () ;
                _fpsStopwatch.Start () ;
            }
        }


        protected override void Exit()
        {
            base.Exit () ;
            _textDisplay.Exit () ;
        }

        protected override void Update(Size size)
        {
            base.Update (size) ;
            // The overlay is resized together with the base window.
            _textDisplay.Update (size) ;
        }


        protected override void Upload()
        {
            // Images are counted from the base class's two bool-indexed collections before
            // base.Upload runs, and only the upload itself is timed.
            _imagesCount += base [ true ].Count + base [ false ].Count ;
            _iutStopWatch.Start () ;
            base.Upload () ;
            _iutStopWatch.Stop () ;
        }


        #region ISupportRenderModes implementation

        /// <summary>
        /// A copy of the modes registered now; setting RenderMode to any other mode throws
        /// KeyNotFoundException.
        /// </summary>
        public IEnumerable<RenderMode> SupportedRenderModes { get { return _renderStrategies.Keys.ToList () ; } }

        public void SetRenderParameters(string name, object value) { }


        public bool SetCameraControl(ICameraControl control)
        {
            return RenderStrategy.SetCameraControl (control) ;
        }


        public bool InitCameraControl(ICameraControl control)
        {
            var result = true ;
            foreach (var rs in _renderStrategies.Values)
            {
                // Every strategy receives the control even after one refuses it; the result is
                // true only if all accepted.
                result &= rs.SetCameraControl (control) ;
            }
            return result ;
        }

        public void CorrectYawPitchRoll(double yaw, double pitch, double roll)
        {
            if (RenderStrategy is ICanCorrectForYawPitchRoll)
            {
                ((ICanCorrectForYawPitchRoll)RenderStrategy).CorrectYawPitchRoll (yaw, pitch, roll) ;
            }
        }


        public void SetRotation(Quaterniond q)
        {
            if (RenderStrategy is ICanCorrectForYawPitchRoll)
            {
                ((ICanCorrectForYawPitchRoll)RenderStrategy).SetRotation (q) ;
            }
        }


        /// <summary>
        /// Replacing the active mode's entry leaves RenderStrategy on the old instance until
        /// RenderMode is set again.
        /// </summary>
        public IRenderStrategy<int> this [RenderMode renderingmode]
        {
            get { return _renderStrategies [ renderingmode ] ; }
            set { _renderStrategies [ renderingmode ] = value ; }
        }

        
        #endregion


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
