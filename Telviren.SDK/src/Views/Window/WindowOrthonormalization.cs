/*
 * Lets the user mark a four-cornered ground patch with right clicks on a spherical camera view,
 * and draws layered map features over that view. Layers added to or removed from the layer
 * collection get or lose a render buffer in the shared multi-layer renderer. That renderer also
 * holds the camera pose that every geographic calculation here reads. Mouse moves draw a preview
 * point, then two lines. Right clicks step a four-state counter that fixes the corners and builds
 * the patch. Later uploads rebuild the patch from heading-relative distance and bearing, so it
 * keeps its place relative to the camera as the pose changes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Attributes;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.Internal.Layer;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Math.Gis;
using Telviren.SDK.Utils.OpenGL;
using Telviren.SDK.Views.RenderStrategies;
using OpenTK;
using IGeometry = Telviren.SDK.Interfaces.Geometries.IGeometry;

#endregion

namespace Telviren.SDK.Views.Window
{
    /// <summary>
    /// Rendering and overlay drawing run only when the render strategy is a
    /// SphericalRenderStrategy; with any other strategy, screen picking fails and no corners can be
    /// placed.
    /// </summary>
    public class WindowOrthonormalization : WindowRenderStrategyImageUpload
    {
        #region Private Fields

        /// <summary>
        /// Owns one render buffer per layer in the collection and holds the current camera pose and
        /// lever arm used for picking and projection.
        /// </summary>
        private MultipleLayerRenderer _multipleLayerRenderer;

        private IPair<double, double> _yawPitch = new Pair<double, double>(0.0, 0.0);

        private ILayerCollection _layers;

        private readonly ReaderWriterLockSlim _rwLock;

        /// <summary>
        /// Picked corners as longitude in X, latitude in Y and altitude in Z; index 3 is never
        /// picked but derived from the other three.
        /// </summary>
        private Vector3d[] _clickCoordinates = new Vector3d[4];

        /// <summary>
        /// Per-corner distance in X and bearing relative to the heading at click time in Y, filled
        /// on the third click and replayed by Upload.
        /// </summary>
        private Vector2d[] _distanceBearingCoordinates = new Vector2d[4];

        /// <summary>
        /// Click state from 0 to 3: 0 waits for the first corner, 1 and 2 track the second and
        /// third corners under the mouse, 3 shows the finished patch until the next right click
        /// clears it.
        /// </summary>
        private int _currentClick;

        /// <summary>
        /// Holds the preview point, both guide lines and the finished patch; it is made
        /// non-selectable and added to the collection in the constructor.
        /// </summary>
        private ILayer _mouseLayer = new Layer(Constants.MouseLayerName);

        private IGeometryFactory _factory = new GeometryFactoryInternal();

        /// <summary>
        /// Preview marker that follows the mouse while no corner is fixed; it is removed when the
        /// first corner is clicked.
        /// </summary>
        private IFeature _point;

        /// <summary>
        /// Line from corner 0 to corner 1 while corner 1 follows the mouse; _secondLine runs from
        /// corner 1 to corner 2 in the next state.
        /// </summary>
        private IFeature _firstLine;

        private IFeature _secondLine;

        /// <summary>
        /// Finished patch polygon; while it is non-null, Upload reprojects it from the stored
        /// distances and bearings.
        /// </summary>
        private IFeature _selectedPatch;

        #endregion

        #region Constructors

        /// <summary>
        /// Uses a RenderConfiguration built with null and a dummy image uploader.
        /// </summary>
        public WindowOrthonormalization(IRenderStrategy<int> renderStrategy) :
            this(renderStrategy, new RenderConfiguration(null), new UploaderImageDummy())
        { }

        public WindowOrthonormalization(IRenderStrategy<int> renderStrategy, 
            RenderConfiguration renderConfiguration) :
            this(renderStrategy, renderConfiguration, new UploaderImageDummy())
        { }

        /// <summary>
        /// The event handlers are attached before the mouse layer is added, so adding it raises
        /// OnLayerAdded and gives it a render buffer.
        /// </summary>
        public WindowOrthonormalization(IRenderStrategy<int> renderStrategy,
            RenderConfiguration renderConfiguration, IUploaderImage uploaderImage)
            : base(renderStrategy, renderConfiguration, uploaderImage)
        {
            _layers = new LayerCollection();

            _layers.LayerAdded += OnLayerAdded;
            _layers.LayerRemoved += OnLayerRemoved;

            _multipleLayerRenderer = new MultipleLayerRenderer();
            _multipleLayerRenderer.LayerRendererChangedEvent += LayerRendererChangedHandler; 
            // Proxy starts false here and is switched to true only in Init.
            _multipleLayerRenderer.Proxy = false;

            _rwLock = new ReaderWriterLockSlim();

            _mouseLayer.Selectable = false;

            // Must follow the subscriptions above, otherwise the mouse layer would have no render
            // buffer and its features would never be drawn.
            _layers.Add(_mouseLayer);
        }

        #endregion

        #region Layer methods

        /// <summary>
        /// Removes only the first buffer whose Layer matches; if none matches, nothing happens.
        /// </summary>
        private void OnLayerRemoved(object sender, ILayerRemovedEventArgs args)
        {
            ILayerRenderBuffer layerRenderer = 
                _multipleLayerRenderer.FirstOrDefault(x => x.Layer == args.Layer);

            if (layerRenderer != null)
            {
                _multipleLayerRenderer.Remove(layerRenderer);
            }
        }

        /// <summary>
        /// Null layers are ignored; each new buffer starts invalid so its first render rebuilds it.
        /// </summary>
        private void OnLayerAdded(object sender, ILayerAddedEventArgs args)
        {
            if (args.Layer != null)
            {
                ILayerRenderBuffer renderer = new LayerRenderBuffer(args.Layer);
                renderer.Invalid = true;
                _multipleLayerRenderer.Add(renderer);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Marks the changed renderer for rebuild and queues an upload; the state change is made
        /// between Lock and Release so it does not race other state updates.
        /// </summary>
        private void LayerRendererChangedHandler(ILayerRenderer layerRenderer)
        {
            layerRenderer.Invalid = true;

            Lock();
            AddState(WindowGLStates.UPLOAD);
            Release();
        }

        /// <summary>
        /// Runs the base upload first, then moves the patch so each corner keeps the distance and
        /// heading-relative bearing it had when placed. If the heading turns by 10 degrees, every
        /// corner's absolute bearing turns by 10 degrees as well.
        /// </summary>
        protected override void Upload()
        {
            base.Upload();

            if (_selectedPatch != null)
            {
                Vector2d myLocation = new Vector2d(CurrentLon(), CurrentLat());

                Vector2d[] loc = new Vector2d[4];
                // Bearing is the stored relative bearing plus the current heading, which reverses
                // the subtraction done on the third click.
                loc[0] = Calculations.GetLocation(myLocation,
                    _distanceBearingCoordinates[0].Y + CurrentHeading(),
                    _distanceBearingCoordinates[0].X);

                loc[1] = Calculations.GetLocation(myLocation,
                    _distanceBearingCoordinates[1].Y + CurrentHeading(),
                    _distanceBearingCoordinates[1].X);

                loc[2] = Calculations.GetLocation(myLocation,
                    _distanceBearingCoordinates[2].Y + CurrentHeading(),
                    _distanceBearingCoordinates[2].X);

                loc[3] = Calculations.GetLocation(myLocation,
                    _distanceBearingCoordinates[3].Y + CurrentHeading(),
                    _distanceBearingCoordinates[3].X);

                // The ring repeats the first corner as its fifth coordinate to close the polygon.
                _selectedPatch.Geometry = (IGeometry) _factory.CreatePolygon(new Coordinate[]
                {
                    new Coordinate(loc[0].X, loc[0].Y),
                    new Coordinate(loc[1].X, loc[1].Y),
                    new Coordinate(loc[2].X, loc[2].Y),
                    new Coordinate(loc[3].X, loc[3].Y),
                    new Coordinate(loc[0].X, loc[0].Y)
                });
                _selectedPatch.Attributes.Add(new ColorAttribute(Color.FromArgb(123, Color.White)));
                _selectedPatch.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.White)));
            }

            // Invalidates the renderer after any change so the next render picks up the new
            // geometry.
            _multipleLayerRenderer.Invalidate();
        }

        /// <summary>
        /// Sets the lever arm only when both the camera server configuration and its camera height
        /// are present; otherwise the lever arm Z keeps whatever value the renderer already has,
        /// and CameraHeight returns that value.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _multipleLayerRenderer.Init();
            _multipleLayerRenderer.Invalid = true;
            _multipleLayerRenderer.Proxy = true;

            if (RenderConfiguration != null && RenderConfiguration.CameraServerConfiguration != null)
            {
                if (RenderConfiguration.CameraServerConfiguration.CameraHeight != null)
                {
                    // Only the vertical lever arm is set, so ENU heights in CalculateScreenPoints
                    // are measured from the camera, not from the ground.
                    _multipleLayerRenderer.SetLeverArms(0, 0, (double) RenderConfiguration.CameraServerConfiguration.CameraHeight.Value);
                }
            }

            _multipleLayerRenderer.Invalidate();
        }

        /// <summary>
        /// Draws the layers only for a spherical strategy, after the base frame, so overlays land
        /// on top of the image.
        /// </summary>
        protected override void Render()
        {
            base.Render();

            if (RenderStrategy is SphericalRenderStrategy)
            {
                SphericalRenderStrategy sphericalRenderStrategy = RenderStrategy as SphericalRenderStrategy;

                _multipleLayerRenderer.ViewPort = sphericalRenderStrategy.ViewPort;
                _multipleLayerRenderer.Projection = sphericalRenderStrategy.Projection;
                // The model-view matrix is a rotation by the Z component of the strategy's
                // roll-pitch-yaw correction, multiplied by the camera matrix, so the layers follow
                // the same yaw correction as the image.
                _multipleLayerRenderer.ModelView = OpenGLUtils.CreateRotationMatrixDegrees(0,0,
                    sphericalRenderStrategy.CorrectionRollPitchYaw.Z) * sphericalRenderStrategy.CameraMatrix;

                _multipleLayerRenderer.Render();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Stores the pose in the renderer, which all Current* helpers and public pose properties
        /// read, and passes the angles on as a correction when the strategy supports it.
        /// </summary>
        public void SetLongitudeLatitudeAltitudeYawPitchRoll(double longitude, double latitude,
            double altitude, double yaw, double pitch, double roll)
        {
            _multipleLayerRenderer.SetLongitudeLatitudeAltitudeYawPitchRoll(longitude, latitude,
                altitude, yaw, pitch, roll);

            if (RenderStrategy is ICanCorrectForYawPitchRoll)
            {
                ((ICanCorrectForYawPitchRoll)RenderStrategy).CorrectYawPitchRoll(yaw, pitch, roll);
            }
        }

        /// <summary>
        /// These pose properties are read straight from the renderer, so they reflect the last
        /// SetLongitudeLatitudeAltitudeYawPitchRoll call.
        /// </summary>
        public double Latitude
        {
            get { return _multipleLayerRenderer.Latitude; }
        }

        public double Longitude
        {
            get { return _multipleLayerRenderer.Longitude; }
        }

        public double Altitude
        {
            get { return _multipleLayerRenderer.Altitude; }
        }

        public double Yaw
        {
            get { return _multipleLayerRenderer.Yaw; }
        }

        public double Pitch
        {
            get { return _multipleLayerRenderer.Pitch; }
        }

        public double Roll
        {
            get { return _multipleLayerRenderer.Roll; }
        }

        #endregion

        #region Inputs

        /// <summary>
        /// Base handling runs first, then the corner-picking state machine.
        /// </summary>
        public override void MouseDown(object sender, MouseEventArgs e)
        {
            base.MouseDown(sender, e);

            InternalMouseDown(sender, e);
        }

        public override void MouseLeave(object sender, EventArgs e)
        {
            base.MouseLeave(sender, e);
        }

        /// <summary>
        /// Base handling runs first, then the preview drawing for the current click state.
        /// </summary>
        public override void MouseMove(object sender, MouseEventArgs e)
        {
            base.MouseMove(sender, e);

            InternalMouseMove(sender, e);
        }

        public override void MouseUp(object sender, MouseEventArgs e)
        {
            base.MouseUp(sender, e);
        }

        public override void MouseWheel(object sender, MouseEventArgs e)
        {
            base.MouseWheel(sender, e);
        }

        /// <summary>
        /// Returns true and overwrites yawPitch only when the strategy is spherical and it yields a
        /// non-null yaw and pitch; otherwise yawPitch keeps the caller's value.
        /// </summary>
        public bool GetYawPitchFromScreenXY(int x, int y, ref Vector2d yawPitch)
        {
            bool result = false;

            if (RenderStrategy is SphericalRenderStrategy)
            {
                SphericalRenderStrategy sphericalRenderStrategy = RenderStrategy as SphericalRenderStrategy;

                IPair<double, double> sphericalYawPitch = sphericalRenderStrategy.GetYawPitchFromScreenXY(x, y);

                if (sphericalYawPitch != null)
                {
                    yawPitch = new Vector2d(sphericalYawPitch.First, sphericalYawPitch.Second);
                    result = true;
                }
            }

            return result;
        }

        #endregion

        #region Public Properties

        public ILayerCollection Layers
        {
            get { return _layers; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Heading is the renderer's yaw; it is the reference that corner bearings are stored
        /// against.
        /// </summary>
        private double CurrentHeading()
        {
            return _multipleLayerRenderer.Yaw;
        }

        private double CurrentAltitude()
        {
            return _multipleLayerRenderer.Altitude;
        }

        private double CurrentLat()
        {
            return _multipleLayerRenderer.Latitude;
        }

        private double CurrentLon()
        {
            return _multipleLayerRenderer.Longitude;
        }

        /// <summary>
        /// Returns the renderer's lever arm Z, set from the configured camera height in Init.
        /// </summary>
        private double CameraHeight()
        {
            return _multipleLayerRenderer.LeverArmZ;
        }

        #endregion

        #region Orthonormalization

        /// <summary>
        /// Acts only on the right button. Each right click moves the click state forward: fix
        /// corner 0, fix corner 1, fix corner 2 and build the patch, then clear.
        /// </summary>
        public void InternalMouseDown(object sender, MouseEventArgs e)
        {
            Vector2d yawPitch;
            switch (e.Button)
            {
                case MouseButtons.Right:
                    switch (_currentClick)
                    {
                        // Advances only if both the screen-to-angle and angle-to-ground steps
                        // succeed; a click off the sphere or with no ground hit leaves the state
                        // at 0.
                        case 0:
                            yawPitch = new Vector2d(0, 0);
                            if (GetYawPitchFromScreenXY(e.X, e.Y, ref yawPitch))
                            {
                                Vector3d lonlatalt = Vector3d.Zero;
                                // Removing the preview point here, with _point reset to null, lets
                                // state 0 create a fresh marker after the next reset.
                                if (GetLonLatAlt(yawPitch, out lonlatalt))
                                {
                                    _mouseLayer.Features.Remove(_point);
                                    _point = null;
                                    _clickCoordinates[0] = lonlatalt;
                                    _currentClick++;
                                }
                            }
                            break;
                        // Does no picking of its own: corner 1 is whatever the last successful
                        // mouse move stored, or its previous value if no move succeeded in this
                        // state.
                        case 1:
                            _currentClick++;
                            break;
                        // Corner 2 also comes from the last mouse move; this click derives corner
                        // 3 and builds the patch.
                        case 2:
                            _currentClick++;
                            
                            // Each axis reduces to p0 + p2 - p1, the fourth corner of the
                            // parallelogram whose other corners are p0, p1 and p2. For example, p0
                            // = (0,1), p1 = (0,0) and p2 = (1,0) give p3 = (1,1).
                            var p4_posX = _clickCoordinates[0].X - _clickCoordinates[1].X 
                                + (_clickCoordinates[2].X - _clickCoordinates[1].X)
                                + _clickCoordinates[1].X;

                            var p4_posY = _clickCoordinates[0].Y - _clickCoordinates[1].Y
                                + (_clickCoordinates[2].Y - _clickCoordinates[1].Y)
                                + _clickCoordinates[1].Y;

                            var p4_height = _clickCoordinates[0].Z - _clickCoordinates[1].Z
                                + (_clickCoordinates[2].Z - _clickCoordinates[1].Z)
                                + _clickCoordinates[1].Z;

                            _clickCoordinates[3] = new Vector3d(p4_posX, p4_posY, p4_height);

                            Vector2d myLocation = new Vector2d(CurrentLon(), CurrentLat());
                            // Distance and azimuth are taken from the current position, and the
                            // heading is subtracted, so Upload can rebuild the corners under a new
                            // pose.
                            _distanceBearingCoordinates[0].X = Calculations.GetDistance(myLocation, _clickCoordinates[0].Xy);
                            _distanceBearingCoordinates[0].Y = Calculations.GetAzimuth(myLocation, _clickCoordinates[0].Xy) - CurrentHeading();

                            _distanceBearingCoordinates[1].X = Calculations.GetDistance(myLocation, _clickCoordinates[1].Xy);
                            _distanceBearingCoordinates[1].Y = Calculations.GetAzimuth(myLocation, _clickCoordinates[1].Xy) - CurrentHeading();

                            _distanceBearingCoordinates[2].X = Calculations.GetDistance(myLocation, _clickCoordinates[2].Xy);
                            _distanceBearingCoordinates[2].Y = Calculations.GetAzimuth(myLocation, _clickCoordinates[2].Xy) - CurrentHeading();

                            _distanceBearingCoordinates[3].X = Calculations.GetDistance(myLocation, _clickCoordinates[3].Xy);
                            _distanceBearingCoordinates[3].Y = Calculations.GetAzimuth(myLocation, _clickCoordinates[3].Xy) - CurrentHeading();

                            // The corners are rebuilt from the distances and bearings just stored,
                            // the same way Upload does it, so the first drawing matches later
                            // uploads.
                            Vector2d[] loc = new Vector2d[4];
                            loc[0] = Calculations.GetLocation(myLocation,
                                _distanceBearingCoordinates[0].Y + CurrentHeading(),
                                _distanceBearingCoordinates[0].X);

                            loc[1] = Calculations.GetLocation(myLocation,
                                _distanceBearingCoordinates[1].Y + CurrentHeading(),
                                _distanceBearingCoordinates[1].X);

                            loc[2] = Calculations.GetLocation(myLocation,
                                _distanceBearingCoordinates[2].Y + CurrentHeading(),
                                _distanceBearingCoordinates[2].X);

                            loc[3] = Calculations.GetLocation(myLocation,
                                _distanceBearingCoordinates[3].Y + CurrentHeading(),
                                _distanceBearingCoordinates[3].X);

                            // White at alpha 123 is used for both the outline and the fill; the
                            // ring is closed by repeating the first corner.
                            _selectedPatch = new Feature((IGeometry) _factory.CreatePolygon(new Coordinate[]
                            {
                                new Coordinate(loc[0].X, loc[0].Y),
                                new Coordinate(loc[1].X, loc[1].Y),
                                new Coordinate(loc[2].X, loc[2].Y),
                                new Coordinate(loc[3].X, loc[3].Y),
                                new Coordinate(loc[0].X, loc[0].Y)
                            }));
                            _selectedPatch.Attributes.Add(new ColorAttribute(Color.FromArgb(123, Color.White)));
                            _selectedPatch.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.White)));

                            // Both guide lines are taken off the layer and nulled, so they are
                            // created again in the next cycle.
                            _mouseLayer.Features.Remove(_firstLine);
                            _mouseLayer.Features.Remove(_secondLine);

                            _mouseLayer.Features.Add(_selectedPatch);

                            _firstLine = null;
                            _secondLine = null;

                            // Prints the screen positions of the four corners to the console.
                            CalculateScreenPoints();
                            break;
                        // Clears the patch and returns to state 0. Corners 0 to 2 are zeroed;
                        // corner 3 and the stored distances and bearings are left as they are, but
                        // Upload ignores them while _selectedPatch is null.
                        case 3:
                            _mouseLayer.Features.Remove(_selectedPatch);
                            _selectedPatch = null;

                            _clickCoordinates[0] = Vector3d.Zero;
                            _clickCoordinates[1] = Vector3d.Zero;
                            _clickCoordinates[2] = Vector3d.Zero;

                            _currentClick = 0;

                            break;
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Converts each corner to east-north-up offsets around the current pose and projects them
        /// to screen positions. The same ellipsoid constants are passed for all four calls, and
        /// latitude goes in before longitude, so the coordinate Y comes first.
        /// </summary>
        private void CalculateScreenPoints()
        {
            double xi, yi, zi;
            xi = yi = zi = 0.0;
            Transform.geographic2enu(Latitude, Longitude, Altitude, _clickCoordinates[0].Y, _clickCoordinates[0].X, _clickCoordinates[0].Z,
            6378137.0, 298.257222101, ref xi, ref yi, ref zi);
            // East is negated, and up minus the camera height becomes the second axis, with north
            // as the third, to match the renderer's scene axes; the ENU values are narrowed to
            // float here.
            Vector2d cord = _multipleLayerRenderer.GetScreenCoordinates(new Vector3((float)xi * -1, (float)(zi - CameraHeight()), (float)yi));

            Transform.geographic2enu(Latitude, Longitude, Altitude, _clickCoordinates[1].Y, _clickCoordinates[1].X, _clickCoordinates[1].Z,
            6378137.0, 298.257222101, ref xi, ref yi, ref zi);
            Vector2d cord1 = _multipleLayerRenderer.GetScreenCoordinates(new Vector3((float)xi * -1, (float)(zi - CameraHeight()), (float)yi));

            Transform.geographic2enu(Latitude, Longitude, Altitude, _clickCoordinates[2].Y, _clickCoordinates[2].X, _clickCoordinates[2].Z,
            6378137.0, 298.257222101, ref xi, ref yi, ref zi);
            Vector2d cord2 = _multipleLayerRenderer.GetScreenCoordinates(new Vector3((float)xi * -1, (float)(zi - CameraHeight()), (float)yi));

            Transform.geographic2enu(Latitude, Longitude, Altitude, _clickCoordinates[3].Y, _clickCoordinates[3].X, _clickCoordinates[3].Z,
            6378137.0, 298.257222101, ref xi, ref yi, ref zi);
            Vector2d cord3 = _multipleLayerRenderer.GetScreenCoordinates(new Vector3((float)xi * -1, (float)(zi - CameraHeight()), (float)yi));

            // Output goes only to the console; nothing is stored or returned.
            Console.WriteLine("-------------------------------------");
            Console.WriteLine("coord 1 " + cord.X + " " + cord.Y);
            Console.WriteLine("coord 2 " + cord1.X + " " + cord1.Y);
            Console.WriteLine("coord 3 " + cord2.X + " " + cord2.Y);
            Console.WriteLine("coord 4 " + cord3.X + " " + cord3.Y);
            Console.WriteLine("-------------------------------------");
        }

        /// <summary>
        /// Intersects the view ray given by yaw and pitch with the ground, using the current
        /// position, heading and camera height; the result is valid only when it returns true.
        /// </summary>
        private bool GetLonLatAlt(Vector2d yawPitch, out Vector3d lonlatalt)
        {
            return OpenGLUtils.GetLonLatAlt(yawPitch, new Vector3d(CurrentLon(), CurrentLat(),
                CurrentAltitude()), CurrentHeading(), CameraHeight(), out lonlatalt);
        }

        /// <summary>
        /// Draws the preview for the current click state; states 3 and above draw nothing here.
        /// </summary>
        public void InternalMouseMove(object sender, MouseEventArgs e)
        {
            Vector2d yawPitch = new Vector2d(0, 0);
            switch (_currentClick)
            {
                // Creates the preview point on the first successful pick and after that only
                // replaces its geometry, so the layer holds one marker at most.
                case 0:
                    if (GetYawPitchFromScreenXY(e.X, e.Y, ref yawPitch))
                    {
                        Vector3d lonlatalt = Vector3d.Zero;
                        if (GetLonLatAlt(yawPitch, out lonlatalt))
                        {
                            if (_point == null)
                            {
                                IGeometry myPoint = (IGeometry)_factory.CreatePoint(new Coordinate(lonlatalt.X, lonlatalt.Y, lonlatalt.Z));
                                _point = new Feature(myPoint);
                                _point.Attributes.Add(new ColorAttribute(Color.FromArgb(255, Color.White)));
                                _point.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.Red)));
                                _point.Attributes.Add(new LineWidthAttribute(2));
                                _point.Attributes.Add(new PointSizeAttribute(5));

                                _mouseLayer.Features.Add(_point);
                            }
                            else
                            {
                                _point.Geometry = (IGeometry)_factory.CreatePoint(new Coordinate(lonlatalt.X, lonlatalt.Y, lonlatalt.Z));
                            }
                        }
                    }
                    break;
                // Each successful pick overwrites corner 1, so the next right click fixes the last
                // position drawn.
                case 1:
                    if (GetYawPitchFromScreenXY(e.X, e.Y, ref yawPitch))
                    {
                        Vector3d lonlatalt = Vector3d.Zero;
                        if (GetLonLatAlt(yawPitch, out lonlatalt))
                        {
                            _clickCoordinates[_currentClick] = lonlatalt;

                            // The line uses only longitude and latitude; the altitude of the
                            // corners is not drawn.
                            if (_firstLine == null)
                            {
                                IGeometry myLine = (IGeometry)_factory.CreateLineString(new Coordinate[]
                                {
                                    new Coordinate(_clickCoordinates[0].X, _clickCoordinates[0].Y),
                                    new Coordinate(_clickCoordinates[1].X, _clickCoordinates[1].Y)
                                });
                                _firstLine = new Feature(myLine);
                                _firstLine.Attributes.Add(new ColorAttribute(Color.FromArgb(255, Color.White)));
                                _firstLine.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.Red)));
                                _firstLine.Attributes.Add(new LineWidthAttribute(2));
                                _firstLine.Attributes.Add(new PointSizeAttribute(5));

                                _mouseLayer.Features.Add(_firstLine);
                            }
                            else
                            {
                                _firstLine.Geometry = (IGeometry)_factory.CreateLineString(new Coordinate[]
                                {
                                    new Coordinate(_clickCoordinates[0].X, _clickCoordinates[0].Y),
                                    new Coordinate(_clickCoordinates[1].X, _clickCoordinates[1].Y)
                                });
                            }
                        }
                    }
                    break;
                // Same as state 1, but it updates corner 2 and draws the second line from corner 1
                // to corner 2, while the first line stays visible.
                case 2:
                    if (GetYawPitchFromScreenXY(e.X, e.Y, ref yawPitch))
                    {
                        Vector3d lonlatalt = Vector3d.Zero;
                        if (GetLonLatAlt(yawPitch, out lonlatalt))
                        {
                            _clickCoordinates[_currentClick] = lonlatalt;

                            if (_secondLine == null)
                            {
                                IGeometry mySecondLine = (IGeometry)_factory.CreateLineString(new Coordinate[]
                                {
                                    new Coordinate(_clickCoordinates[1].X, _clickCoordinates[1].Y),
                                    new Coordinate(_clickCoordinates[2].X, _clickCoordinates[2].Y)
                                });

                                _secondLine = new Feature(mySecondLine);
                                _secondLine.Attributes.Add(new ColorAttribute(Color.FromArgb(255, Color.White)));
                                _secondLine.Attributes.Add(new InnerColorAttribute(Color.FromArgb(123, Color.Red)));
                                _secondLine.Attributes.Add(new LineWidthAttribute(2));
                                _secondLine.Attributes.Add(new PointSizeAttribute(5));

                                _mouseLayer.Features.Add(_secondLine);
                            }
                            else
                            {
                                _secondLine.Geometry = (IGeometry)_factory.CreateLineString(new Coordinate[]
                                {
                                    new Coordinate(_clickCoordinates[1].X, _clickCoordinates[1].Y),
                                    new Coordinate(_clickCoordinates[2].X, _clickCoordinates[2].Y)
                                });
                            }
                        }
                    }

                    break;
            }
        }

        #endregion
    }
}
