/*
 * Shows one camera stream at a time as a textured quad in an orthographic view that can be panned
 * and zoomed. Setting RenderConfiguration clears earlier meshes, builds one quad per stream index
 * from the camera server windows, and selects the first one; SelectedCam later swaps which mesh
 * Render draws. The viewport setters fit the view extents to the selected mesh's material and the
 * control size, scale them by _scale and shift them by _tx/_ty. Drag and Zoom only change that
 * state, so they show up on the next SetViewPort call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Utils.OpenGL;

namespace Telviren.SDK.Views.RenderStrategies
{
    public class SingleCamRenderStrategy: RenderStrategyBase, ISupportCameraIDSelection<int>, ICanDrag, ICanZoom
    {
        /// <summary>
        /// _scale multiplies the view extents, so a smaller value shows less of the image (zoomed
        /// in); Zoom clamps it to this range.
        /// </summary>
        private const float MIN_SCALE = 0.001f;
        private const float MAX_SCALE = 2;
        private const float MAX_FOV_ANGLE = 150;

        private IMesh _selectedMesh;
        private IRenderConfiguration<int> _iRenderConfiguration;
        private List<int> _cams = new List<int>();
        /// <summary>
        /// Set when any server type contains "ladybug", ignoring case; it switches the quad's
        /// texture layout and flips the aspect calculation to height over width.
        /// </summary>
        private bool _ladybugConfig;
        private Size _controlSize;
        /// <summary>
        /// Unscaled, unpanned view extents kept by UpdateAspectRatio; top is negative and bottom
        /// positive.
        /// </summary>
        private float _vpLeft;
        private float _vpRight;
        private float _vpBottom;
        private float _vpTop;
        private float _scale = 1.0f;
        private float _tx = 0;
        private float _ty = 0;
        private int _selectedCamId;

        public SingleCamRenderStrategy()
            : base()
        {
            // A 1x1 size gives a screen aspect of 1 to any UpdateAspectRatio call made before
            // SetViewPort supplies the control size.
            _controlSize = new Size(1,1);
            _selectedMesh = MeshFactory.CreateMesh(OpenGLUtils.GetDefaultVersion());
            _vpLeft = -1;
            _vpRight = 1;
            _vpBottom = 1;
            _vpTop = -1;
        }
        
        public override void Render()
        {
            // The modelview is reset so the quad is drawn in raw view units; pan and zoom live
            // only in the projection set by SetViewPort.
            OpenTK.Graphics.OpenGL.GL.MatrixMode(OpenTK.Graphics.OpenGL.MatrixMode.Modelview);
            OpenTK.Graphics.OpenGL.GL.LoadIdentity();
            
            // Keeps the extents matched to the selected mesh's material, but the projection is
            // only reapplied in SetViewPort.
            UpdateAspectRatio();

            _selectedMesh.Render();
            
        }

        public override void SetViewPort(Size size)
        {
            if (!FlippedVertical)
            {
                SetViewPortInternal(size);
            }
            else
            {
                SetViewPortYInverted(size);
            }
        }

        public void SetViewPortInternal(Size size)
        {
            _controlSize = size;
            UpdateAspectRatio();
            // Example: _vpLeft -1.5, _scale 0.5, _tx 0.2 gives left = -0.55.
            var left = _vpLeft * _scale + _tx;
            var right = _vpRight * _scale + _tx;
            var bottom = _vpBottom * _scale + _ty;
            var top = _vpTop * _scale + _ty;

            OpenGLUtils.SetViewPort(size, left, right, bottom, top);
        }

        public override void SetViewPortYInverted(Size size)
        {
            _controlSize = size;
            UpdateAspectRatio();
            var left = _vpLeft * _scale + _tx;
            var right = _vpRight * _scale + _tx;
            var bottom = _vpBottom * _scale + _ty;
            var top = _vpTop * _scale + _ty;

            // Same extents as SetViewPortInternal, but top and bottom are passed in swapped order,
            // which mirrors the view vertically.
            OpenGLUtils.SetViewPort(size, left, right, top, bottom);
        }

        public override IRenderConfiguration<int> RenderConfiguration
        {
            get
            {
                return _iRenderConfiguration;
            }
            set
            {
                // Old meshes are cleared first, so meshes from a previous configuration never stay
                // selectable; until a new one is chosen a bare mesh is shown, as at construction.
                ClearRenderStrategy();
                _selectedMesh = MeshFactory.CreateMesh(OpenGLUtils.GetDefaultVersion());
                _iRenderConfiguration = value;
                if (_iRenderConfiguration != null && _iRenderConfiguration.CameraServerConfiguration != null)
                {
                    if (_iRenderConfiguration.ConfigurationLoaded)
                    {
                        _iRenderConfiguration.HandleCameraServerConfiguration();
                    }
                    CreateAndSetMeshes(_iRenderConfiguration.CameraServerConfiguration);
                    // _cams gets the stream indexes in the dictionary's enumeration order.
                    _cams = Meshes.Keys.ToList();
                    // With no windows, a bare mesh is kept so Render and UpdateAspectRatio still
                    // have a mesh to use.
                    _selectedMesh = Meshes.Any() ? Meshes.First().Value : MeshFactory.CreateMesh();
                    _selectedMesh.Mask = _iRenderConfiguration.DefaultMask;
                }
            }
        }

        private void CreateAndSetMeshes(ICameraServerConfiguration config)
        {
            if (config == null)
            {
                return;
            }
            // Windows from every camera server are flattened into one list keyed later by
            // StreamIndex.
            var currentWindows = config.CameraServerCollection.SelectMany(cs => cs.CameraWindowConfig.CameraWindowCollection).ToList();
            _ladybugConfig = config.CameraServerCollection.Any(cs => cs.Type.ToLower().Contains("ladybug"));
            foreach (Telviren.SDK.Data.Types.CameraWindow window in currentWindows)
            {
                // If two windows share a StreamIndex, only the first one gets a mesh.
                if (!Meshes.ContainsKey(window.StreamIndex))
                {                    
                    var mesh = MeshFactory.CreateMesh();
                    var vertexBuffer = VertexBufferFactory.CreateVertexBuffer();
                    mesh.Vertices = vertexBuffer;
                    Meshes.Add(window.StreamIndex, mesh);
                    RenderOrder.Add(window.StreamIndex);
                    mesh.Blend = BlendMode.NONE;
                    vertexBuffer.glBegin(OpenTK.Graphics.OpenGL.BeginMode.Quads);
                    vertexBuffer.glColor4f(1,1,1,1);
                    if (!_ladybugConfig) {
                        // With no flips the quad runs from -1 to 1, with texture (0,1) at (-1,1)
                        // and (1,0) at (1,-1). HorizontalFlip swaps the x signs and VerticalFlip
                        // swaps the y signs, so the texture is mirrored on that axis.
                        var horizo = window.HorizontalFlip ? 1.0f : -1.0f;
                        var horizomax = window.HorizontalFlip ? -1.0f : 1.0f;
                        var vertical = window.VerticalFlip ? -1.0f : 1.0f;
                        var verticalmax = window.VerticalFlip ? 1.0f : -1.0f;
                        vertexBuffer.glTexCoord2f(0,1);
                        vertexBuffer.glVertex3f(horizo, vertical, 0.0f);
                        vertexBuffer.glTexCoord2f(0,0);
                        vertexBuffer.glVertex3f(horizo, verticalmax, 0.0f);
                        vertexBuffer.glTexCoord2f(1,0);
                        vertexBuffer.glVertex3f(horizomax, verticalmax, 0.0f);
                        vertexBuffer.glTexCoord2f(1,1);
                        vertexBuffer.glVertex3f(horizomax, vertical, 0.0f);
                    }
                    else
                    {
                        // Texture u runs along +y and v along -x, so the image is turned a quarter
                        // turn; this is why UpdateAspectRatio uses height over width here.
                        vertexBuffer.glTexCoord2f(1, 1);
                        vertexBuffer.glVertex3f(-1.0f, 1.0f, 0.0f);

                        vertexBuffer.glTexCoord2f(0, 1);
                        vertexBuffer.glVertex3f(-1.0f, -1.0f, 0.0f);

                        vertexBuffer.glTexCoord2f(0, 0);
                        vertexBuffer.glVertex3f(1.0f, -1.0f, 0.0f);

                        vertexBuffer.glTexCoord2f(1, 0);
                        vertexBuffer.glVertex3f(1.0f, 1.0f, 0.0f);
                    }
                    vertexBuffer.glEnd();
                }
            }
            // Draw order is ascending stream index, whatever order the windows came in.
            RenderOrder = RenderOrder.OrderBy(o => o).ToList();
        }
        
        private void UpdateAspectRatio()
        {
            // Example: a 1920x1080 image (1.778) in an 800x600 control (1.333) takes the else
            // branch, giving x in [-1,1] and y in [-1.333,1.333]. The image fills the width, with
            // bands above and below.
            var aspectImage = _ladybugConfig ? _selectedMesh.Material.Size.Height / (float)_selectedMesh.Material.Size.Width : _selectedMesh.Material.Size.Width / (float)_selectedMesh.Material.Size.Height;
            var aspectScreen = _controlSize.Width / (float)_controlSize.Height;
            if (aspectImage < aspectScreen)
            {
                _vpTop = -1.0f;
                _vpBottom = 1.0f;
                _vpLeft = -aspectScreen / aspectImage;
                _vpRight = aspectScreen / aspectImage;
            }
            else
            {
                _vpTop = -aspectImage / aspectScreen;
                _vpBottom = aspectImage / aspectScreen;
                _vpLeft = -1.0f;
                _vpRight = 1.0f;
            }
        }
        #region ISupportCameraIDSelection Members
        public void SetSelectedCam(System.Drawing.Point screenCoordinate)
        {
            //On this implementation, does nothing.
        }

        public int SelectedCam
        {
            get
            {
                return _selectedCamId;
            }

            set
            {
                _selectedCamId = value;
                // An id with no mesh is still stored, but the previously selected mesh stays on
                // screen.
                if (Meshes.Any(x => x.Key == _selectedCamId))
                {
                    _selectedMesh = Meshes.Where(x => x.Key == value).First().Value;
                }
            }
        }

        /// <summary>
        /// Same as setting SelectedCam.
        /// </summary>
        public void selectCamera(int cam)
        {
            SelectedCam = cam;
        }
        #endregion

        #region ICanDrag Members

        public void Drag(int deltaX, int deltaY)
        {
            // Pixel deltas become view units, with the control's width taken as 2*_scale units.
            // For example, width 800, scale 1 and deltaX 40 lower _tx by 0.1. The view origin
            // moves opposite to the drag.
            _tx -= 2.0f * _scale * deltaX / _controlSize.Width;
            _ty -= 2.0f * _scale * deltaY / _controlSize.Height;
        }

        #endregion

        #region ICanZoom Members

        public void ZoomIn()
        {
            Zoom(100);
        }

        public void ZoomOut()
        {
            Zoom(-100);
        }

        public void Zoom(int delta)
        {
            // A positive delta shrinks the scale (zoom in); zero or a negative delta enlarges it.
            // From 1, ten zoom-ins reach about 0.349, and the eighth zoom-out (about 2.14) is
            // clamped to MAX_SCALE.
            if (delta > 0)
            {
                _scale *= 0.9f;
            }
            else
            {
                _scale *= 1.1f;
            }
            if (_scale < MIN_SCALE)
            {
                _scale = MIN_SCALE;
            }
            if (_scale > MAX_SCALE)
            {
                _scale = MAX_SCALE;
            }
        }

        #endregion
    }
}
