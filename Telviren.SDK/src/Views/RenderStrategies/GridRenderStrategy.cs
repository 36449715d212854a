/*
 * Lays out one textured unit quad per camera stream in a grid and draws them with OpenGL. Setting
 * RenderConfiguration clears the strategy, builds a mesh for each new stream index, sizes the grid
 * and reapplies the viewport. SetViewPort and SetViewPortYInverted record the control size and Y
 * orientation so that later grid changes reuse them. Render draws the meshes in stream-index
 * order, shifting each into its grid cell.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Utils.OpenGL;
using System;

namespace Telviren.SDK.Views.RenderStrategies
{
    public class GridRenderStrategy : RenderStrategyBase
    {
        #region Private Members

        private IRenderConfiguration<int> _iRenderConfiguration;
        private Size _controlSize;
        private int _columns = 2;
        private int _rows = 1;
        /// <summary>
        /// Maps a stream index to its cell number, given out in first-request order;
        /// CreateAndSetMeshes clears it so numbering restarts at zero.
        /// </summary>
        private Dictionary<int, int> _camTranslationVector = new Dictionary<int, int>();
        private bool _ladybugConfig;
        private int _camTranslationVectorCurrentId;
        private bool _yInverted;

        #endregion

        #region Public Members

        public int Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public int Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }

        #endregion


        /// <summary>
        /// Each mesh gets its own push/pop, so one cell's translation never carries into the next.
        /// </summary>
        public override void Render()
        {
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            foreach (int key in RenderOrder)
            {
                GL.PushMatrix();
                GL.Translate(GetTranslationVector(key));
                Meshes[key].Render();
                GL.PopMatrix();
            }
        }

        public override void SetViewPort(Size size)
        {
            _controlSize = size;
            AdjustRowAndColums();
            _yInverted = false;
            // Differs from SetViewPortYInverted only in the order of the last two arguments, which
            // swaps the Y range.
            OpenGLUtils.SetViewPort(size, 0, _columns, _rows, 0);
        }

        public override void SetViewPortYInverted(Size size)
        {
            _controlSize = size;
            AdjustRowAndColums();
            _yInverted = true;
            OpenGLUtils.SetViewPort(size, 0, _columns, 0, _rows);
        }

        /// <summary>
        /// With 4 columns, cell 5 gives X = 5 % 4 = 1 and Y = 5 / 4 = 1; with zero columns every
        /// cell sits at the origin.
        /// </summary>
        private Vector3 GetTranslationVector(int camId)
        {
            if (!_camTranslationVector.ContainsKey(camId))
            {
                // An unseen stream takes the next free cell number.
                _camTranslationVector.Add(camId, _camTranslationVectorCurrentId);
                _camTranslationVectorCurrentId++;
            }

            return new Vector3()
            {
                X = (_columns == 0) ? 0 : _camTranslationVector[camId] % _columns,
                Y = (_columns == 0) ? 0 : _camTranslationVector[camId] / _columns,
                Z = 0
            };
        }

        private void CreateAndSetMeshes(ICameraServerConfiguration config)
        {
            if(config == null)
                return;

            _camTranslationVector.Clear();
            _camTranslationVectorCurrentId = 0;

            var cameraWindows = config.CameraServerCollection.SelectMany(cs => cs.CameraWindowConfig.CameraWindowCollection).ToList();
            // Any server whose type contains "ladybug", in any case, switches every quad to the
            // Ladybug layout.
            _ladybugConfig = config.CameraServerCollection.Any(cs => cs.Type.ToLower().Contains("ladybug"));

            foreach (CameraWindow window in cameraWindows)
            {
                // A stream index that already has a mesh is skipped, so repeated windows add no
                // quad or RenderOrder entry.
                if (!Meshes.ContainsKey(window.StreamIndex))
                {
                    var mesh = MeshFactory.CreateMesh();
                    var vertexBuffer = VertexBufferFactory.CreateVertexBuffer();
                    mesh.Vertices = vertexBuffer;

                    Meshes.Add(window.StreamIndex, mesh);
                    RenderOrder.Add(window.StreamIndex);

                    mesh.Blend = BlendMode.NONE;

                    vertexBuffer.glBegin(BeginMode.Quads);
                    vertexBuffer.glColor3f(1.0f, 1.0f, 1.0f);

                    // Ladybug quads map the texture a quarter turn rotated and ignore the window
                    // flip flags.
                    if (_ladybugConfig)
                    {
                        vertexBuffer.glTexCoord2f(1.0f, 1.0f);
                        vertexBuffer.glVertex3f(0f, 1f, 0);
                        vertexBuffer.glTexCoord2f(0f, 1.0f);
                        vertexBuffer.glVertex3f(0f, 0f, 0);
                        vertexBuffer.glTexCoord2f(0f, 0.0f);
                        vertexBuffer.glVertex3f(1f, 0f, 0);
                        vertexBuffer.glTexCoord2f(1f, 0f);
                        vertexBuffer.glVertex3f(1f, 1f, 0);
                    }
                    else
                    {
                        // Flips move the vertices, not the texture coordinates: with
                        // HorizontalFlip set, hf is 1, so texture u = 0 lands at x = 1 and the
                        // image is mirrored.
                        var hf = window.HorizontalFlip ? 1.0f : 0.0f;
                        var hf_neg = window.HorizontalFlip ? 0.0f : 1.0f;
                        var vf = window.VerticalFlip ? 0.0f : 1.0f;
                        var vf_neg = window.VerticalFlip ? 1.0f : 0.0f;

                        vertexBuffer.glTexCoord2f(0f, 1f);
                        vertexBuffer.glVertex3f(hf, vf, 0);
                        vertexBuffer.glTexCoord2f(0f, 0.0f);
                        vertexBuffer.glVertex3f(hf, vf_neg, 0);
                        vertexBuffer.glTexCoord2f(1f, 0.0f);
                        vertexBuffer.glVertex3f(hf_neg, vf_neg, 0);
                        vertexBuffer.glTexCoord2f(1f, 1f);
                        vertexBuffer.glVertex3f(hf_neg, vf, 0);
                    }

                    vertexBuffer.glEnd();
                }
            }

            // Runs again now that the camera windows are known, since the grid depends on their
            // count.
            AdjustRowAndColums();

            // Order the list of render strategy based on the stream index
            RenderOrder = RenderOrder.OrderBy(o => o).ToList();
            // The viewport is set again because the grid may have changed, in the Y orientation
            // that the last SetViewPort or SetViewPortYInverted chose.
            OpenGLUtils.SetViewPort(_controlSize, 0, _columns, _yInverted ? 0 : _rows, _yInverted ? _rows : 0);
        }

        private void AdjustRowAndColums()
        {
            // Before the first viewport call, or with no configuration, the previous grid (2 by 1
            // at start) is kept.
            if(_controlSize.Width == 0 || _controlSize.Height == 0 || _iRenderConfiguration == null || _iRenderConfiguration.CameraServerConfiguration == null)
                return;

            // Cells per row per grid row, from the aspect ratio over 1.33: 1600x600 gives 2.67 /
            // 1.33, rounded to 2; 800x600 gives 1.
            var multiple = (int)System.Math.Round(_controlSize.Width / (decimal) _controlSize.Height / (decimal) 1.33);
            var numWindows = ((CameraServerConfiguration)(object)_iRenderConfiguration.CameraServerConfiguration).CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).Count();

            // With no windows, the previous grid is kept.
            if (numWindows > 0)
            {
                // Five windows with multiple 2 give ceil(sqrt(2.5)) = 2, so 4 columns and 2 rows.
                var dim = (int)System.Math.Ceiling(System.Math.Sqrt((double)numWindows/multiple));
                if(dim == 0)
                    throw new InvalidOperationException("Grid Render Strategy, AdjustRowAndColums");

                _columns = dim*multiple;
                _rows = dim;
            }
        }

        public override IRenderConfiguration<int> RenderConfiguration
        {
            get
            {
                return _iRenderConfiguration;
            }
            set
            {
                // Old meshes and order are dropped before the new configuration is stored, so none
                // survive a change.
                ClearRenderStrategy();

                _iRenderConfiguration = value;

                if (_iRenderConfiguration != null && _iRenderConfiguration.CameraServerConfiguration != null)
                {
                    // HandleCameraServerConfiguration runs only when ConfigurationLoaded is set;
                    // meshes are built in either case.
                    if (_iRenderConfiguration.ConfigurationLoaded)
                        _iRenderConfiguration.HandleCameraServerConfiguration();

                    CreateAndSetMeshes(_iRenderConfiguration.CameraServerConfiguration);
                }
            }
        }
    }
}
