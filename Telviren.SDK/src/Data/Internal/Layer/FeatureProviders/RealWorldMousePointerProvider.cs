/*
 * Turns mouse positions over a camera view into ground coordinates and passes them to the
 * incremental coordinate base class. The screen provider first turns a pixel into a yaw and a
 * pitch. GetLatLon then turns the pitch and the camera lever-arm height into a ground distance,
 * and GetLocation walks that distance from the current latitude and longitude along the current
 * heading plus the yaw. Clicks add points or finish a geometry, and moves report a changing point.
 * Both mouse handlers share one lock taken with TryEnter, so an event that arrives while another
 * is being handled is dropped, not queued.
 */
using System;
using System.Windows.Forms;
using Telviren.SDK.Data.Internal.Converters;
using Telviren.SDK.Data.Internal.Layer;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Internal.Layer.FeatureProviders
{
    public class RealWorldMousePointerProvider : IncrementalCoordinateProviderBase, IMouseMove
    {
        private const double R = 6371000;
        private const int MAX_MILISC = 333;
        IHaveLatitudeLongitudeAltitudeYawPitchRoll _hasLLAYPR;
        IHaveCameraProperties _cameraProperties;
        ICanProvideYawPitch _screenYawPitch;
        IHasMouseEvents _mouseEvents;
        private DateTime _lastNew;
        private DateTime _lastMove;
        private bool _active = true;
        readonly Object _lock = new Object();

        /// <summary>
        /// Subscribes MouseDown and MouseMove to the given mouse source; Close removes these same
        /// two subscriptions.
        /// </summary>
        public RealWorldMousePointerProvider(IHaveLatitudeLongitudeAltitudeYawPitchRoll hasLLAYPR,
            IHaveCameraProperties hasCameraProps,
            ICanProvideYawPitch screenYawPitch,
            IHasMouseEvents mouse)
        {
            _hasLLAYPR = hasLLAYPR;
            _cameraProperties = hasCameraProps;
            _screenYawPitch = screenYawPitch;
            _mouseEvents = mouse;
            _mouseEvents.MouseDown += MouseDown;
            _mouseEvents.MouseMove += MouseMove;
        }

        /// <summary>
        /// Takes no mouse source and subscribes to nothing, so MouseDown and MouseMove run only
        /// when other code calls them directly.
        /// </summary>
        public RealWorldMousePointerProvider(IHaveLatitudeLongitudeAltitudeYawPitchRoll hasLLAYPR,
            IHaveCameraProperties hasCameraProps, ICanProvideYawPitch screenYawPitch)
        {
            _hasLLAYPR = hasLLAYPR;
            _cameraProperties = hasCameraProps;
            _screenYawPitch = screenYawPitch;
            _lastMove = DateTime.Now;
            _lastNew = DateTime.Now;
        }

        public void IDispose()
        {
           
        }

        private double CurrentHeading()
        {
            return _hasLLAYPR.Yaw;
        }

        private double CurrentAltitude()
        {
            return _hasLLAYPR.Altitude;
        }

        private double CurrentLat()
        {
            return _hasLLAYPR.Latitude;
        }

        private double CurrentLon()
        {
            return _hasLLAYPR.Longitude;
        }

        private double CameraHeight()
        {
            return _cameraProperties.LeverArmZ;
        }

        /// <summary>
        /// Dispatches on the button. Right finishes the current geometry when geometry-ready
        /// observers exist, middle is forwarded to MouseScrollDown, and any other button adds a new
        /// point. Nothing happens, not even for right or middle, unless coordinate-added observers
        /// exist. Exceptions, such as the ArithmeticException from GetLocation, are not caught here
        /// as they are in MouseMove, but the finally block still releases the lock.
        /// </summary>
        public void MouseDown(Object sender, MouseEventArgs e)
        {
            if (HasCoordinateAddedObservers())
            {
                if (System.Threading.Monitor.TryEnter(_lock))
                {
                    try
                    {
                        switch ((e).Button)
                        {
                            case MouseButtons.Right:
                                if (HasGeometryReadyObservers() && _active)
                                {
                                    GeometryReady();
                                }
                                break;
                            case MouseButtons.Middle:
                                MouseScrollDown(sender, e);
                                break;
                            default:
                                if (_active)
                                {
                                    var c = GetWorldCoordinates(e);
                                    if (c != null)
                                    {
                                        NewCoordinate(c);
                                    }
                                }
                                break;
                        }
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(_lock);
                    }
                }
            }
        }

        /// <summary>
        /// Errors are written to the console and swallowed, so one failed projection does not stop
        /// later move events from being handled.
        /// </summary>
        public void MouseMove(Object sender, MouseEventArgs e)
        {
            if (HasCoordinateChangedObservers())
            {
                if (System.Threading.Monitor.TryEnter(_lock))
                {
                    try
                    {
                        if (_active)
                        {
                            var c = GetWorldCoordinates(e);
                            if (c != null)
                            {
                                CoordinateChanged(c);
                            }                          
                        }
                    }
                    catch (Exception exp)
                    {
                        Console.WriteLine("MouseMove" + exp);
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(_lock);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the pixel has no yaw and pitch, or when the ray does not reach the
        /// ground ahead. The result puts longitude in X and latitude in Y, with the current
        /// altitude as Z.
        /// </summary>
        private ICoordinate GetWorldCoordinates(MouseEventArgs e)
        {
            var pair = _screenYawPitch.GetYawPitchFromScreenXY(e.X, e.Y);
            if (pair == null)
            {
                return null;
            }
            else
            {
                var gisp = GetLatLon(pair.First, pair.Second);
                if (gisp == null)
                    return null;
                else
                {
                    return new NetTopologySuiteCoordinateWrapper(new GeoAPI.Geometries.Coordinate(gisp.Lon, gisp.Lat,
                        CurrentAltitude()));
                }
            }
        }

        /// <summary>
        /// Pitch is in degrees, negative below the horizon, and tan(90° + pitch) equals
        /// -cot(pitch). With a camera height of 2, pitch -45 gives distance 2 and pitch -30 gives
        /// about 3.46. Any pitch above 0 and up to 90 gives a negative distance and so null, and
        /// pitch -90 gives 0, which is also null.
        /// </summary>
        protected GisPoint GetLatLon(double yaw, double pitch)
        {
            var gisp = new GisPoint();
            gisp.Lat = CurrentLat();
            gisp.Lon = CurrentLon();
            var rp = System.Math.PI*pitch/180;
            var distance = System.Math.Tan(System.Math.PI/2 + rp)*CameraHeight();
            if (distance > 0)
            {
                // The yaw is added to the current yaw of the position source to give the bearing.
                // For example, yaw 30 and heading 350 give 380, which acts as 20 because only its
                // sine and cosine are used.
                var heading = yaw + CurrentHeading();
                var gp = GetLocation(gisp, heading , distance);
                gp.Alt = CurrentAltitude();
                return gp;
            }
            return null;
        }

        /// <summary>
        /// Spherical destination-point formula: the distance is divided by R to get an angle in
        /// radians, so the distance must be in the same unit as R. Only Lat and Lon are set here;
        /// GetLatLon fills in Alt afterwards.
        /// </summary>
        public static GisPoint GetLocation(GisPoint p, double bearing, double distance)
        {
            var lat = ToRadians(p.Lat);
            var lon = ToRadians(p.Lon);
            var brng = ToRadians(bearing);
            var d = distance;


            // The destination latitude in radians.
            var destinationLat =
                System.Math.Asin(System.Math.Sin(lat)*System.Math.Cos(d/R) +
                          System.Math.Cos(lat)*System.Math.Sin(d/R)*System.Math.Cos(brng));

            // The destination longitude in radians.
            var destinationLon = lon + System.Math.Atan2(System.Math.Sin(brng)*System.Math.Sin(d/R)*System.Math.Cos(lat),
                System.Math.Cos(d/R) - System.Math.Sin(lat)*System.Math.Sin(destinationLat));

            // Wraps the longitude by shifting it, taking the remainder and shifting it back; for
            // example, 3.5 rad becomes (3.5 + π) % 2π − π ≈ -2.783.
            destinationLon = (destinationLon + System.Math.PI)%(2*System.Math.PI) - System.Math.PI;

            // A NaN, for instance from a NaN input, is raised as an exception instead of being
            // returned as a point.
            if (double.IsNaN(destinationLat) || double.IsNaN(destinationLon))
            {
                throw new ArithmeticException();
            }
            var s = new GisPoint();
            s.Lat = ToDegrees(destinationLat);
            s.Lon = ToDegrees(destinationLon);
            return s;
        }

        private static double ToRadians(double degrees)
        {
            return degrees*(System.Math.PI/180);
        }

        private static double ToDegrees(double radians)
        {
            return radians*(180/System.Math.PI);
        }

        /// <summary>
        /// Uses a blocking lock instead of TryEnter, so it waits for any running handler to finish
        /// before it unsubscribes.
        /// </summary>
        protected virtual void Close()
        {
            lock (_lock)
            {
                _mouseEvents.MouseDown -= MouseDown;
                _mouseEvents.MouseMove -= MouseMove;    
            }
        }

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Up, wheel and leave events are accepted but produce no coordinates.
        /// </summary>
        public void MouseLeave(Object sender, EventArgs e)
        {
        }

        public void MouseWheel(Object sender, MouseEventArgs e)
        {
        }

        public void MouseUp(Object sender, MouseEventArgs e)
        {
        }
    }
}
