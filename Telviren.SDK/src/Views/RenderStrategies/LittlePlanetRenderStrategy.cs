/*
 * Shows a multi-camera panorama in one of two modes, chosen by _renderSphericalOrStereographic.
 * When the flag is true, Render draws each camera mesh in 3D with a perspective projection and a
 * look-at camera. When it is false (the default), PreRender flattens every camera mesh into a
 * yaw/pitch image inside an off-screen framebuffer texture, and Render then draws that texture on
 * one quad through the "StereoGraphic" shader. Setting RenderConfiguration rebuilds both mesh sets
 * and the off-screen objects. SetViewPort rebuilds both projections from the current fields of
 * view. Drag, Zoom and SetCameraControl update the Yaw, Pitch and field-of-view state that both
 * modes read.
 */
namespace Telviren.SDK.Views.RenderStrategies
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using Telviren.SDK.Data.Types;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Camera;
    using Telviren.SDK.Interfaces.Enumerations;
    using Telviren.SDK.Utils;
    using Telviren.SDK.Utils.OpenGL;

    using OpenTK;
    using OpenTK.Graphics.OpenGL;

    using Size = System.Drawing.Size;
    using TextureTarget = OpenTK.Graphics.OpenGL.TextureTarget;

    /// <summary>
    /// Implements zoom, drag and mode switching. Zoom only changes field-of-view fields, so the
    /// projections pick up a new zoom only on the next SetViewPort call.
    /// </summary>
    public class LittlePlanetRenderStrategy : RenderStrategyBase, ICanZoom, ICanDrag, ICanSwitch
    {
        /// <summary>
        /// Multiply degrees by this to get radians; CalculateHorizontalFieldOfView divides by it to
        /// convert radians back to degrees.
        /// </summary>
        private const float TO_RADIANS = (float) System.Math.PI / 180f;

        /// <summary>
        /// Upper bound for the little-planet vertical angle. It can go past 180 because it only
        /// sets the extent of an orthographic projection in radians, not a perspective angle.
        /// MAX_FOV bounds the perspective angle.
        /// </summary>
        private const float MAX_FOV_LITTLEPLANET = 900f;
        private const float MAX_FOV = 160f;
        private const float MIN_FOV = 1f;

        /// <summary>
        /// Near and far clip distances for the perspective projection built in SetViewPort.
        /// </summary>
        private const float ZNear = 0.1f;
        private const float ZFar = 500f;

        /// <summary>
        /// Full-scale zoom step: a ZOOM_SENSITIVITY quantity of 0.5 gives 10, the starting value of
        /// _move_fov.
        /// </summary>
        private const float MAX_MOVE_FOV = 20f;

        /// <summary>
        /// Full-scale movement per normalized input, and also the side length of the quad that
        /// shows the little-planet texture.
        /// </summary>
        private const float MAX_MOVE_DEGREES = 40f;

        /// <summary>
        /// Set to (-20, -20, 40, 40) in the constructor, so the quad's corners run from -20 to 20
        /// on both axes.
        /// </summary>
        private readonly System.Drawing.RectangleF _littePlanetSize;

        /// <summary>
        /// Takes the current yaw and pitch plus deltas in degrees and returns a two-element array
        /// [newYaw, newPitch].
        /// </summary>
        private delegate float[] SphericalMovementCallback(float yawIn, float pitchIn, float yawDelta, float pitchDelta);

        /// <summary>
        /// Starts as ContinuousMovement; a FLIP_Y orientation swaps it for FlipMovement and back.
        /// </summary>
        private SphericalMovementCallback SphericalMovement;

        /// <summary>
        /// The values are cast to int and used as +1/-1 multipliers on movement deltas.
        /// </summary>
        private enum DIRECTION
        {
            NEGATIVE = -1,
            POSITIVE = 1
        }

        #region Fields

        /// <summary>
        /// Sign applied to LEFT/RIGHT and UP/DOWN steps; set by INVERTED_X and INVERTED_Y input.
        /// </summary>
        private DIRECTION _yawDirection = DIRECTION.POSITIVE;
        private DIRECTION _pitchDirection = DIRECTION.POSITIVE;

        /// <summary>
        /// Sign applied to every pitch delta. It flips each time pitch passes a pole, so after
        /// passing over the top the same input moves the view back down the far side.
        /// </summary>
        private DIRECTION _pitchMovement = DIRECTION.POSITIVE;

        /// <summary>
        /// The eye stays at the origin. The target starts along +Z and is recomputed from Yaw and
        /// Pitch. The up vector is negated by ContinuousMovement at each pole crossing.
        /// </summary>
        private Vector3d _eye = new Vector3d(0, 0, 0);
        private Vector3d _target = new Vector3d(0, 0, 1);
        private Vector3d _up = new Vector3d(0, 1, 0);

        private Vector3 _translate = new Vector3(0f, 0f, 0f);

        /// <summary>
        /// Perspective angles used by the spherical view and by drag and movement scaling.
        /// </summary>
        private float _fovVertical = 90f;
        private float _fovHorizontal = 90f;

        /// <summary>
        /// Little-planet angles in degrees. After SetViewPort they set the orthographic extents, in
        /// radians, around the stereographic quad.
        /// </summary>
        private float _fovVerticalLittleplanet = 90f;
        private float _fovHorizontalLittleplanet = 90f;

        private float _aspectRatio = 1f;

        /// <summary>
        /// Amount ZoomDelta and ZoomInternal add per unit of zoom; the little-planet angle moves
        /// ten times as far.
        /// </summary>
        private float _move_fov = 10f;

        /// <summary>
        /// Degrees moved per normalized orientation quantity before scaling by the current field of
        /// view.
        /// </summary>
        private float _move_degrees_x = 20f;
        private float _move_degrees_y = 20f;

        private IRenderConfiguration<int> _iRenderConfiguration;

        /// <summary>
        /// Last non-empty control size; Drag and CalculateHorizontalFieldOfView divide by it.
        /// </summary>
        private Size _controlSize;

        /// <summary>
        /// Left, top, right and bottom of the quad, (-20, -20, 20, 20), passed to the shader as the
        /// "zoom" uniform.
        /// </summary>
        private readonly Vector4 _littePlanetZoom;

        /// <summary>
        /// Stays 0x0 unless CreateOffScreenBuffer finds a new enough OpenGL version.
        /// </summary>
        private Size _offScreenRenderSize = new Size(0, 0);

        /// <summary>
        /// True draws the 3D spherical meshes directly. False, the default, draws the stereographic
        /// view from the off-screen texture.
        /// </summary>
        private bool _renderSphericalOrStereographic;

        /// <summary>
        /// OpenGL object names; zero means not yet created. CreateOffScreenBuffer creates each one
        /// once, and Dispose deletes them and sets them back to zero.
        /// </summary>
        private uint _renderTexture;

        private uint _frameBuffer;

        private uint _renderBuffer;


        /// <summary>
        /// Maps yaw -180..180 across the width and pitch -90..90 across the height of the
        /// off-screen texture, matching the degrees written by ConvertToEquirectangularVertex.
        /// </summary>
        private Matrix4 _offScreenProjection = Matrix4.CreateOrthographicOffCenter(-180f, 180f, -90f, 90f, -1f, 1f);

        /// <summary>
        /// Replaced on every SetViewPort call with extents taken from the little-planet field of
        /// view.
        /// </summary>
        private Matrix4 _littleplanetProjection = Matrix4.CreateOrthographicOffCenter(System.Convert.ToSingle(System.Math.PI / 2f), System.Convert.ToSingle(System.Math.PI / 2f), System.Convert.ToSingle(-System.Math.PI / 2f), System.Convert.ToSingle(System.Math.PI / 2f), -1f, 1f);

        /// <summary>
        /// The single textured quad drawn in stereographic mode, built once in
        /// CreateOffScreenBuffer.
        /// </summary>
        private IVertexBuffer _offScreenRenderVertexbuffer;
        #endregion

        /// <summary>
        /// Look-at matrix rebuilt after each Drag and Orientations call; ModelView is
        /// RotationMatrix times this.
        /// </summary>
        public Matrix4d CameraMatrix { get; set; } 

        public Matrix4d RotationMatrix { get; set; }

        /// <summary>
        /// Flattened yaw/pitch copies of the camera meshes, keyed by the same stream index as
        /// Meshes.
        /// </summary>
        private IDictionary<int, IMesh> LittlePlanetMeshes
        {
            get;
            set;
        }

        /// <summary>
        /// Lateral offset in degrees
        /// </summary>
        public float Yaw
        {
            get;
            private set;
        }

        /// <summary>
        /// Vertical offset in degrees
        /// </summary>
        public float Pitch
        {
            get;
            private set;
        }

        /// <summary>
        /// Roll offset in degrees.
        /// </summary>
        public float Roll
        {
            get;
            private set;
        }

        /// <summary>
        /// Horizontal View Angle in degrees
        /// </summary>
        public float HFov
        {
            get
            {
                return this._fovHorizontal;
            }
        }

        /// <summary>
        /// Vertical View Angle in degrees
        /// </summary>
        public float VFov
        {
            get
            {
                return this._fovVertical;
            }
        }

        /// <summary>
        /// Starts with continuous pole crossing and identity matrices. Until SetViewPort runs, the
        /// control size is zero.
        /// </summary>
        public LittlePlanetRenderStrategy()
            : base()
        {
            this.SphericalMovement = ContinuousMovement;
            CameraMatrix = Matrix4d.Identity;
            RotationMatrix = Matrix4d.Identity;
            Projection = Matrix4d.Identity;
            ModelView = Matrix4d.Identity;

            this.LittlePlanetMeshes = new Dictionary<int, IMesh>();
            // With MAX_MOVE_DEGREES 40 this is x = -20, y = -20, width 40, height 40, so Right and
            // Bottom are 20.
            this._littePlanetSize = new RectangleF(-MAX_MOVE_DEGREES / 2, -MAX_MOVE_DEGREES / 2, MAX_MOVE_DEGREES, MAX_MOVE_DEGREES);
            this._littePlanetZoom = new Vector4(this._littePlanetSize.Left, this._littePlanetSize.Top, this._littePlanetSize.Right, this._littePlanetSize.Bottom);
        }

        /// <summary>
        /// Runs the off-screen pass only in stereographic mode and only after the framebuffer
        /// exists. It leaves the default framebuffer bound again when done.
        /// </summary>
        public override void PreRender()
        {
            if (!_renderSphericalOrStereographic && _frameBuffer > 0)
            {
                //Deactivate shader for generate off-screen panoramic view.
                if (ShaderProgram != null) ShaderProgram.Deactivate();

                //Bind frame buffer.
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, _frameBuffer);

                //Setting viewport.
                GL.Viewport(0, 0, _offScreenRenderSize.Width, _offScreenRenderSize.Height);

                //Clear both color and depth.
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

                //Load camera projection and model view.
                //Setting orthogonal projection.
                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();
                GL.LoadMatrix(ref _offScreenProjection);

                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadIdentity();

                //Render every mesh with pace and mask.
                foreach (int id in RenderOrder)
                {
                    // Copies mask and material from the matching spherical mesh on every frame, so
                    // the flattened mesh samples the same current camera image.
                    LittlePlanetMeshes[id].Mask = Meshes[id].Mask;
                    LittlePlanetMeshes[id].Material = Meshes[id].Material;
                    // Draws each mesh at offsets -360, 0 and +360. Quads shifted past ±180 by the
                    // seam fixes, and yaw values down to -270, still land inside the -180..180
                    // window. For example, a quad spanning 170..190 is drawn again at -190..-170
                    // to fill the left edge.
                    for (int pace = -1; pace <= 1; pace++)
                        RenderCamID(LittlePlanetMeshes[id], pace * 360d);
                }

                //Unbind frame buffer.
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
            }
        }

        /// <summary>
        /// Renders to the control's viewport. It uses either the 3D meshes or the off-screen
        /// texture, depending on the mode flag.
        /// </summary>
        public override void Render()
        {
            //Set the view port.
            GL.Viewport((int)base.ViewPort.X, (int)base.ViewPort.Y, (int)base.ViewPort.Z, (int)base.ViewPort.W);

            // Spherical mode uses the perspective Projection and the look-at ModelView built by
            // SetViewPort, Drag and Orientations.
            if (_renderSphericalOrStereographic)
            {
                //Deactivate shader for generate off-screen panoramic view.
                if (ShaderProgram != null) ShaderProgram.Deactivate();

                //Load camera projection and model view.
                var p = Projection;
                var m = ModelView;

                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();
                GL.LoadMatrix(ref p);

                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadIdentity();
                GL.LoadMatrix(ref m);

                // The push and pop keep any mesh-level matrix changes from leaking past this pass.
                GL.PushMatrix();

                //Render every mesh with pace and mask.
                foreach (int id in RenderOrder)
                    Meshes[id].Render();

                GL.PopMatrix();
            }
            else
            {
                // Both the quad and the shader exist only after CreateOffScreenBuffer passes its
                // version check; otherwise nothing is drawn in this mode.
                if (_offScreenRenderVertexbuffer != null && ShaderProgram != null)
                {
                    //Activate shader for generate littleplanet view.
                    ShaderProgram.Activate();
                    ShaderProgram.SetVec4f("zoom", _littePlanetZoom);
                    // Sends the view direction in radians with both signs inverted; for example,
                    // Yaw 90 and Pitch 0 give (-1.5708, 0).
                    ShaderProgram.SetVec2f("lookat", new Vector2(-(float)Yaw * TO_RADIANS, -(float)Pitch * TO_RADIANS));

                    //Load camera projection and model view.
                    //Setting orthogonal projection.
                    GL.MatrixMode(MatrixMode.Projection);
                    GL.LoadIdentity();
                    GL.LoadMatrix(ref _littleplanetProjection);

                    GL.MatrixMode(MatrixMode.Modelview);
                    GL.LoadIdentity();

                    // The off-screen texture is bound here and the shader's "panorama" sampler is
                    // pointed at texture unit 0 before the quad is drawn.
                    GL.Enable(EnableCap.Texture2D);
                    GL.BindTexture(TextureTarget.Texture2D, _renderTexture);
                    ShaderProgram.SetTexture("panorama", TextureUnit.Texture0);
                    _offScreenRenderVertexbuffer.Render();
                    GL.Disable(EnableCap.Texture2D);
                    GL.BindTexture(TextureTarget.Texture2D, 0);

                    ShaderProgram.Deactivate();
                }
            }
        }

        /// <summary>
        /// Draws one flattened mesh moved horizontally by offset degrees in the off-screen yaw
        /// space. The push and pop restore the identity modelview for the next copy.
        /// </summary>
        private void RenderCamID(IMesh mesh, double offset)
        {
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();
            GL.Translate(offset, 0.0, 0.0);
            mesh.Render();
            GL.PopMatrix();
        }

        /// <summary>
        /// Limits value to [min, max]; if min is greater than max the result is max.
        /// </summary>
        private static float Clamp(float value, float min, float max)
        {
            return System.Math.Min(max, System.Math.Max(min, value));
        }

        private static double Clamp(double value, double min, double max)
        {
            return System.Math.Min(max, System.Math.Max(min, value));
        }

        /// <summary>
        /// Chooses the mirrored projection when FlippedVertical is set.
        /// </summary>
        public override void SetViewPort(Size size)
        {
            if (!FlippedVertical)
                SetViewPortInternal(size);
            else
                SetViewPortYInverted(size);
        }

        /// <summary>
        /// Rebuilds the viewport, the perspective projection and the little-planet orthographic
        /// extents for a new control size.
        /// </summary>
        public void SetViewPortInternal(Size size)
        {
            // A size with zero area, such as 0x600, is ignored and all previous state is kept.
            if (size.Height * size.Width > 0)
            {
                _controlSize = size;
                base.ViewPort = new Vector4d(0, 0, size.Width, size.Height);
                GL.Viewport((int)base.ViewPort.X, (int)base.ViewPort.Y, (int)base.ViewPort.Z, (int)base.ViewPort.W);

                // For example, 800x600 gives an aspect of 1.333.
                _aspectRatio = (float)_controlSize.Width / _controlSize.Height;

                //(90f * PI)/180f = 1.57079633;
                base.Projection = Matrix4d.CreatePerspectiveFieldOfView(_fovVertical * 3.1415927f / 180f, _aspectRatio, ZNear, ZFar);
                // Horizontal angle derived from the vertical one and the new size, not scaled by
                // the aspect ratio directly.
                _fovHorizontal = CalculateHorizontalFieldOfView(_fovVertical);

                // In spherical mode the little-planet angles copy the perspective ones. Otherwise
                // the perspective angles follow the little-planet angle until it reaches MAX_FOV.
                // Above that, perspective stays at 160 and the little-planet extent becomes
                // square. For example, a little-planet angle of 300 gives ±2.618 radians on both
                // axes.
                if (_renderSphericalOrStereographic)
                {
                    _fovVerticalLittleplanet = _fovVertical;
                    _fovHorizontalLittleplanet = _fovHorizontal;
                }
                else
                {
                    if (_fovVerticalLittleplanet < MAX_FOV)
                    {
                        _fovHorizontalLittleplanet = CalculateHorizontalFieldOfView(_fovVerticalLittleplanet);
                        _fovVertical = _fovVerticalLittleplanet;
                        _fovHorizontal = _fovHorizontalLittleplanet;
                    }
                    else
                    {
                        _fovVertical = MAX_FOV;
                        _fovHorizontal = CalculateHorizontalFieldOfView(MAX_FOV);
                        _fovHorizontalLittleplanet = _fovVerticalLittleplanet;
                    }
                }

                //Setting orthogonal projection depending on littleplanet view.
                _littleplanetProjection = Matrix4.CreateOrthographicOffCenter(
                                                -(_fovHorizontalLittleplanet * TO_RADIANS) / 2f,
                                                (_fovHorizontalLittleplanet * TO_RADIANS) / 2f,
                                                -(_fovVerticalLittleplanet * TO_RADIANS) / 2f,
                                                (_fovVerticalLittleplanet * TO_RADIANS) / 2f,
                                                -1f,
                                                1f
                                            );
            }
        }

        /// <summary>
        /// Same as SetViewPortInternal, but the projection is mirrored in Y and the orthographic
        /// top and bottom are swapped, so both modes appear upside down compared with the
        /// non-flipped path.
        /// </summary>
        public override void SetViewPortYInverted(Size size)
        {
            if (size.Height * size.Width > 0)
            {
                _controlSize = size;
                base.ViewPort = new Vector4d(0, 0, size.Width, size.Height);
                GL.Viewport((int)base.ViewPort.X, (int)base.ViewPort.Y, (int)base.ViewPort.Z, (int)base.ViewPort.W);

                _aspectRatio = (float)_controlSize.Width / _controlSize.Height;

                Matrix4d P = Matrix4d.CreatePerspectiveFieldOfView(_fovVertical * System.Math.PI / 180, _aspectRatio, ZNear, ZFar);
                // Identity except for -1 on the Y axis, which negates Y coordinates.
                Matrix4d Y = new Matrix4d(
                    1, 0, 0, 0,
                    0, -1, 0, 0,
                    0, 0, 1, 0,
                    0, 0, 0, 1);

                base.Projection = P * Y;
                
                _fovHorizontal = CalculateHorizontalFieldOfView(_fovVertical);

                if (_renderSphericalOrStereographic)
                {
                    _fovVerticalLittleplanet = _fovVertical;
                    _fovHorizontalLittleplanet = _fovHorizontal;
                }
                else
                {
                    if (_fovVerticalLittleplanet < MAX_FOV)
                    {
                        _fovHorizontalLittleplanet = CalculateHorizontalFieldOfView(_fovVerticalLittleplanet);
                        _fovVertical = _fovVerticalLittleplanet;
                        _fovHorizontal = _fovHorizontalLittleplanet;
                    }
                    else
                    {
                        _fovVertical = MAX_FOV;
                        _fovHorizontal = CalculateHorizontalFieldOfView(MAX_FOV);
                        _fovHorizontalLittleplanet = _fovVerticalLittleplanet;
                    }
                }

                //Setting orthogonal projection depending on littleplanet view.
                _littleplanetProjection = Matrix4.CreateOrthographicOffCenter(
                                                -(_fovHorizontalLittleplanet * TO_RADIANS) / 2f,
                                                (_fovHorizontalLittleplanet * TO_RADIANS) / 2f,
                                                (_fovVerticalLittleplanet * TO_RADIANS) / 2f,
                                                -(_fovVerticalLittleplanet * TO_RADIANS) / 2f,
                                                -1f,
                                                1f
                                            );
            }
        }

        /// <summary>
        /// Finds the focal length in pixels from the vertical angle and control height, then the
        /// angle that length spans across the width. For 800x600 at 90 degrees: f = 300 / tan 45 =
        /// 300, and 2 * atan(400 / 300) = 106.26 degrees.
        /// </summary>
        private float CalculateHorizontalFieldOfView(float input)
        {
            double vangle = input * TO_RADIANS;
            double f = (_controlSize.Height / 2d) / System.Math.Tan(vangle / 2d);
            double hangle = 2d * System.Math.Atan2(_controlSize.Width / 2d, f);
            return (float)hangle / TO_RADIANS;
        }

        /// <summary>
        /// On a change to a different value, clears all meshes and sets up the off-screen objects
        /// before storing the new configuration. It then rebuilds meshes from the camera server
        /// configuration. This also runs when the new value is null.
        /// </summary>
        public override IRenderConfiguration<int> RenderConfiguration
        {
            get { return this._iRenderConfiguration; }
            set
            {
                if (value != _iRenderConfiguration)
                {
                    ClearRenderStrategy();
                    CreateOffScreenBuffer();

                    _iRenderConfiguration = value;
                    if (_iRenderConfiguration != null && _iRenderConfiguration.CameraServerConfiguration != null)
                    {
                        // The configuration's own handling runs before any mesh is built from it.
                        if (_iRenderConfiguration.ConfigurationLoaded) _iRenderConfiguration.HandleCameraServerConfiguration();

                        CreateAndSetMeshes(_iRenderConfiguration.CameraServerConfiguration);
                        // Masks go only to the spherical meshes; PreRender copies them to the
                        // flattened meshes each frame.
                        foreach (int id in Meshes.Keys)
                            if (_iRenderConfiguration.Masks.ContainsKey(id))
                                Meshes[id].Mask = _iRenderConfiguration.Masks[id];
                    }
                }
            }
        }

        /// <summary>
        /// Sets up the off-screen render target: a colour texture, a 16-bit depth renderbuffer, a
        /// framebuffer joining them, the display quad and the shader. Each OpenGL object is created
        /// only if its handle is still zero, so later calls reuse the existing ones at their
        /// original size.
        /// </summary>
        private void CreateOffScreenBuffer()
        {
            string version = GL.GetString(StringName.Version);
            // Reads the first and third characters of the version string; "3.3.0" gives major 3
            // and minor 3.
            int major = int.Parse(version[0].ToString());
            int minor = int.Parse(version[2].ToString());
            GL.Finish();

            // The check passes for "3.1" through "3.9" and for any major version above 3; "3.0" or
            // "2.1" skips all set-up.
            if ((major >= 3 && minor >= 1) || major > 3)
            {
                //Maximum width = 4096
                int[] maxTextureSize = new int[1];
                GL.GetInteger(GetPName.MaxTextureSize, maxTextureSize);
                GL.Finish();

                // Width is at most 4096 and height at most 2160 and at most half the maximum
                // texture size. A maximum of 16384 gives 4096x2160; a maximum of 4096 gives
                // 4096x2048.
                int width = System.Math.Min(4096, maxTextureSize[0]);
                int height = System.Math.Min(2160, (maxTextureSize[0] / 2));

                _offScreenRenderSize = new Size(width, height);

                // The stereographic shader is taken from the shared collection on every call, even
                // when the buffers already exist.
                ShaderProgram = ShaderCollection.GetValue("StereoGraphic");

                //Create a color texture for the panoramic view.
                if (_renderTexture == 0)
                {
                    GL.GenTextures(1, out _renderTexture);
                    GL.BindTexture(TextureTarget.Texture2D, _renderTexture);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)All.ClampToEdge);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)All.ClampToEdge);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)All.Linear);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)All.Linear);
                    // Allocates the texture storage at the off-screen size without uploading
                    // pixels; PreRender fills it.
                    GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba8, _offScreenRenderSize.Width, _offScreenRenderSize.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
                    GL.BindTexture(TextureTarget.Texture2D, 0);
                }

                //Create Frame buffer.
                if (_frameBuffer == 0)
                {
                    GL.GenFramebuffers(1, out _frameBuffer);
                    GL.BindFramebuffer(FramebufferTarget.Framebuffer, _frameBuffer);
                }

                //Create Renderbuffer.
                if (_renderBuffer == 0)
                {
                    GL.GenRenderbuffers(1, out _renderBuffer);
                    GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, _renderBuffer);
                    GL.RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferStorage.DepthComponent16, _offScreenRenderSize.Width, _offScreenRenderSize.Height);
                }

                //Attach Renderbuffer.
                if (_frameBuffer != 0)
                {
                    // Texture and renderbuffer are attached while the framebuffer is still bound,
                    // then the framebuffer is unbound so normal drawing targets the window.
                    GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, _renderTexture, 0);
                    GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthAttachment, RenderbufferTarget.Renderbuffer, _renderBuffer);

                    GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0); // Unbind framebuffer
                }

                if (_renderBuffer != 0)
                    GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0); // Unbind renderbuffer

                //Create the offscreen vertex buffer for the panoramic rendering.
                if (_offScreenRenderVertexbuffer == null)
                {
                    _offScreenRenderVertexbuffer = VertexBufferFactory.CreateVertexBuffer();

                    _offScreenRenderVertexbuffer.glBegin(BeginMode.Quads);
                    _offScreenRenderVertexbuffer.glColor4f(1f, 1f, 1f, 1f);
                    _offScreenRenderVertexbuffer.glTexCoord2f(0f, 0f); _offScreenRenderVertexbuffer.glVertex3f(this._littePlanetSize.Left, this._littePlanetSize.Top, 0f);
                    _offScreenRenderVertexbuffer.glTexCoord2f(0f, 1f); _offScreenRenderVertexbuffer.glVertex3f(this._littePlanetSize.Left, this._littePlanetSize.Bottom, 0f);
                    _offScreenRenderVertexbuffer.glTexCoord2f(1f, 1f); _offScreenRenderVertexbuffer.glVertex3f(this._littePlanetSize.Right, this._littePlanetSize.Bottom, 0f);
                    _offScreenRenderVertexbuffer.glTexCoord2f(1f, 0f); _offScreenRenderVertexbuffer.glVertex3f(this._littePlanetSize.Right, this._littePlanetSize.Top, 0f);
                    _offScreenRenderVertexbuffer.glEnd();
                }
            }
        }

        /// <summary>
        /// Disposes the vertex buffers of the flattened meshes and empties their dictionary, so
        /// CreateAndSetMeshes can add the same stream indices again.
        /// </summary>
        public override void ClearRenderStrategy()
        {
            base.ClearRenderStrategy();
            foreach (int id in LittlePlanetMeshes.Keys)
                LittlePlanetMeshes[id].Vertices.Dispose();
            LittlePlanetMeshes.Clear();
        }

        /// <summary>
        /// Set after the first Dispose so later calls return at once.
        /// </summary>
        bool _disposed = false;

        /// <summary>
        /// OpenGL objects and the quad are released only when disposing is true. Each handle is set
        /// to zero afterwards so nothing is deleted twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                //Delete framebuffer
                if (_frameBuffer != 0)
                {
                    GL.DeleteFramebuffers(1, ref _frameBuffer);
                    _frameBuffer = 0;
                }

                if (_renderTexture != 0)
                {
                    GL.DeleteTexture(_renderTexture);
                    _renderTexture = 0;
                }

                //Delete renderbuffer
                if (_renderBuffer != 0)
                {
                    GL.DeleteRenderbuffers(1, ref _renderBuffer);
                    _renderBuffer = 0;
                }

                if (_offScreenRenderVertexbuffer != null)
                {
                    _offScreenRenderVertexbuffer.Dispose();
                    _offScreenRenderVertexbuffer = null;
                }
            }

            base.Dispose(disposing);
            _disposed = true;
        }


        /**************************************************************************************/
        /**************************************************************************************/
        /********************************* EQUIRECTANGULAR + LittlePlanet ***********************************/
        /**************************************************************************************/
        /**************************************************************************************/
        private void CreateAndSetMeshes(ICameraServerConfiguration configuration)
        {
            double globalYaw = configuration.GlobalYaw != null ? (double)configuration.GlobalYaw : 0d;
            double globalPitch = configuration.GlobalPitch != null ? (double)configuration.GlobalPitch : 0d;
            double globalRoll = configuration.GlobalRoll != null ? (double)configuration.GlobalRoll : 0d;

            foreach (ICameraServer server in configuration.CameraServerCollection)
            {
                foreach (ICameraWindow cameraWindow in server.CameraWindowConfig.CameraWindowCollection.OrderBy(cw => cw.DrawingOrder))
                {
                    if (!Meshes.ContainsKey(cameraWindow.StreamIndex))
                    {
                        IMesh mesh = MeshFactory.CreateMesh();
                        IVertexBuffer vertexBuffer = VertexBufferFactory.CreateVertexBuffer();
                        mesh.Vertices = vertexBuffer;
                        Meshes.Add(cameraWindow.StreamIndex, mesh);
                        RenderOrder.Add(cameraWindow.StreamIndex);
                        // MaskValue is clamped to 0..2 and defaults to 1; for example 5 becomes 2
                        // and -3 becomes 0.
                        mesh.Blend = (BlendMode)(cameraWindow.MaskValue.HasValue ? System.Math.Max(System.Math.Min(cameraWindow.MaskValue.Value, 2), 0) : 1);

                        //Equirectangular
                        List<IVertex> meshVertices = cameraWindow.MeshVertices.ToList();

                        vertexBuffer.glBegin(BeginMode.Quads);
                        vertexBuffer.glColor4f(1f, 1f, 1f, 1f);

                        bool isFirst = true;
                        IVertex rotated = null;
                        for (int i = 0; i < meshVertices.Count; i = i + 4)
                        {
                            // Quads after the first are separated by RestartPrimitive inside the
                            // single glBegin/glEnd block.
                            if (!isFirst)
                            {
                                vertexBuffer.RestartPrimitive();
                            }

                            for (int j = i; j < i + 4; j++)
                            {
                                rotated = ApplyRotation(meshVertices.ElementAt(j), globalRoll, globalPitch, globalYaw);
                                // VerticalFlip mirrors S and HorizontalFlip mirrors T; an S of
                                // 0.25 becomes 0.75.
                                float s = cameraWindow.VerticalFlip ? 1.0f - rotated.S : rotated.S;
                                float t = cameraWindow.HorizontalFlip ? 1.0f - rotated.T : rotated.T;
                                vertexBuffer.glTexCoord2f(s, t);
                                vertexBuffer.glVertex3f(rotated.X, rotated.Y, rotated.Z);
                            }

                            isFirst = false;
                        }

                        vertexBuffer.glEnd();

                        //LittlePlanet
                        IMesh littleplanetMesh = MeshFactory.CreateMesh();
                        IVertexBuffer littleplanetvertexBuffer = VertexBufferFactory.CreateVertexBuffer();
                        littleplanetMesh.Vertices = littleplanetvertexBuffer;
                        LittlePlanetMeshes.Add(cameraWindow.StreamIndex, littleplanetMesh);

                        littleplanetvertexBuffer.glBegin(BeginMode.Quads);
                        littleplanetvertexBuffer.glColor4f(1f, 1f, 1f, 1f);

                        isFirst = true;

                        IVertex v0 = null, v1 = null, v2 = null, v3 = null;
                        for (int i = 0; i < meshVertices.Count; i = i + 4)
                        {
                            if (!isFirst)
                            {
                                littleplanetvertexBuffer.RestartPrimitive();
                            }

                            v0 = ApplyRotation(meshVertices.ElementAt(i), globalRoll, globalPitch, globalYaw);
                            v1 = ApplyRotation(meshVertices.ElementAt(i + 1), globalRoll, globalPitch, globalYaw);
                            v2 = ApplyRotation(meshVertices.ElementAt(i + 2), globalRoll, globalPitch, globalYaw);
                            v3 = ApplyRotation(meshVertices.ElementAt(i + 3), globalRoll, globalPitch, globalYaw);

                            // A quad whose XZ outline surrounds the Y axis contains a pole, and
                            // its yaw covers the whole circle, so it cannot be flattened as one
                            // rectangle. It is split instead into four pieces, each running from
                            // one edge to the pole.
                            if (filterTopBottomQuad(v0, v1, v2, v3))
                            {
                                IVertex zenith = new Vertex();
                                zenith.X = 0;
                                // Puts the pole on the Y axis at the same distance as v0; v0 at
                                // (3, 4, 0) gives (0, 5, 0). The sign is set after texture lookup
                                // because getTexcoords reads only X and Z.
                                zenith.Y = (float)System.Math.Sqrt(v0.X * v0.X + v0.Y * v0.Y + v0.Z * v0.Z);
                                zenith.Z = 0;

                                zenith = getTexcoords(v0, v1, v2, v3, zenith);

                                // A corner below the horizon means the quad holds the bottom pole.
                                if(v0.Y < 0) zenith.Y *= -1;

                                // Passing the pole as both remaining corners turns each edge into
                                // a wedge. Both pole copies convert to pitch ±90, so the wedge
                                // stretches along the top or bottom row of the flattened image.
                                ApplyEquirectangularTransformation(v0, v1, zenith, zenith, littleplanetvertexBuffer, cameraWindow);
                                isFirst = false;
                                littleplanetvertexBuffer.RestartPrimitive();
                                ApplyEquirectangularTransformation(v1, v2, zenith, zenith, littleplanetvertexBuffer, cameraWindow);
                                littleplanetvertexBuffer.RestartPrimitive();
                                ApplyEquirectangularTransformation(v2, v3, zenith, zenith, littleplanetvertexBuffer, cameraWindow);
                                littleplanetvertexBuffer.RestartPrimitive();
                                ApplyEquirectangularTransformation(v3, v0, zenith, zenith, littleplanetvertexBuffer, cameraWindow);
                            }
                            else
                            {
                                // Quads without a pole are flattened as a whole after seam
                                // correction.
                                ApplyEquirectangularTransformation(v0, v1, v2, v3, littleplanetvertexBuffer, cameraWindow);
                                isFirst = false;
                            }
                        }

                        littleplanetvertexBuffer.glEnd();
                    }
                }
            }

            // Drawing order in RenderOrder ends up sorted by stream index, not by DrawingOrder.
            RenderOrder = RenderOrder.OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Rotates a vertex by global yaw about Y, by pitch about the X axis turned back by the
        /// inverse yaw, and by roll about the Z axis turned back by the inverse of pitch and yaw.
        /// Angles are in degrees; 0.01745329251 is pi/180. A new vertex is returned with S and T
        /// unchanged, and the input is not modified.
        /// </summary>
        private static IVertex ApplyRotation(IVertex v, double roll = 0, double pitch = 0, double yaw = 0)
        {
            Vector3d rVer = new Vector3d((Double)v.X, (Double)v.Y, (Double)v.Z);

            Matrix4d RotationYaw = Matrix4d.CreateRotationY(yaw * 0.01745329251);
            Matrix4d yawInversed = Matrix4d.CreateRotationY(yaw * -0.01745329251);

            Matrix4d RotationPitch = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitX, yawInversed), -pitch * 0.01745329251);
            Matrix4d RotationRoll = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitZ, Matrix4d.Invert(RotationPitch * RotationYaw)), -roll * 0.01745329251);

            rVer = Vector3d.Transform(rVer, RotationRoll * RotationPitch * RotationYaw);

            return new Vertex((float)rVer.X, (float)rVer.Y, (float)rVer.Z, v.S, v.T);
        }

        /// <summary>
        /// Converts a quad to yaw/pitch degrees and undoes seam wraps, then writes its four corners
        /// with the window's texture flips. The converted corners are new objects, so the in-place
        /// shifts below never change the rotated vertices reused by the pole branch.
        /// </summary>
        private void ApplyEquirectangularTransformation(IVertex v0, IVertex v1, IVertex v2, IVertex v3, IVertexBuffer vertexbuffer, ICameraWindow cw)
        {
            v0 = ConvertToEquirectangularVertex(v0);
            v1 = ConvertToEquirectangularVertex(v1);
            v2 = ConvertToEquirectangularVertex(v2);
            v3 = ConvertToEquirectangularVertex(v3);

            // Moves corners by ±360 so no edge spans more than 180 degrees of yaw. For example, v0
            // at 170 and v3 at -175 differ by 345, so v0 becomes -190 beside v3. FixYawSpan runs
            // last and shifts v0 and v3 together if the top edge still spans too far.
            FixLeftSides(v0, v1, v2, v3);
            FixRightSides(v0, v1, v2, v3);
            FixYawSpan(v0, v1, v2, v3);

            float s = cw.VerticalFlip ? 1.0f - v0.S : v0.S;
            float t = cw.HorizontalFlip ? 1.0f - v0.T : v0.T;
            vertexbuffer.glTexCoord2f(s, t);
            vertexbuffer.glVertex3f(v0.X, v0.Y, v0.Z);

            s = cw.VerticalFlip ? 1.0f - v1.S : v1.S;
            t = cw.HorizontalFlip ? 1.0f - v1.T : v1.T;
            vertexbuffer.glTexCoord2f(s, t);
            vertexbuffer.glVertex3f(v1.X, v1.Y, v1.Z);

            s = cw.VerticalFlip ? 1.0f - v2.S : v2.S;
            t = cw.HorizontalFlip ? 1.0f - v2.T : v2.T;
            vertexbuffer.glTexCoord2f(s, t);
            vertexbuffer.glVertex3f(v2.X, v2.Y, v2.Z);

            s = cw.VerticalFlip ? 1.0f - v3.S : v3.S;
            t = cw.HorizontalFlip ? 1.0f - v3.T : v3.T;
            vertexbuffer.glTexCoord2f(s, t);
            vertexbuffer.glVertex3f(v3.X, v3.Y, v3.Z);
        }

        /// <summary>
        /// yaw = atan2(Z, X) - 90 and pitch = atan2(Y, horizontal radius), both in degrees. (0,0,1)
        /// gives yaw 0 and pitch 0; (1,0,0) gives yaw -90; (0,1,0) gives pitch 90. Yaw falls in
        /// -270..90, which the ±360 copies in PreRender cover.
        /// </summary>
        private IVertex ConvertToEquirectangularVertex(IVertex v)
        {
            double yaw = -90d + System.Math.Atan2(v.Z, v.X) * (180d / System.Math.PI);
            double c = System.Math.Sqrt(v.X * v.X + v.Z * v.Z);
            double pitch = System.Math.Atan2(v.Y, c) * (180d / System.Math.PI);

            return new Vertex((float)yaw, (float)pitch, 0, v.S, v.T);
        }

        //returns normal rectlinear texcoords for a point inside a quad
        private static IVertex getTexcoords(IVertex a, IVertex b, IVertex c, IVertex d, IVertex point)
        {
            // Uses barycentric weights in the XZ plane over triangle (a, d, b), then (c, d, b)
            // when the point is outside the first. The corner S/T values are blended with the same
            // weights. With a at the origin with S,T (0,0), d at X 1 with (1,0), b at Z 1 with
            // (0,1), the point (0.25, 0.25) gives S 0.25 and T 0.25.
            Vector2d p = new Vector2d(a.S, a.T);

            Vector2d u = new Vector2d(d.S - a.S, d.T - a.T);
            Vector2d v = new Vector2d(b.S - a.S, b.T - a.T);

            Vector2d pt = new Vector2d(d.X - a.X, d.Z - a.Z);
            Vector2d pu = new Vector2d(b.X - a.X, b.Z - a.Z);
            Vector2d pv = new Vector2d(point.X - a.X, point.Z - a.Z);

            double dot00 = Vector2d.Dot(pt, pt);
            double dot01 = Vector2d.Dot(pt, pu);
            double dot02 = Vector2d.Dot(pt, pv);
            double dot11 = Vector2d.Dot(pu, pu);
            double dot12 = Vector2d.Dot(pu, pv);

            // Corners that are collinear in XZ make this denominator zero, so the weights become
            // infinite or NaN.
            double invDenom = 1.0 / (dot00 * dot11 - dot01 * dot01);
            double uu = (dot11 * dot02 - dot01 * dot12) * invDenom;
            double vv = (dot00 * dot12 - dot01 * dot02) * invDenom;

            if (!(uu >= 0 && vv >= 0 && (uu + vv < 1)))
            {
                p = new Vector2d(c.S, c.T);

                u = new Vector2d(d.S - c.S, d.T - c.T);
                v = new Vector2d(b.S - c.S, b.T - c.T);

                pt = new Vector2d(d.X - c.X, d.Z - c.Z);
                pu = new Vector2d(b.X - c.X, b.Z - c.Z);
                pv = new Vector2d(point.X - c.X, point.Z - c.Z);

                dot00 = Vector2d.Dot(pt, pt);
                dot01 = Vector2d.Dot(pt, pu);
                dot02 = Vector2d.Dot(pt, pv);
                dot11 = Vector2d.Dot(pu, pu);
                dot12 = Vector2d.Dot(pu, pv);

                invDenom = 1.0 / (dot00 * dot11 - dot01 * dot01);
                uu = (dot11 * dot02 - dot01 * dot12) * invDenom;
                vv = (dot00 * dot12 - dot01 * dot02) * invDenom;
            }

            // Writes the interpolated S and T into point and returns that same object.
            point.S = (float)(p.X + u.X * uu + v.X * vv);
            point.T = (float)(p.Y + u.Y * uu + v.Y * vv);

            return point;
        }

        // Checks whether the zenith point lies inside the polygon
        private static bool filterTopBottomQuad(IVertex v0, IVertex v1, IVertex v2, IVertex v3)
        {
            // Uses X and Z only, so the same test finds either pole; the caller decides top or
            // bottom from v0.Y.
            IVertex poleZenith = new Vertex(0, 0, 0, 0, 0);
            bool zenithInside = false;

            IVertex[] polygon = { v0, v1, v2, v3 };
            // Even-odd ray cast from the origin along +X. Each edge that crosses Z = 0 to the
            // right of the origin toggles the result. A square with corners at (±1, ±1) crosses at
            // X = 1 and X = -1, and only the first counts, so the result is inside.
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                if (((polygon[i].Z > poleZenith.Z) != (polygon[j].Z > poleZenith.Z)) &&
                    (poleZenith.X < ((polygon[j].X - polygon[i].X) * (poleZenith.Z - polygon[i].Z) / (polygon[j].Z - polygon[i].Z) + polygon[i].X)))
                {
                    zenithInside = !zenithInside;
                }
            }

            return zenithInside;
        }

        /// <summary>
        /// Checks the left edge v0–v3 and shifts only v0 by 360 toward v3.
        /// </summary>
        private static void FixLeftSides(IVertex v0, IVertex v1, IVertex v2, IVertex v3)
        {
            if (TooWide(v0.X, v3.X))
            {
                int change = v0.X > v3.X ? -1 : 1;
                v0.Transpose(change * 360f, 0f, 0f);
            }
        }

        /// <summary>
        /// Checks the right edge v1–v2 and shifts only v1 by 360 toward v2.
        /// </summary>
        private static void FixRightSides(IVertex v0, IVertex v1, IVertex v2, IVertex v3)
        {
            if (TooWide(v1.X, v2.X))
            {
                int change = v1.X > v2.X ? -1 : 1;
                v1.Transpose(change * 360f, 0f, 0f);
            }
        }

        /// <summary>
        /// Checks the top edge v0–v1 and moves v0 and v3 together, keeping the left edge intact.
        /// </summary>
        private static void FixYawSpan(IVertex v0, IVertex v1, IVertex v2, IVertex v3)
        {
            if (TooWide(v0.X, v1.X))
            {
                if (v0.X > v1.X)
                {
                    v0.Transpose(-360f, 0f, 0f);
                    v3.Transpose(-360f, 0f, 0f);
                }
                else
                {
                    v0.Transpose(360f, 0f, 0f);
                    v3.Transpose(360f, 0f, 0f);
                }
            }

        }

        /// <summary>
        /// More than 180 degrees apart means the shorter way between the two yaws crosses the ±180
        /// seam.
        /// </summary>
        private static bool TooWide(float x, float y)
        {
            return System.Math.Abs(x - y) > 180d;
        }

        /*****************************************************************/
        /*********************[[ Movements ]]***********************/
        /*****************************************************************/
        #region Movements
        private DIRECTION DirectionFlip(DIRECTION input)
        {
            return (input == DIRECTION.NEGATIVE) ? DIRECTION.POSITIVE : DIRECTION.NEGATIVE;
        }

        /// <summary>
        /// Pitch past a pole is reflected back, yaw turns 180 degrees and later pitch deltas are
        /// reversed. Unlike ContinuousMovement, the up vector is left unchanged. Pitch 80 plus 20
        /// is 100, and 100 % 90 = 10, so pitch becomes 80. Pitch -80 minus 20 gives -10 as the
        /// remainder, so pitch becomes -80. Yaw is wrapped once, so 170 + 20 gives -170.
        /// </summary>
        private float[] FlipMovement(float yawIn, float pitchIn, float yawDelta, float pitchDelta)
        {
            float[] result = { 0f, 0f };

            int pitchchange = (int)_pitchMovement;

            if (pitchIn + pitchchange * pitchDelta < -90f)
            {
                result[1] = -90f - (pitchIn + pitchchange * pitchDelta) % 90f;
                _pitchMovement = DirectionFlip(_pitchMovement);
                yawIn += 180f;
            }
            else if (pitchIn + pitchchange * pitchDelta > 90f)
            {
                result[1] = 90f - (pitchIn + pitchchange * pitchDelta) % 90f;
                _pitchMovement = DirectionFlip(_pitchMovement);
                yawIn += 180f;
            }
            else
            {
                result[1] = pitchIn + pitchchange * pitchDelta;
            }

            if (yawIn + yawDelta > 180f)
            {
                result[0] = yawIn + yawDelta - 360f;
            }
            else if (yawIn + yawDelta < -180f)
            {
                result[0] = yawIn + yawDelta + 360f;
            }
            else
            {
                result[0] = yawIn + yawDelta;
            }

            return result;
        }

        /// <summary>
        /// Same pole reflection and yaw wrap as FlipMovement, but the up vector is negated as well.
        /// The look-at camera then keeps turning over the pole instead of turning around.
        /// </summary>
        private float[] ContinuousMovement(float yawIn, float pitchIn, float yawDelta, float pitchDelta)
        {
            float[] result = { 0f, 0f };

            int pitchchange = (int)_pitchMovement;

            if (pitchIn + pitchchange * pitchDelta < -90f)
            {
                result[1] = -90f - (pitchIn + pitchchange * pitchDelta) % 90f;
                _pitchMovement = DirectionFlip(_pitchMovement);
                _up *= -1f;
                yawIn += 180f;
            }
            else if (pitchIn + pitchchange * pitchDelta > 90f)
            {
                result[1] = 90f - (pitchIn + pitchchange * pitchDelta) % 90f;
                _pitchMovement = DirectionFlip(_pitchMovement);
                _up *= -1f;
                yawIn += 180f;
            }
            else
            {
                result[1] = pitchIn + pitchchange * pitchDelta;
            }

            if (yawIn + yawDelta > 180f)
            {
                result[0] = yawIn + yawDelta - 360f;
            }
            else if (yawIn + yawDelta < -180f)
            {
                result[0] = yawIn + yawDelta + 360f;
            }
            else
            {
                result[0] = yawIn + yawDelta;
            }

            return result;
        }
        #endregion /*[[ Movements ]]*/


        /*****************************************************************/
        /*********************[[ LittlePlanetRenderStrategy :: ICanDrag ]]***********************/
        /*****************************************************************/
        #region ICanDrag Impl

        public void Drag(int deltaX, int deltaY)
        {
            var deltaDegreeX = (_fovHorizontal * deltaX / _controlSize.Width);
            var deltaDegreeY = (_fovVertical * deltaY / _controlSize.Height);

            float[] angles = SphericalMovement(this.Yaw, this.Pitch, deltaDegreeX, -deltaDegreeY);
            this.Yaw = angles[0];
            this.Pitch = angles[1];

            this._target = OpenGLUtils.CreateVector(this.Yaw, this.Pitch);

            this.CameraMatrix = Matrix4d.LookAt(this._eye, this._target, this._up);

            this.ModelView = this.RotationMatrix * this.CameraMatrix;
        }

        #endregion /*[[ ICanDrag :: IDragStrategy ]]*/

        /*****************************************************************/
        /*********************[[ LittlePlanetRenderStrategy :: ICanZoom ]]***********************/
        /*****************************************************************/
        #region ICanZoom Impl

        public void Zoom(int delta)
        {
            var fov_calc = _fovVertical - delta / 100f;
            var fov_calc_lp = _fovVerticalLittleplanet - delta / 10;

            _fovVertical = System.Math.Min(System.Math.Max(fov_calc, MIN_FOV), MAX_FOV);
            _fovVerticalLittleplanet = System.Math.Min(System.Math.Max(fov_calc_lp, MIN_FOV), MAX_FOV_LITTLEPLANET);
            this._fovHorizontal = CalculateHorizontalFieldOfView(this._fovVertical);
        }

        /// <summary>
        /// Positive zoom widens. With _move_fov at 10, zoom 0.5 adds 5 degrees to the perspective
        /// angle and 50 to the little-planet angle, each clamped to its own range.
        /// </summary>
        public void ZoomDelta(float zoom)
        {
            var fov_calc = _fovVertical + (_move_fov * zoom);
            var fov_calc_lp = _fovVerticalLittleplanet + (_move_fov * zoom) * 10f;

            _fovVertical = System.Math.Min(System.Math.Max(fov_calc, MIN_FOV), MAX_FOV);
            _fovVerticalLittleplanet = System.Math.Min(System.Math.Max(fov_calc_lp, MIN_FOV), MAX_FOV_LITTLEPLANET);
            this._fovHorizontal = CalculateHorizontalFieldOfView(this._fovVertical);
        }

        public void Zoom(float zoom)
        {
            ZoomInternal(zoom);
        }

        /// <summary>
        /// The argument becomes the perspective vertical angle directly, clamped to 1..160. The
        /// little-planet angle is still moved relative to its current value by _move_fov * zoom *
        /// 10.
        /// </summary>
        public void ZoomInternal(float zoom)
        {
            var fov_calc_lp = _fovVerticalLittleplanet + (_move_fov * zoom) * 10f;

            _fovVertical = System.Math.Min(System.Math.Max(zoom, MIN_FOV), MAX_FOV);
            _fovVerticalLittleplanet = System.Math.Min(System.Math.Max(fov_calc_lp, MIN_FOV), MAX_FOV_LITTLEPLANET);
            this._fovHorizontal = CalculateHorizontalFieldOfView(this._fovVertical);
        }

        public void ZoomIn()
        {
            this.Zoom(1000);
        }

        public void ZoomOut()
        {
            this.Zoom(-1000);
        }

        #endregion /*[[ ICanZoom ]]*/

        /*****************************************************************/
        /*********************[[ LittlePlanetRenderStrategy :: ICanSwitch ]]***********************/
        /*****************************************************************/
        #region ICanSwitch
        public void Switch()
        {
            this._renderSphericalOrStereographic = !this._renderSphericalOrStereographic;
        }
        #endregion

        /*****************************************************************/
        /*********************[[ LittlePlanetRenderStrategy :: IRenderStrategy ]]***********************/
        /*****************************************************************/
        #region IRenderStrategy
        public override bool SetCameraControl(ICameraControl control)
        {
            this.Orientations(control.Orienations);
            this.Lenses(control.Lenses);
            this.ButtonIds(control.ButtonIdsPressed);

            return true;
        }
        #endregion /*[[ IRenderStrategy ]]*/

        /*****************************************************************/
        /*********************[[ LittlePlanetRenderStrategy :: Delegates ]]***********************/
        /*****************************************************************/
        #region Delegates
        private void ButtonIds(List<string> buttonIds)
        {
            if (buttonIds.Count > 0) Switch();
        }

        /// <summary>
        /// Only normalized input is used. Each move step is sensitivity times (vertical angle /
        /// 159) times quantity; with sensitivity 20, an angle of 90 and quantity 1, that is about
        /// 11.3 degrees. The camera matrices are rebuilt after the loop even when nothing moved.
        /// </summary>
        private void Orientations(IEnumerable<IOrientation> orientations)
        {
            float[] angles = null;
            foreach (var orientation in orientations)
            {
                if (orientation.Units != Telviren.SDK.Interfaces.Enumerations.Units.Normalized) continue;

                switch (orientation.Orientation)
                {
                    case Telviren.SDK.Interfaces.Enumerations.OrientationActions.DOWN:
                        angles = SphericalMovement(Yaw, Pitch, 0f, -(int)_pitchDirection * this.fovAmplifierY(orientation.Quantity));
                        this.Yaw = angles[0]; this.Pitch = angles[1];
                        break;
                    case Telviren.SDK.Interfaces.Enumerations.OrientationActions.UP:
                        angles = SphericalMovement(Yaw, Pitch, 0f, (int)_pitchDirection * this.fovAmplifierY(orientation.Quantity));
                        this.Yaw = angles[0]; this.Pitch = angles[1];
                        break;

                    case Telviren.SDK.Interfaces.Enumerations.OrientationActions.LEFT:
                        angles = SphericalMovement(Yaw, Pitch, -(int)_yawDirection * this.fovAmplifierX(orientation.Quantity), 0f);
                        this.Yaw = angles[0]; this.Pitch = angles[1];
                        break;
                    case Telviren.SDK.Interfaces.Enumerations.OrientationActions.RIGHT:
                        angles = SphericalMovement(Yaw, Pitch, (int)_yawDirection * this.fovAmplifierX(orientation.Quantity), 0f);
                        this.Yaw = angles[0]; this.Pitch = angles[1];
                        break;

                    // A quantity of 0.5 gives 20 degrees, the starting sensitivity.
                    case Telviren.SDK.Interfaces.Enumerations.OrientationActions.SENSITIVITY_X:
                        this._move_degrees_x = MAX_MOVE_DEGREES * (float)orientation.Quantity;
                        break;
                    case Telviren.SDK.Interfaces.Enumerations.OrientationActions.SENSITIVITY_Y:
                        this._move_degrees_y = MAX_MOVE_DEGREES * (float)orientation.Quantity;
                        break;
                    // A quantity above 0.5 gives POSITIVE and anything else NEGATIVE, including
                    // exactly 0.5.
                    case Telviren.SDK.Interfaces.Enumerations.OrientationActions.INVERTED_X:
                        this._yawDirection = DirectionFlip(orientation.Quantity);
                        break;
                    case Telviren.SDK.Interfaces.Enumerations.OrientationActions.INVERTED_Y:
                        this._pitchDirection = DirectionFlip(orientation.Quantity);
                        break;
                    // A quantity above 0.5 selects FlipMovement; otherwise ContinuousMovement.
                    case Telviren.SDK.Interfaces.Enumerations.OrientationActions.FLIP_Y:
                        SphericalMovement = FlipY(orientation.Quantity);
                        break;
                    default:
                        break;
                }
            }

            this._target = OpenGLUtils.CreateVector(this.Yaw, this.Pitch);

            this.CameraMatrix = Matrix4d.LookAt(this._eye, this._target, this._up);

            this.ModelView = this.RotationMatrix * this.CameraMatrix;
        }

        private DIRECTION DirectionFlip(double input)
        {
            return (input > 0.5) ? DIRECTION.POSITIVE : DIRECTION.NEGATIVE;
        }

        private float fovAmplifierX(double Quantity)
        {
            return this._move_degrees_x * this.fovAmplifier(Quantity);
        }

        private SphericalMovementCallback FlipY(double Quantity)
        {
            return (Quantity > 0.5) ? new SphericalMovementCallback(FlipMovement) : new SphericalMovementCallback(ContinuousMovement);
        }

        private float fovAmplifierY(double Quantity)
        {
            return this._move_degrees_y * this.fovAmplifier(Quantity);
        }

        /// <summary>
        /// Scales movement by the current vertical angle as a fraction of the 1..160 range, so a
        /// narrow view moves in smaller steps; at 1 degree the factor is 1/159 of the quantity.
        /// </summary>
        private float fovAmplifier(double Quantity)
        {
            return (this._fovVertical / (MAX_FOV - MIN_FOV)) * (float)Quantity;
        }

        /// <summary>
        /// Only normalized input is used. ZOOM_WIDE widens and ZOOM_TELE narrows by the quantity,
        /// ZOOM_SENSITIVITY sets the zoom step, and FOCUS toggles the mode.
        /// </summary>
        private void Lenses(IEnumerable<ILens> lenses)
        {
            foreach (var lens in lenses)
            {
                if (lens.Units != Units.Normalized) continue;

                switch (lens.LensAction)
                {
                    case LensActions.ZOOM_WIDE:
                        ZoomDelta((float)lens.Quantity);
                        break;
                    case LensActions.ZOOM_TELE:
                        ZoomDelta(-(float)lens.Quantity);
                        break;
                    case LensActions.ZOOM_SENSITIVITY:
                        this._move_fov = MAX_MOVE_FOV * (float)lens.Quantity;
                        break;
                    case LensActions.FOCUS:
                        Switch();
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
