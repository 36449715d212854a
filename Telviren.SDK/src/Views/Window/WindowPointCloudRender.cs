/*
 * Shows point clouds in an OpenGL window through a multi-layer renderer and lets the user look
 * around with the mouse and keyboard. The constructor wires a layer collection to the renderer so
 * that an added layer gets a render buffer and a removed layer loses it, then creates the one
 * layer that AddPointCloud fills with features. Layer-renderer changes and point-size key presses
 * mark the renderer invalid and queue an UPLOAD state, whose Upload override calls Invalidate.
 * Render rebuilds the view each frame from the look target and the arrow-key offsets, and uses the
 * projection last built from the vertical field of view. Position and lever-arm values are stored
 * and read back through the interface properties, and the position is also forwarded to the
 * renderer.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telviren.SDK.Data.Attributes;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Utils.OpenGL;
using OpenTK;
using OpenTK.Graphics.OpenGL;

#endregion

namespace Telviren.SDK.Views.Window
{
    public class WindowPointCloudRender : WindowBase,
        IHaveLatitudeLongitudeAltitudeYawPitchRoll,
        IHaveCameraProperties, ICanSetViewDirection
    {
        #region Properties

        private const string PointCloudLayerName = "POINTCLOUD";
        /// <summary>
        /// Bounds in degrees for the vertical field of view; MouseWheel clamps to them, so zooming
        /// stops at 1 and at 160.
        /// </summary>
        private const float MAX_FOV = 160f;
        private const float MIN_FOV = 1f;
        /// <summary>
        /// Near and far clip distances used each time the perspective matrix is rebuilt.
        /// </summary>
        private const float ZNear = 0.00001f;
        private const float ZFar = 200f;
        /// <summary>
        /// Horizontal FOV in degrees; it is never set directly, only derived from the vertical FOV
        /// and the window size by CalculateHorizontalFieldOfView, and it scales horizontal drags.
        /// </summary>
        private float _fovHorizontal = 90f;
        private float _fovVertical = 90f;
        private float _aspectRatio = 1f;
        /// <summary>
        /// Accumulated look angles, changed by mouse drags or replaced by SetViewDirection, and
        /// turned into the look target by OpenGLUtils.CreateVector.
        /// </summary>
        private float _yawfv;
        private float _pitchfv;
        private bool _dragging;
        private Point _oldMousePosition;
        private Vector3d _eye = new Vector3d(0.0, 0.0, 0.0);
        private Vector3d _target = new Vector3d(0.0, 0.0, 1.0);
        private Vector3d _up = new Vector3d(0.0, 1.0, 0.0);
        /// <summary>
        /// Starts at a 90° vertical field of view (PiOver2) with aspect 1, matching the initial
        /// _fovVertical and _aspectRatio until the first Update or wheel event rebuilds it.
        /// </summary>
        private Matrix4d _perspective = Matrix4d.CreatePerspectiveFieldOfView(MathHelper.PiOver2, 1.0f, ZNear, ZFar);
        /// <summary>
        /// Arrow-key offsets that Render applies as a translation after the look-at matrix;
        /// Backspace resets both to 0.
        /// </summary>
        private float _height;
        private float _horizon;
        private IMultipleLayerRenderer _multipleLayerRenderer;
        private ILayerCollection _layers;
        private ILayer _layer;
        private IFeatureFactory _featureFactory;
        private double _latitude;
        private double _longitude;
        private double _altitude;
        private double _yaw;
        private double _pitch;
        private double _roll;
        private double _leverArmX;
        private double _leverArmY;
        /// <summary>
        /// Only stored and returned through the LeverArm properties; SetLeverArms replaces all
        /// three at once.
        /// </summary>
        private double _leverArmZ = 4.2;
        /// <summary>
        /// One settings object shared by every feature AddPointCloud creates, so key presses in
        /// KeyDownHandler change the point sizing of all clouds at once.
        /// </summary>
        private PointSizeExtended _pointSizeExtended = new PointSizeExtended();

        #endregion

        #region Constructors

        public WindowPointCloudRender()
        {
            // The handlers are attached and _multipleLayerRenderer is created before CreateLayer
            // runs, because OnLayerAdded needs the renderer; if creating a layer raises
            // LayerAdded, the point-cloud layer gets its render buffer this way.
            _layers = new LayerCollection();
            _layers.LayerAdded += OnLayerAdded;
            _layers.LayerRemoved += OnLayerRemoved;

            _multipleLayerRenderer = new MultipleLayerRenderer();

            _multipleLayerRenderer.LayerRendererChangedEvent += LayerRendererChangedHandler;
            
            _multipleLayerRenderer.Proxy = true;

            _layer = _layers.CreateLayer(PointCloudLayerName);

            _featureFactory = new LayerFactory();
        }

        #endregion

        #region Private Methods

        private void OnLayerRemoved(object sender, ILayerRemovedEventArgs args)
        {
            // Finds the buffer built for the removed layer by comparing layer references; if none
            // matches, nothing is removed.
            var layerRenderBuffer = _multipleLayerRenderer.FirstOrDefault(x => x.Layer == args.Layer);
            if (layerRenderBuffer != null)
            {
                _multipleLayerRenderer.Remove(layerRenderBuffer);
            }
        }
        
        private void OnLayerAdded(object sender, ILayerAddedEventArgs args)
        {
            if (args.Layer != null)
            {
                // A null layer is ignored; a new buffer starts out with the same Invalid flag that
                // LayerRendererChangedHandler sets when a layer renderer changes.
                var layerRenderBuffer = new LayerRenderBuffer(args.Layer);
                layerRenderBuffer.Invalid = true;
                _multipleLayerRenderer.Add(layerRenderBuffer);
            }
        }

        private void LayerRendererChangedHandler(ILayerRenderer layerRenderer)
        {
            // Marks the changed renderer invalid and queues the UPLOAD state; the Upload override
            // then calls Invalidate on the multi-layer renderer.
            layerRenderer.Invalid = true;
            AddState(WindowGLStates.UPLOAD);
        }
        
        #endregion

        #region Overrides of WindowBase

        protected override void Init()
        {
            // Clears to black with zero alpha.
            GL.ClearColor(Color.FromArgb(0,Color.Black));

            // Init runs first, then the renderer is flagged invalid and Invalidate is called right
            // away instead of waiting for an UPLOAD state; RENDER is queued last.
            _multipleLayerRenderer.Init();
            _multipleLayerRenderer.Invalid = true;
            _multipleLayerRenderer.Invalidate();
            
            AddState(WindowGLStates.RENDER);
        }


        protected override void Render()
        {
            _multipleLayerRenderer.Projection = _perspective;

            // The view is recomputed every frame from _eye, _target and _up, so changes to _target
            // from dragging or SetViewDirection show on the next Render.
            var lookAt = Matrix4d.LookAt(_eye, _target, _up);
            var translation = Matrix4d.CreateTranslation(_horizon, _height, 0);
            // Under OpenTK's row-vector convention this product applies the look-at first and the
            // translation second, so the arrow-key offsets move the scene in eye space, sideways
            // by _horizon and vertically by _height.
            lookAt = Matrix4d.Mult(lookAt, translation);
            _multipleLayerRenderer.ModelView = lookAt;

            // The 90° turn about Y goes on the fixed-function matrix stack; PushMatrix and
            // PopMatrix keep it from adding up across frames.
            GL.PushMatrix();
            GL.Rotate(90, Vector3d.UnitY);

            _multipleLayerRenderer.Render();

            GL.PopMatrix();
        }


        protected override void Update(Size size)
        {
            // A zero-area size, as when the window is minimised, is skipped, which avoids dividing
            // by a zero height.
            if (size.Height * size.Width > 0)
            {
                GL.Viewport(0, 0, size.Width, size.Height);
                // For 1600 by 900 the aspect ratio is 1.778; the perspective keeps the current
                // vertical field of view.
                _aspectRatio = size.Width / (float)size.Height;
                _perspective = Matrix4d.CreatePerspectiveFieldOfView(_fovVertical * MathHelper.Pi / 180, _aspectRatio, ZNear, ZFar);
                CalculateHorizontalFieldOfView();
            }
        }


        protected override void Exit()
        {
        }


        /// <summary>
        /// Derives the horizontal FOV from the vertical FOV and the window's pixel size, using the
        /// distance to an image plane measured in pixels.
        /// </summary>
        private void CalculateHorizontalFieldOfView()
        {
            var vertFOV = System.Math.PI * _fovVertical / 180.0;
            // Example: a 90° vertical FOV at 900 pixels high gives 450 / tan(45°) = 450; at 1600
            // pixels wide, atan2(800, 450) ≈ 60.6°, so the horizontal FOV is about 121.3°. It
            // reads the Size property rather than the size passed to Update.
            var distance = Size.Height / 2.0 / System.Math.Tan(vertFOV / 2.0);
            _fovHorizontal = (float)(2.0 * (180.0 / System.Math.PI) * System.Math.Atan2(Size.Width / 2.0, distance));
        }

      

        protected override void Upload()
        {
            _multipleLayerRenderer.Invalidate();
        }


        public override void MouseLeave(object sender, EventArgs e)
        {
            _dragging = false;
        }


        public override void MouseWheel(object sender, MouseEventArgs e)
        {
            // A positive wheel delta narrows the field of view; a delta of 120 takes 90° to 88.8°.
            _fovVertical -= e.Delta / 100f;

            if (_fovVertical < MIN_FOV)
            {
                _fovVertical = MIN_FOV;
            }
            if (_fovVertical > MAX_FOV)
            {
                _fovVertical = MAX_FOV;
            }
            // The perspective is rebuilt with the clamped value and the last aspect ratio, then
            // the horizontal FOV is derived again so drag scaling follows the new zoom.
            _perspective = Matrix4d.CreatePerspectiveFieldOfView(_fovVertical * MathHelper.Pi / 180, _aspectRatio, ZNear, ZFar);

            CalculateHorizontalFieldOfView();
        }


        public override void MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }


        public override void MouseDown(object sender, MouseEventArgs e)
        {
            _dragging = true;
            _oldMousePosition = e.Location;
        }


        public override void MouseMove(object sender, MouseEventArgs e)
        {
            // The view turns only during a drag, which MouseDown starts and MouseUp or MouseLeave
            // ends.
            if (!_dragging)
            {
                return;
            }
            var dx = e.X - _oldMousePosition.X;
            var dy = e.Y - _oldMousePosition.Y;

            // Each pixel turns the view by FOV divided by window size, so a drag across the whole
            // width turns by the horizontal FOV; at 1600 pixels wide and 121.3°, dx = 160 adds
            // about 12.1° of yaw.
            var yawDelta = _fovHorizontal * dx / Size.Width;
            var pitchDelta = _fovVertical * dy / Size.Height;

            _yawfv += yawDelta;
            // Pitch takes the opposite sign of the Y movement because screen Y grows downward.
            _pitchfv -= pitchDelta;
            _target = OpenGLUtils.CreateVector(_yawfv, _pitchfv);

            // The stored position moves with each event, so each delta covers only the movement
            // since the previous event, not since MouseDown.
            _oldMousePosition = e.Location;
        }
        
        public void AddPointCloud(IMultiPoint pc)
        {
            // Each call adds one feature to the single point-cloud layer, carrying the cloud as
            // its geometry plus a Z colour axis and the shared point-size settings.
            var feature = _featureFactory.Feature();
            feature.Geometry = pc;

            var colorAxis = new ColorAxis();
            colorAxis.Axis = Axis.Z;
            // Needs at least one coordinate, or Min throws. The colour range runs from the
            // lowest Z to the highest Z.
            colorAxis.MinRange = pc.Coordinates.Min(c => c.Z);
            colorAxis.MaxRange = pc.Coordinates.Max(c => c.Z);

            feature.Attributes.Add(new ColorAxisAttribute(colorAxis));
            feature.Attributes.Add(new PointSizeExtendedAttribute(_pointSizeExtended));

            _layer.Features.Add(feature);
        }


        public void SetLongitudeLatitudeAltitudeYawPitchRoll(double longitude, double latitude, double altitude, double yaw, double pitch, double roll)
        {
            // Forwarded to the renderer first, then cached so the read-only properties below
            // return the last values set.
            _multipleLayerRenderer.SetLongitudeLatitudeAltitudeYawPitchRoll(longitude,latitude,altitude,yaw,pitch,roll);
            _longitude = longitude;
            _latitude = latitude;
            _altitude = altitude;
            _yaw = yaw;
            _pitch = pitch;
            _roll = roll;
        }


        public double Latitude { get { return _latitude; } }
        public double Longitude { get { return _longitude; } }
        public double Altitude { get { return _altitude; } }
        public double Yaw { get { return _yaw; } }
        public double Pitch { get { return _pitch; } }
        public double Roll { get { return _roll; } }


        public void KeyDownHandler(object sender, KeyEventArgs e)
        {
            var changed = false;
            // The two switches run one after the other: the first checks key codes, the second raw
            // key values, and any case that acts sets changed.
            switch (e.KeyCode)
            {
                case Keys.A:
                    // A raises damping by 1 up to a cap of 25, and Z lowers it by 1 down to 0.
                    _pointSizeExtended.Damping = System.Math.Min(25, _pointSizeExtended.Damping + 1); changed = true;
                    break;
                case Keys.Z:
                    _pointSizeExtended.Damping = System.Math.Max(0, _pointSizeExtended.Damping - 1); changed = true;
                    break;
                default:
                    break;
            }
            switch (e.KeyValue)
            {
                case 219: //[
                    // The maximum point size steps by 1 between the current minimum and 50, and
                    // the minimum steps by 0.1 between 0 and the current maximum, so these keys
                    // keep the minimum no greater than the maximum once that holds.
                    _pointSizeExtended.PointMaxSize = System.Math.Max(_pointSizeExtended.PointMaxSize - 1, _pointSizeExtended.PointMinSize); changed = true;
                    break;
                case 221: //]
                    _pointSizeExtended.PointMaxSize = System.Math.Min(_pointSizeExtended.PointMaxSize + 1, 50); changed = true;
                    break;
                case 188: // ,
                    _pointSizeExtended.PointMinSize = System.Math.Max(_pointSizeExtended.PointMinSize - 0.1f, 0); changed = true;
                    break;
                case 190: // .
                    _pointSizeExtended.PointMinSize = System.Math.Min(_pointSizeExtended.PointMaxSize, _pointSizeExtended.PointMinSize + 0.1f); changed = true;
                    break;
                case 189: // -
                    break;
                case 220: // \
                    break;
                default:
                    break;
            }
            // Any change marks the whole renderer invalid and queues UPLOAD, so Upload calls
            // Invalidate.
            if (changed)
            {
                _multipleLayerRenderer.Invalid = true;
                AddState(WindowGLStates.UPLOAD);
            }
            
        }

        public void PreviewKeyDownHandler(object sender, PreviewKeyDownEventArgs e)
        {
            // Arrow keys step the view offsets by 0.1 and Backspace zeroes them; no state is
            // queued, so the change shows whenever Render next runs.
            switch (e.KeyCode)
            {
                case Keys.Left:
                    _horizon += 0.1f;
                    break;
                case Keys.Right:
                    _horizon -= 0.1f;
                    break;
                case Keys.Up:
                    _height -= 0.1f;
                    break;
                case Keys.Down:
                    _height += 0.1f;
                    break;
                case Keys.Back:
                    _height = 0;
                    _horizon = 0;
                    break;
            }
        }

        public double LeverArmX { get { return _leverArmX; } }
        public double LeverArmY { get { return _leverArmY; } }
        public double LeverArmZ { get { return _leverArmZ; } }


        public void SetLeverArms(double x, double y, double z)
        {
            _leverArmX = x;
            _leverArmY = y;
            _leverArmZ = z;
        }

        public void SetViewDirection(double yaw, double pitch)
        {
            // Replaces the accumulated drag angles outright, so later drags continue from this
            // direction.
            _yawfv = (float)yaw;
            _pitchfv = (float)pitch;
            _target = OpenGLUtils.CreateVector(_yawfv, _pitchfv);
        }


        #endregion


        protected override void Images()
        {
            
        }

        protected override void PreRender()
        {
            
        }
    }
}
