/*
 * Renders a set of textured meshes inside a spherical panorama, with the viewer at the origin, and
 * steers the view by yaw, pitch and vertical field of view. The RenderConfiguration setter builds
 * one quad mesh per stream and a fixed global rotation. Drag, SetViewDirection and camera-control
 * commands then update Yaw and Pitch, rebuild the look-at CameraMatrix and set ModelView =
 * RotationMatrix * CameraMatrix. The zoom methods and SetViewPort rebuild Projection and the
 * horizontal field of view derived from it. Render loads both matrices into the fixed-function GL
 * stacks and draws the meshes in RenderOrder. SetViewPort should run before Drag or
 * GetYawPitchFromScreenXY, since both read the stored control size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Math.Geometries;
using Telviren.SDK.Utils.OpenGL;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using ImageFormat = System.Drawing.Imaging.ImageFormat;


namespace Telviren.SDK.Views.RenderStrategies
{
    public class SphericalRenderStrategy : RenderStrategyBase, IHaveFieldOfView, IHaveViewDirection,
        ICanSetViewDirection, ICanSetFieldOfView, ICanZoom, ICanDrag, ICanProvideYawPitch, ICanCorrectForYawPitchRoll
    {
        #region Camera

        /// <summary>
        /// Bounds in degrees for the vertical field of view; every zoom path clamps to this range.
        /// </summary>
        private const float MAX_FOV = 160.0f;
        private const float MIN_FOV = 1.0f;
        private const float ZNear = 0.1f;
        private const float ZFar = 500.0f;
        /// <summary>
        /// Full-scale values: a normalized ZOOM_SENSITIVITY quantity of 1 gives a zoom step of 20
        /// degrees, and SENSITIVITY_X/Y of 1 gives a 40-degree move base.
        /// </summary>
        private const float MAX_MOVE_FOV = 20.0f;
        private const float MAX_MOVE_DEGREES = 40.0f;

        private IRenderConfiguration<int> _iRenderConfiguration;

        /// <summary>
        /// Returns a two-element array of the new yaw and pitch. Yaw is wrapped into [-180, 180],
        /// and pitch is folded back when it passes a pole.
        /// </summary>
        private delegate float[] SphericalMovementCallback(float yawIn, float pitchIn, float yawDelta, float pitchDelta);

        private SphericalMovementCallback SphericalMovement;

        /// <summary>
        /// Zero until a non-empty SetViewPort call, so the horizontal FOV and Drag depend on that
        /// call.
        /// </summary>
        private Size _controlSize;
        private float _fovVertical = 90f;
        private float _fovHorizontal = 90f;
        private float _aspectRatio = 1;

        //GlobalPosition
        private Vector3d _eye = new Vector3d(0, 0, 0);
        /// <summary>
        /// The viewer sits at the origin (_eye). _target is recomputed from Yaw and Pitch after
        /// every view change, and _up is negated by ContinuousMovement when the view crosses a
        /// pole.
        /// </summary>
        private Vector3d _target = new Vector3d(0, 0, 1);
        private Vector3d _up = new Vector3d(0, 1, 0);
        private Vector3 _translate = new Vector3(0f, 0f, 0f);

        //Global Orientation
        public float Yaw { get; private set; }
        public float Pitch { get; private set; }
        public float Roll { get; private set; }

        public float HFov
        {
            get { return _fovHorizontal; }
        }

        public float VFov
        {
            get { return _fovVertical; }
        }

        /// <summary>
        /// Assigned in CreateAndSetMeshes from the global yaw, pitch and roll.
        /// </summary>
        private Quaterniond _qRollPitchYaw = new Quaterniond(0, 0, 0, 1);

        /// <summary>
        /// Step sizes for normalized commands: ZoomDelta adds _move_fov * quantity, and the
        /// fovAmplifier methods scale by _move_degrees_x/y.
        /// </summary>
        private float _move_fov = 10f;
        private float _move_degrees_x = 20f;
        private float _move_degrees_y = 20f;

        private enum DIRECTION
        {
            NEGATIVE = -1,
            POSITIVE = 1,
        }
        /// <summary>
        /// Yaw and pitch signs come from INVERTED_X/Y commands. _pitchMovement is the sign applied
        /// to every pitch delta and flips each time the view passes a pole, so pitch input reverses
        /// after going over the top.
        /// </summary>
        private DIRECTION _yawDirection = DIRECTION.POSITIVE;
        private DIRECTION _pitchDirection = DIRECTION.POSITIVE;
        private DIRECTION _pitchMovement = DIRECTION.POSITIVE;
        #endregion Camera

        public SphericalRenderStrategy()
        {
            // Continuous movement is the default until a FLIP_Y command chooses otherwise.
            SphericalMovement = ContinuousMovement;
            GlobalRollPitchYaw = new Vector3d(0, 0, 0);
            CorrectionRollPitchYaw = new Vector3d(0, 0, 0);

            RotationMatrix = Matrix4d.Identity;
            // Looks from the origin toward +Z with +Y up, with no global rotation yet.
            CameraMatrix = Matrix4d.LookAt(_eye, _target, _up);
            ModelView = RotationMatrix * CameraMatrix;

            // A temporary 90-degree, aspect 1 projection. SetViewPort replaces it with one that
            // uses _fovVertical, the real aspect ratio, and ZNear/ZFar.
            Projection = Matrix4d.CreatePerspectiveFieldOfView((double)((float)System.Math.PI / 2.0f), 1.0f, (double)0.01f, (double)1.0E+3f);
            // _controlSize is still zero here, so this gives a horizontal FOV of 0 until a
            // viewport is set.
            CalculateHorizontalFieldOfView();

            ViewPort = new Vector4d(0, 0, _controlSize.Width, _controlSize.Height);
        }

        public Matrix4d CameraMatrix { get; set; }
        public Matrix4d RotationMatrix { get; set; }

        public Vector3d GlobalRollPitchYaw { get; private set; }
        public Vector3d CorrectionRollPitchYaw { get; private set; }

        /// <summary>
        /// Returns the opposite sign. The double overload further down maps a command quantity to a
        /// sign instead.
        /// </summary>
        private DIRECTION DirectionFlip(DIRECTION input)
        {
            return input == DIRECTION.NEGATIVE ? DIRECTION.POSITIVE : DIRECTION.NEGATIVE;
        }

        /// <summary>
        /// Same pole handling as ContinuousMovement except that _up is left unchanged. After a pole
        /// crossing the view therefore stays upright: yaw jumps 180 degrees and later pitch input
        /// moves the other way.
        /// </summary>
        private float[] FlipMovement(float yawIn, float pitchIn, float yawDelta, float pitchDelta)
        {
            float[] newPositions = new float[2];
            newPositions[0] = 0;
            newPositions[1] = 0;

            int newDirection = (int)_pitchMovement;

            // Pole fold: pitch 80 plus 20 gives 100, which becomes 90 - (100 % 90) = 80. Pitch
            // -100 gives -90 - (-10) = -80, because C# % keeps the sign of the dividend.
            if (pitchIn + newDirection * pitchDelta < -90)
            {
                newPositions[1] = -90 - (pitchIn + newDirection * pitchDelta) % 90;
                _pitchMovement = DirectionFlip(_pitchMovement);
                yawIn += 180;
            }
            else if (pitchIn + newDirection * pitchDelta > 90)
            {
                newPositions[1] = 90 - (pitchIn + newDirection * pitchDelta) % 90;
                _pitchMovement = DirectionFlip(_pitchMovement);
                yawIn += 180;
            }
            else
            {
                newPositions[1] = pitchIn + newDirection * pitchDelta;
            }

            // Yaw wrap: 170 + 20 = 190 becomes -170. Only a single 360 is added or removed, so
            // results stay in range only for moderate deltas.
            if (yawIn + yawDelta > 180)
            {
                newPositions[0] = (yawIn + yawDelta) - 360;
            }
            else if (yawIn + yawDelta < -180)
            {
                newPositions[0] = (yawIn + yawDelta) + 360;
            }
            else
            {
                newPositions[0] = yawIn + yawDelta;
            }

            return newPositions;
        }

        /// <summary>
        /// Turns the camera over the pole by negating _up, so the picture carries on upside down
        /// rather than snapping round. The yaw jump of 180 degrees and the flip of _pitchMovement
        /// keep the motion continuous.
        /// </summary>
        private float[] ContinuousMovement(float yawIn, float pitchIn, float yawDelta, float pitchDelta)
        {
            float[] newPositions = new float[2];
            newPositions[0] = 0;
            newPositions[1] = 0;

            int newDirection = (int)_pitchMovement;

            if (pitchIn + newDirection * pitchDelta < -90)
            {
                newPositions[1] = -90 - (pitchIn + newDirection * pitchDelta) % 90;
                _pitchMovement = DirectionFlip(_pitchMovement);
                _up *= -1;
                yawIn += 180;
            }
            else if (pitchIn + newDirection * pitchDelta > 90)
            {
                newPositions[1] = 90 - (pitchIn + newDirection * pitchDelta) % 90;
                _pitchMovement = DirectionFlip(_pitchMovement);
                _up *= -1;
                yawIn += 180;
            }
            else
            {
                newPositions[1] = pitchIn + newDirection * pitchDelta;
            }

            if (yawIn + yawDelta > 180)
            {
                newPositions[0] = (yawIn + yawDelta) - 360;
            }
            else if (yawIn + yawDelta < -180)
            {
                newPositions[0] = (yawIn + yawDelta) + 360;
            }
            else
            {
                newPositions[0] = yawIn + yawDelta;
            }
            return newPositions;
        }

        /// <summary>
        /// Loads the stored matrices rather than multiplying them in GL. Push and Pop keep the
        /// modelview unchanged across whatever each mesh does. Every index in RenderOrder must be a
        /// key in Meshes.
        /// </summary>
        public override void Render()
        {
            var projection = Projection;
            var modelView = ModelView;
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.LoadMatrix(ref projection);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.LoadMatrix(ref modelView);

            GL.PushMatrix();
            foreach (int index in RenderOrder)
            {
                Meshes[index].Render();
            }
            GL.PopMatrix();
        }

        /// <summary>
        /// Picks the Y-inverted projection when the base class reports FlippedVertical.
        /// </summary>
        public override void SetViewPort(Size size)
        {
            if (FlippedVertical)
            {
                SetViewPortYInverted(size);
            }
            else
            {
                SetViewPortInternal(size);
            }
        }

        public void SetViewPortInternal(Size size)
        {
            // Sizes with a zero width or height are ignored, so the last valid viewport, aspect
            // ratio and projection stay in place.
            if ((size.Height * size.Width) > 0)
            {
                _controlSize = size;
                ViewPort = new Vector4d(0, 0, size.Width, size.Height);
                GL.Viewport((int)ViewPort.X, (int)ViewPort.Y, (int)ViewPort.Z, (int)ViewPort.W);
                // Cast to float before dividing, so 800x600 gives 1.333 and not integer 1.
                _aspectRatio = _controlSize.Width / (float)_controlSize.Height;
                Projection = Matrix4d.CreatePerspectiveFieldOfView((double)(_fovVertical * (float)System.Math.PI / 180.0f), _aspectRatio, ZNear, ZFar);
                CalculateHorizontalFieldOfView();
            }
        }

        public override void SetViewPortYInverted(Size size)
        {
            if ((size.Height * size.Width) > 0)
            {
                _controlSize = size;
                ViewPort = new Vector4d(0, 0, size.Width, size.Height);
                GL.Viewport((int)ViewPort.X, (int)ViewPort.Y, (int)ViewPort.Z, (int)ViewPort.W);
                _aspectRatio = _controlSize.Width / (float)_controlSize.Height;
                Matrix4d perspective = Matrix4d.CreatePerspectiveFieldOfView(_fovVertical * (System.Math.PI / 180.0), _aspectRatio, ZNear, ZFar);
                // default(Matrix4d) is all zeros, so only the diagonal set below is non-zero. The
                // result is diag(1, -1, 1, 1), which mirrors clip-space Y.
                Matrix4d flipY = default(Matrix4d);
                flipY.M11 = 1.0;
                flipY.M22 = -1.0;
                flipY.M33 = 1.0;
                flipY.M44 = 1.0;
                Projection = perspective * flipY;
                CalculateHorizontalFieldOfView();
            }
        }

        /// <summary>
        /// Derives the horizontal FOV from the vertical FOV and the pixel aspect. Example: vertical
        /// 90 at 800x600 gives distance 300 / tan(45°) = 300, then atan2(400, 300) = 53.13°,
        /// doubled to 106.26°.
        /// </summary>
        private void CalculateHorizontalFieldOfView()
        {
            var verticalFieldOfViewInRads = System.Math.PI * _fovVertical / 180.0f;
            var distanceToMiddleHorizontalPlaneInPixel = (_controlSize.Height / 2.0f) / System.Math.Tan(verticalFieldOfViewInRads / 2.0d);
            _fovHorizontal = (float)(System.Math.Atan2((double)_controlSize.Width / 2.0f, distanceToMiddleHorizontalPlaneInPixel) * (180.0f / System.Math.PI)) * 2f;
        }

        /// <summary>
        /// Maps a pixel drag to angles in proportion to the visible FOV. Example: horizontal FOV
        /// 106.26 at width 800 and deltaX 80 gives a yaw change of about 10.6°. The pitch delta is
        /// negated before the movement callback, which then applies _pitchMovement.
        /// </summary>
        public void Drag(int deltaX, int deltaY)
        {
            float yawDelta = _fovHorizontal * deltaX / _controlSize.Width;
            float pitchDelta = _fovVertical * deltaY / _controlSize.Height;
            float[] newPositions = SphericalMovement(Yaw, Pitch, yawDelta, -pitchDelta);
            Yaw = newPositions[0];
            Pitch = newPositions[1];
            _target = Utils.OpenGL.OpenGLUtils.CreateVector(Yaw, Pitch);
            CameraMatrix = Matrix4d.LookAt(_eye, _target, _up);
            ModelView = RotationMatrix * CameraMatrix;
            OnViewChanged();
        }
        /// <summary>
        /// Arguments are passed in roll, pitch, yaw order.
        /// </summary>
        protected virtual void OnViewChanged()
        {
            if (ViewChangedEvent != null)
            {
                ViewChangedEvent(Roll, Pitch, Yaw);
            }
        }
        protected virtual void OnFieldOfViewChanged()
        {
            if (FieldOfViewChangedEvent != null)
            {
                FieldOfViewChangedEvent();
            }
        }

        /// <summary>
        /// Relative zoom in hundredths of a degree: delta 1000 narrows the vertical FOV by 10
        /// degrees, clamped to [1, 160]. The Y flip is reapplied because the projection is rebuilt
        /// from scratch.
        /// </summary>
        public void Zoom(int delta)
        {
            _fovVertical = System.Math.Min(System.Math.Max(_fovVertical - (delta / 100f), MIN_FOV), MAX_FOV);
            Projection = Matrix4d.CreatePerspectiveFieldOfView((double)(_fovVertical * (float)System.Math.PI / 180.0f), _aspectRatio, ZNear, ZFar);
            if (FlippedVertical)
            {
                Projection = Projection * new Matrix4d(1.0, 0.0, 0.0, 0.0, 0.0, -1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0);
            }
            CalculateHorizontalFieldOfView();
            OnFieldOfViewChanged();
        }

        /// <summary>
        /// Relative zoom scaled by ZOOM_SENSITIVITY. With the default _move_fov of 10, zoom 0.5
        /// widens the FOV by 5 degrees and -0.5 narrows it by 5.
        /// </summary>
        public void ZoomDelta(float zoom)
        {
            _fovVertical = System.Math.Min(System.Math.Max(_fovVertical + _move_fov * zoom, MIN_FOV), MAX_FOV);
            Projection = Matrix4d.CreatePerspectiveFieldOfView((double)(_fovVertical * (float)System.Math.PI / 180.0f), _aspectRatio, ZNear, ZFar);
            if (FlippedVertical)
            {
                Projection = Projection * new Matrix4d(1.0, 0.0, 0.0, 0.0, 0.0, -1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0);
            }
            CalculateHorizontalFieldOfView();
            OnFieldOfViewChanged();
        }

        /// <summary>
        /// The float overload sets an absolute vertical FOV in degrees, while Zoom(int) is
        /// relative. Integer arguments such as those in ZoomIn/ZoomOut bind to the int overload.
        /// </summary>
        public void Zoom(float zoom)
        {
            ZoomInternal(zoom);
            OnFieldOfViewChanged();
        }

        /// <summary>
        /// Like Zoom(float) but raises no FieldOfViewChanged event.
        /// </summary>
        public void ZoomInternal(float zoom)
        {
            _fovVertical = System.Math.Min(System.Math.Max(zoom, MIN_FOV), MAX_FOV);
            Projection = Matrix4d.CreatePerspectiveFieldOfView((double)(_fovVertical * (float)System.Math.PI / 180.0f), _aspectRatio, ZNear, ZFar);
            if (FlippedVertical)
            {
                Projection = Projection * new Matrix4d(1.0, 0.0, 0.0, 0.0, 0.0, -1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0);
            }
            CalculateHorizontalFieldOfView();
        }

        public void ZoomIn()
        {
            // Binds to Zoom(int): narrows the FOV by 10 degrees. ZoomOut widens it by 10.
            Zoom(1000);
        }
        public void ZoomOut()
        {
            Zoom(-1000);
        }

        /// <summary>
        /// Zooms Image (Fov Setter)
        /// </summary>
        /// <param name="fov">Field of View</param>
        public void SetFieldOfView(double fov)
        {
            // The value is taken as the vertical FOV, while GetFieldOfView returns the horizontal
            // one, so the two do not round-trip.
            Zoom((float)fov);
        }
        /// <summary>
        /// Access FoV
        /// </summary>
        /// <returns> Horizontal FOV (!)
        /// <para>GetFieldOfView() is an inaccurate name. This method implements
        /// <see cref="IHaveFieldOfView"/>, which wants the Horizontal Field Of View. In 
        /// our GL world we use FieldOfView which is Vertical FoV</para>
        /// </returns>
        public double GetFieldOfView()
        {
            return _fovHorizontal;
        }

        public event FieldOfViewChangedDelegate FieldOfViewChangedEvent;

        /// <summary>
        ///  !!! Must be the -Yaw because view orientation is backwards in OpenTK
        /// </summary>
        /// <returns></returns>
        public double GetViewDirection()
        {
            return -Yaw;
        }


        public event ViewChangedDelegate ViewChangedEvent;

        #region IRenderStrategy

        /// <summary>
        /// Setting a configuration clears the strategy first, so meshes from a previous
        /// configuration are dropped before new ones are built. Setting null or a configuration
        /// without CameraServerConfiguration leaves it cleared.
        /// </summary>
        public override IRenderConfiguration<int> RenderConfiguration
        {
            get { return _iRenderConfiguration; }
            set
            {
                ClearRenderStrategy();
                _iRenderConfiguration = value;
                if (_iRenderConfiguration != null && _iRenderConfiguration.CameraServerConfiguration != null)
                {
                    if (_iRenderConfiguration.ConfigurationLoaded)
                    {
                        _iRenderConfiguration.HandleCameraServerConfiguration();
                    }
                    CreateAndSetMeshes(_iRenderConfiguration.CameraServerConfiguration);
                    foreach (int key in Meshes.Keys)
                    {
                        // Only meshes whose stream index has an entry in Masks receive a mask.
                        if (_iRenderConfiguration.Masks.ContainsKey(key))
                        {
                            Meshes[key].Mask = _iRenderConfiguration.Masks[key];
                        }
                    }
                    // A missing global angle counts as 0 degrees.
                    var roll = (double)(_iRenderConfiguration.CameraServerConfiguration.GlobalRoll ?? (decimal)0.0);
                    var pitch = (double)(_iRenderConfiguration.CameraServerConfiguration.GlobalPitch ?? (decimal)0.0);
                    var yaw = (double)(_iRenderConfiguration.CameraServerConfiguration.GlobalYaw ?? (decimal)0.0);
                    GlobalRollPitchYaw = new Vector3d(roll, pitch, yaw);

                    // Builds the global rotation from yaw about Y, then pitch about the X axis as
                    // seen after yaw, then roll about the Z axis as seen after both. Pitch and
                    // roll are negated, and degrees are converted to radians. Any earlier
                    // CorrectYawPitchRoll or SetRotation result is replaced here.
                    var preRot = Matrix4d.CreateRotationY(GlobalRollPitchYaw.Z * System.Math.PI / 180.0f);
                    var preRotInv = Matrix4d.CreateRotationY(GlobalRollPitchYaw.Z * -System.Math.PI / 180.0f);
                    var rotX = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitX, preRotInv), -GlobalRollPitchYaw.Y * System.Math.PI / 180.0f);
                    var rotZ = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitZ, Matrix4d.Invert(Matrix4d.Mult(rotX, preRot))), -GlobalRollPitchYaw.X * System.Math.PI / 180.0f);

                    RotationMatrix = Matrix4d.Mult(rotZ, Matrix4d.Mult(rotX, preRot));
                    ModelView = RotationMatrix * CameraMatrix;
                }
            }
        }

        private void CreateAndSetMeshes(ICameraServerConfiguration configuration)
        {
            // Draw order spans the windows of all camera servers, sorted by DrawingOrder, and
            // lists stream indices.
            var camWindows = configuration.CameraServerCollection.SelectMany(cs => cs.CameraWindowConfig.CameraWindowCollection).ToList();
            RenderOrder = camWindows.OrderBy(cw => cw.DrawingOrder).Select(cw => cw.StreamIndex).ToList();

            foreach (var camServer in configuration.CameraServerCollection)
            {
                foreach (var camWindow in camServer.CameraWindowConfig.CameraWindowCollection)
                {
                    // A stream index that appears more than once gets a mesh only for its first
                    // window. Later windows with that index are skipped but still appear in
                    // RenderOrder.
                    if (Meshes.ContainsKey(camWindow.StreamIndex) == false)
                    {
                        var mesh = MeshFactory.CreateMesh();
                        var vertexBuffer = VertexBufferFactory.CreateVertexBuffer();
                        mesh.Vertices = vertexBuffer;
                        Meshes.Add(camWindow.StreamIndex, mesh);

                        // The mask value is clamped to 0..2 and cast to BlendMode. A missing value
                        // means 1.
                        mesh.Blend = (BlendMode)((camWindow.MaskValue.HasValue) ?
                            System.Math.Max(System.Math.Min(camWindow.MaskValue.Value, 2), 0) : 1);
                        var vertices = camWindow.MeshVertices.ToList();
                        vertexBuffer.glBegin(BeginMode.Quads);
                        vertexBuffer.glColor4f(1.0f, 1.0f, 1.0f, 1.0f);
                        bool firstTime = true;
                        IVertex v = null;
                        // Vertices are read four at a time as quads, so the count must be a
                        // multiple of four or ElementAt throws. A primitive restart separates each
                        // quad from the previous one, but none comes before the first.
                        for (int i = 0; i < vertices.Count; i += 4)
                        {
                            if (firstTime == false)
                            {
                                vertexBuffer.RestartPrimitive();
                            }
                            for (int j = i; j < i + 4; j++)
                            {
                                v = vertices.ElementAt(j);
                                // VerticalFlip mirrors S and HorizontalFlip mirrors T, as the code
                                // pairs them.
                                var s = camWindow.VerticalFlip ? 1.0f - v.S : v.S;
                                var t = camWindow.HorizontalFlip ? 1.0f - v.T : v.T;
                                vertexBuffer.glTexCoord2f(s, t);
                                vertexBuffer.glVertex3f(v.X, v.Y, v.Z);
                            }
                            firstTime = false;
                        }
                        vertexBuffer.glEnd();
                    }
                }
            }
            _qRollPitchYaw = QuaternionFromYawPitchRoll(GlobalRollPitchYaw.Z, GlobalRollPitchYaw.Y, GlobalRollPitchYaw.X);
        }

        /// <summary>
        /// Standard half-angle composition of yaw, pitch and roll into a quaternion. The angles go
        /// straight to Math.Sin and Math.Cos, so they are read as radians.
        /// </summary>
        public static Quaterniond QuaternionFromYawPitchRoll(
            double yaw,
            double pitch,
            double roll)
        {
            var orientation = Quaterniond.Identity;

            var halfRoll = roll * 0.5;
            var sinRoll = System.Math.Sin(halfRoll);
            var cosRoll = System.Math.Cos(halfRoll);
            var halfPitch = pitch * 0.5;
            var sinPitch = System.Math.Sin(halfPitch);
            var cosPitch = System.Math.Cos(halfPitch);
            var halfYaw = yaw * 0.5;
            var sinYaw = System.Math.Sin(halfYaw);
            var cosYaw = System.Math.Cos(halfYaw);
            orientation.X = (cosYaw * sinPitch) * cosRoll + (sinYaw * cosPitch) * sinRoll;
            orientation.Y = (sinYaw * cosPitch) * cosRoll - (cosYaw * sinPitch) * sinRoll;
            orientation.Z = (cosYaw * cosPitch) * sinRoll - (sinYaw * sinPitch) * cosRoll;
            orientation.W = (cosYaw * cosPitch) * cosRoll + (sinYaw * sinPitch) * sinRoll;

            return orientation;
        }
        #endregion IRenderStrategy

        #region ICanSetViewDirection

        public void SetViewDirection(double yaw, double pitch)
        {
            SetViewDirectionInternal(yaw, pitch);
            OnViewChanged();
        }

        /// <summary>
        /// Sets angles directly without the movement callback, so _pitchMovement and _up do not
        /// change. % keeps the sign: yaw -370 becomes -10, and pitch 200 becomes 20.
        /// </summary>
        protected void SetViewDirectionInternal(double yaw, double pitch)
        {
            Yaw = (float)yaw % 360;
            Pitch = (float)pitch % 180;
            _target = Utils.OpenGL.OpenGLUtils.CreateVector(Yaw, Pitch);
            CameraMatrix = Matrix4d.LookAt(_eye, _target, _up);
            ModelView = RotationMatrix * CameraMatrix;
        }
        #endregion ICanSetViewDirection

        public IPair<double, double> GetYawPitchFromScreenXY(int x, int y)
        {
            // Window Y runs downward while GL viewport Y runs upward, so y is mirrored against the
            // control height.
            var screenPos = new Vector2d(x, _controlSize.Height - y);
            // Unprojects with CameraMatrix alone, so the returned angles ignore RotationMatrix and
            // are relative to the viewer, not the global orientation.
            var intersect = Utils.OpenGL.OpenGLUtils.UnProject(
                 Projection,
                 CameraMatrix,
                 ViewPort,
                 screenPos);
            // Dropping W and normalizing turns the unprojected point into a unit direction from
            // the eye.
            intersect.W = 0;
            intersect.Normalize();
            var pitch = System.Math.Asin(intersect.Y);
            // Yaw is negated to match the sign convention of GetViewDirection. Results are
            // converted to degrees.
            var yaw = -System.Math.Atan2(intersect.X, intersect.Z);
            // A degenerate direction yields NaN from normalization or Asin, and the caller then
            // gets null instead of angles.
            if (double.IsNaN(pitch) || double.IsNaN(yaw))
            {
                return null;
            }
            return new Data.Types.Pair<double, double>(yaw * 180 / System.Math.PI, pitch * 180 / System.Math.PI);
        }


        /// <summary>
        /// Rebuilds the global rotation and then appends the correction, so calls do not
        /// accumulate: each one replaces the previous correction and any SetRotation result. Pitch
        /// is reduced modulo 90 and yaw modulo 360, and roll is used as given.
        /// </summary>
        public void CorrectYawPitchRoll(double yaw, double pitch, double roll)
        {
            CorrectionRollPitchYaw = new Vector3d(roll, pitch % 90, yaw % 360);
            var preRot = Matrix4d.CreateRotationY(GlobalRollPitchYaw.Z * System.Math.PI / 180.0f);
            var preRotInv = Matrix4d.CreateRotationY(GlobalRollPitchYaw.Z * -System.Math.PI / 180.0f);
            var rotX = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitX, preRotInv), -GlobalRollPitchYaw.Y * System.Math.PI / 180.0f);
            var rotZ = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitZ, Matrix4d.Invert(Matrix4d.Mult(rotX, preRot))), -GlobalRollPitchYaw.X * System.Math.PI / 180.0f);

            RotationMatrix = Matrix4d.Mult(Matrix4d.Mult(rotZ, Matrix4d.Mult(rotX, preRot)),
                                           Utils.OpenGL.OpenGLUtils.CreateRotationMatrixDegrees(CorrectionRollPitchYaw.X, CorrectionRollPitchYaw.Y, CorrectionRollPitchYaw.Z));
            ModelView = RotationMatrix * CameraMatrix;

        }

        public void SetTranslate(float x, float y, float z)
        {
            _translate = new Vector3(x, y, z);
        }

        /// <summary>
        /// Combines the global rotation with an external orientation, converted by
        /// RightHandRule.ToOpenGL. Like CorrectYawPitchRoll, it replaces any earlier correction.
        /// </summary>
        public void SetRotation(OpenTK.Quaterniond q)
        {
            var preRot = Matrix4d.CreateRotationY(GlobalRollPitchYaw.Z * System.Math.PI / 180.0f);
            var preRotInv = Matrix4d.CreateRotationY(GlobalRollPitchYaw.Z * -System.Math.PI / 180.0f);
            var rotX = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitX, preRotInv), -GlobalRollPitchYaw.Y * System.Math.PI / 180.0f);
            var rotZ = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitZ, Matrix4d.Invert(Matrix4d.Mult(rotX, preRot))), -GlobalRollPitchYaw.X * System.Math.PI / 180.0f);

            var yawPitchRoll = RightHandRule.ToOpenGL(Matrix4d.Rotate(q));

            RotationMatrix = Matrix4d.Mult(Matrix4d.Mult(rotZ, Matrix4d.Mult(rotX, preRot)), yawPitchRoll);
            ModelView = RotationMatrix * CameraMatrix;
        }

        #region CameraControl
        /// <summary>
        /// Applies orientation commands before lens commands and reports success in every case.
        /// </summary>
        public override bool SetCameraControl(ICameraControl control)
        {
            Orientations(control.Orienations);
            Lenses(control.Lenses);
            return true;
        }

        /// <summary>
        /// A quantity above 0.5 selects flip movement, and anything else selects continuous
        /// movement.
        /// </summary>
        private SphericalMovementCallback FlipY(double Quantity)
        {
            return (Quantity > 0.5) ? new SphericalMovementCallback(FlipMovement) : new SphericalMovementCallback(ContinuousMovement);
        }

        /// <summary>
        /// Maps a command quantity to a sign: above 0.5 gives POSITIVE, otherwise NEGATIVE.
        /// </summary>
        private DIRECTION DirectionFlip(double input)
        {
            return input > 0.5 ? DIRECTION.POSITIVE : DIRECTION.NEGATIVE;
        }

        /// <summary>
        /// Normalized commands step the view through the movement callback using the sensitivity
        /// and zoom-scaled amplifiers. Degree commands write Yaw or Pitch directly, with no
        /// wrapping or pole handling. Other units are ignored. The camera matrices are rebuilt and
        /// ViewChanged is raised once, after all commands have run.
        /// </summary>
        private void Orientations(IEnumerable<IOrientation> orientations)
        {
            float[] newPositions = null;

            foreach (IOrientation orientationCommand in orientations)
            {
                if (orientationCommand.Units == Units.Normalized)
                {
                    switch (orientationCommand.Orientation)
                    {
                        case OrientationActions.DOWN:
                            newPositions = SphericalMovement(Yaw, Pitch, 0, -(int)_pitchDirection * fovAmplifierY(orientationCommand.Quantity));
                            Yaw = newPositions[0];
                            Pitch = newPositions[1];
                            break;
                        case OrientationActions.UP:
                            newPositions = SphericalMovement(Yaw, Pitch, 0, (int)_pitchDirection * fovAmplifierY(orientationCommand.Quantity));
                            Yaw = newPositions[0];
                            Pitch = newPositions[1];
                            break;
                        case OrientationActions.LEFT:
                            // LEFT and DOWN negate the step, and the INVERTED_X/Y sign applies on
                            // top.
                            newPositions = SphericalMovement(Yaw, Pitch, -(int)_yawDirection * fovAmplifierX(orientationCommand.Quantity), 0);
                            Yaw = newPositions[0];
                            Pitch = newPositions[1];
                            break;
                        case OrientationActions.RIGHT:
                            newPositions = SphericalMovement(Yaw, Pitch, (int)_yawDirection * fovAmplifierX(orientationCommand.Quantity), 0);
                            Yaw = newPositions[0];
                            Pitch = newPositions[1];
                            break;
                        case OrientationActions.SENSITIVITY_X:
                            // Sensitivity 0.5 restores the default step of 20 degrees.
                            _move_degrees_x = MAX_MOVE_DEGREES * (float)orientationCommand.Quantity;
                            break;
                        case OrientationActions.SENSITIVITY_Y:
                            _move_degrees_y = MAX_MOVE_DEGREES * (float)orientationCommand.Quantity;
                            break;
                        case OrientationActions.INVERTED_X:
                            _yawDirection = DirectionFlip(orientationCommand.Quantity);
                            break;
                        case OrientationActions.INVERTED_Y:
                            _pitchDirection = DirectionFlip(orientationCommand.Quantity);
                            break;
                        case OrientationActions.FLIP_Y:
                            SphericalMovement = FlipY(orientationCommand.Quantity);
                            break;
                    }
                }
                else if (orientationCommand.Units == Units.Degree)
                {
                    switch (orientationCommand.Orientation)
                    {
                        case OrientationActions.YAW:
                            switch (orientationCommand.Offset)
                            {
                                case OffsetTypes.ABSOLUTE:
                                    Yaw = (float)orientationCommand.Quantity;
                                    break;
                                case OffsetTypes.RELATIVE:
                                    Yaw += (float)orientationCommand.Quantity;
                                    break;
                            }
                            break;
                        case OrientationActions.PITCH:
                            switch (orientationCommand.Offset)
                            {
                                case OffsetTypes.ABSOLUTE:
                                    Pitch = (float)orientationCommand.Quantity;
                                    break;
                                case OffsetTypes.RELATIVE:
                                    Pitch += (float)orientationCommand.Quantity;
                                    break;
                            }
                            break;
                    }
                }
            }
            _target = Utils.OpenGL.OpenGLUtils.CreateVector(Yaw, Pitch);
            CameraMatrix = Matrix4d.LookAt(_eye, _target, _up);
            ModelView = RotationMatrix * CameraMatrix;
            OnViewChanged();
        }

        private float fovAmplifierX(double Quantity)
        {
            return _move_degrees_x * fovAmplifier(Quantity);
        }

        private float fovAmplifierY(double Quantity)
        {
            return _move_degrees_y * fovAmplifier(Quantity);
        }

        /// <summary>
        /// Scales moves by the current zoom so that narrow views step more finely. Example: at
        /// vertical FOV 90, quantity 1 and sensitivity 20, a move is 20 × 90 / 159 ≈ 11.3 degrees.
        /// </summary>
        private float fovAmplifier(double Quantity)
        {
            return _fovVertical / (MAX_FOV - 1.0f) * (float)Quantity;
        }

        /// <summary>
        /// Only normalized lens commands are handled. ZOOM_WIDE widens the FOV and ZOOM_TELE
        /// narrows it by the same sensitivity-scaled amount.
        /// </summary>
        private void Lenses(IEnumerable<ILens> lenses)
        {
            foreach (ILens lensCommand in lenses)
            {
                if (lensCommand.Units == Units.Normalized)
                {
                    switch (lensCommand.LensAction)
                    {
                        case LensActions.ZOOM_WIDE:
                            ZoomDelta((float)lensCommand.Quantity);
                            break;
                        case LensActions.ZOOM_TELE:
                            ZoomDelta(-(float)lensCommand.Quantity);
                            break;
                        case LensActions.ZOOM_SENSITIVITY:
                            _move_fov = MAX_MOVE_FOV * (float)lensCommand.Quantity;
                            break;
                    }
                }
            }
        }

        #endregion CameraControl
    }
}
