/*
 * Renders camera imagery off screen through one of several render strategies chosen by RenderMode.
 * Both constructors give a camera-selection strategy to the base class and register it, with five
 * others, in a dictionary keyed by mode; setting RenderMode looks up that dictionary and swaps the
 * base RenderStrategy. Orientation, view-direction and field-of-view calls go to the active
 * strategy only when it implements the matching interface; otherwise they are ignored or return a
 * default.
 */
using System.Collections.Generic ;
using System.Drawing ;
using System.Linq ;
using Telviren.SDK.Interfaces ;
using Telviren.SDK.Interfaces.Camera ;
using Telviren.SDK.Views.RenderStrategies ;
using Telviren.SDK.Views.Window ;
using OpenTK ;

namespace Telviren.SDK.Window
{
    public class CameraOffScreenWindow : WindowOffScreenRenderer, ISupportRenderModes, ICanProvideYawPitch, ICanCorrectForYawPitchRoll, IHaveFieldOfView, ICanSetFieldOfView, ICanSetViewDirection
    {
        private IDictionary<RenderMode, IRenderStrategy<int>> _renderStrategies ;
        private RenderMode _currentRenderMode ;

        public event FieldOfViewChangedDelegate FieldOfViewChangedEvent;
        
        public RenderMode RenderMode
        {
            get { return _currentRenderMode ; }
            set
            {
                _currentRenderMode = value ;
                // An unregistered mode throws KeyNotFoundException from the dictionary, after
                // _currentRenderMode has already been changed.
                RenderStrategy     = _renderStrategies [ _currentRenderMode ] ;
            }
        }



        public CameraOffScreenWindow()
            : base (new CameraSelectRenderStrategy ())
        {
            _renderStrategies = new Dictionary<RenderMode, IRenderStrategy<int>> ();
            // Selection maps to the same strategy the base constructor received, so the window
            // starts in Selection mode with a matching RenderStrategy.
            _renderStrategies.Add (RenderMode.Selection, RenderStrategy) ;
            _renderStrategies.Add (RenderMode.Grid, new GridRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.Panoramic, new EquirectangularRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.Spherical, new SphericalRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.Single, new SingleCamRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.LittlePlanet, new LittlePlanetRenderStrategy ()) ;

            _currentRenderMode = RenderMode.Selection ;
        }


        public CameraOffScreenWindow(Size size)
            : base (size, new CameraSelectRenderStrategy ())
        {
            // Same registration as the parameterless constructor, for a window created with an
            // initial size.
            _renderStrategies = new Dictionary<RenderMode, IRenderStrategy<int>> ();
            _renderStrategies.Add (RenderMode.Selection, RenderStrategy) ;
            _renderStrategies.Add (RenderMode.Grid, new GridRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.Panoramic, new EquirectangularRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.Spherical, new SphericalRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.Single, new SingleCamRenderStrategy ()) ;
            _renderStrategies.Add (RenderMode.LittlePlanet, new LittlePlanetRenderStrategy ()) ;

            _currentRenderMode = RenderMode.Selection ;
        }


        /// <summary>
        /// Returns a copy of the keys, so later indexer sets that add modes do not change a list
        /// already handed out.
        /// </summary>
        public IEnumerable<RenderMode> SupportedRenderModes { get { return _renderStrategies.Keys.ToList () ; } }

        public void SetRenderParameters(string name, object value) { }


        public bool SetCameraControl(ICameraControl control)
        {
            // Only the active strategy receives the control; InitCameraControl hands it to all of
            // them.
            return RenderStrategy.SetCameraControl (control) ;
        }


        public bool InitCameraControl(ICameraControl control)
        {
            var result = true ;
            foreach (var rs in _renderStrategies.Values)
            {
                // The non-short-circuit &= calls every strategy even after one returns false; the
                // result is true only if all accepted.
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

        /// <summary>
        /// Setting an entry replaces or adds the strategy for that mode but leaves the active
        /// RenderStrategy unchanged until RenderMode is assigned again.
        /// </summary>
        public IRenderStrategy<int> this [RenderMode renderingmode]
        {
            get { return _renderStrategies [ renderingmode ] ; }
            set { _renderStrategies [ renderingmode ] = value ; }
        }

        public void SetRotation(Quaterniond q)
        {
            if (RenderStrategy is ICanCorrectForYawPitchRoll)
            {
                ((ICanCorrectForYawPitchRoll)RenderStrategy).SetRotation (q) ;
            }
        }

        public IPair<double, double> GetYawPitchFromScreenXY(int x, int y)
        {
            if (RenderStrategy is ICanProvideYawPitch)
            {
                return ((ICanProvideYawPitch)RenderStrategy).GetYawPitchFromScreenXY (x, y) ;
            }
            // Null is returned when the active strategy cannot map screen points to yaw and pitch.
            return null ;
        }


        public double GetFieldOfView()
        {
            if (RenderStrategy is IHaveFieldOfView)
            {
                return ((IHaveFieldOfView)RenderStrategy).GetFieldOfView () ;
            }
            // 0.0 is returned when the active strategy has no field of view.
            return 0.0 ;
        }


        public void SetFieldOfView(double fov)
        {
            if (RenderStrategy is ICanSetFieldOfView)
            {
                ((ICanSetFieldOfView)RenderStrategy).SetFieldOfView (fov) ;
                // The event fires only after a supporting strategy took the new value; otherwise
                // the call is ignored without notice.
                if (FieldOfViewChangedEvent != null)
                    FieldOfViewChangedEvent () ;
            }
        }


        public void SetViewDirection(double yaw, double pitch)
        {
            if (RenderStrategy is ICanSetViewDirection)
            {
                ((ICanSetViewDirection)RenderStrategy).SetViewDirection (yaw, pitch) ;
            }
        }
    }
}
