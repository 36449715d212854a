using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Utils.OpenGL;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Views.RenderStrategies
{
    /// <summary>
    /// Render strategy where only one camera is shown and the others
    /// are shown as a blue bar along the the bottom with a hightlighter bar
    /// above the current camera.
    /// </summary>
    public class CameraSelectRenderStrategy : RenderStrategyBase, ISupportCameraIDSelection<int>, IEmitSelectedCamera<int>
    {
        private IRenderConfiguration<int> _iRenderConfiguration;

        private int _columns = 2;
        private int _rows = 1;
        //Stores the mouse click coordinates
        private System.Drawing.Point _currentScreenCoordinate = new System.Drawing.Point(0, 0);

        //Need to store selection from controller so we can change
        //it gracefully.
        private int _currentSelected = -1;

        private List<int> _cams = new List<int>();

        //Event handler to notify anyone who is interested about selected camera change
        public event CameraSelectionChangedEventHandler<int> CameraSelectionChangedEvent;

        //Dimensions of window 
        private System.Drawing.Size _controlSize;
        private bool _yInverted;
        //Row and Columns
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

        public CameraSelectRenderStrategy() : base()
        {

        }

        public override void Render()
        {
            //handle mouse input
            if (_clicked)
            {
                // Clicks are only stored by SetSelectedCam and acted on here, so the layout
                // changes on the render thread.
                ReConfigure(_currentScreenCoordinate);
                this._clicked = false;
            }


            //Draw cameras
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            int j = 0;
            foreach (int cam in RenderOrder)
            {
                GL.MatrixMode(MatrixMode.Modelview);
                if (_showSelected)
                {
                    GL.PushMatrix();
                    // The small tiles are laid out in a fixed two-column grid of half-size cells,
                    // e.g. j = 3 goes to (0.5, 0.5).
                    GL.Translate(new Vector3((j % 2) * 0.5f, (j / 2) * 0.5f, 0.0f));
                    GL.Scale(0.5f, 0.50f, 1.0f);
                    Meshes[cam].Render();
                    GL.PopMatrix();
                    if (SelectedCam == cam)
                    {
                        GL.PushMatrix();
                        // The selected camera is drawn again one unit to the right, filling the
                        // remaining columns - 1 by rows area.
                        GL.Translate(1.0f, 0.0f, 0.0f);
                        GL.Scale(_columns - 1, _rows, 1.0);
                        Meshes[cam].Render();
                        GL.PopMatrix();
                    }
                }
                else
                {
                    //We always need to render at a Z level (or else if we don't the selection screen
                    //will end up in "front" of the video screen.  Literally switching the render order
                    //in the ModelView matrix will effectively change what we see "on top".
                    GL.PushMatrix();
                    // A column count of zero puts every camera at the origin instead of dividing
                    // by zero.
                    GL.Translate(new Vector3(_columns == 0 ? 0 : j % _columns, _columns == 0 ? 0 : j / _columns, 0.0f));
                    Meshes[cam].Render();
                    GL.PopMatrix();
                }
                ++j;
            }
        }

        private void ReConfigure(System.Drawing.Point screenCoordinate)
        {
            // This check only returns when columns is zero and the control has no area; a zero
            // size with non-zero columns still goes on to divide.
            if (_columns == 0 && (_controlSize.Width * _controlSize.Height) == 0)
            {
                return;
            }
            //get size of each camera square on the side panel
            double cameraSquereWidth = (double)_controlSize.Width / (_showSelected ? _columns * 2 : _columns);
            double cameraSquareHeight = (double)_controlSize.Height / (_showSelected ? _rows * 2 : _rows);
            //find in which camera square mouse is clicked
            int cameraColumn = (int)System.Math.Floor(screenCoordinate.X / cameraSquereWidth);
            int cameraRow = (int)System.Math.Floor(screenCoordinate.Y / cameraSquareHeight);
            //Clicking either the back bar or selected camera changes view status i.e. show choice screen or camera screen 
            if (_showSelected)
            {
                //Check if selection column is out of range: the side panel is two tiles wide
                if (cameraColumn >= 2)
                {
                    this._showSelected = false;
                    return;
                }
                //Show the camera on the screen
                int meshIndex = 0;
                foreach (int cam in this.Meshes.Keys)
                {
                    // Cameras are matched by their position in the dictionary's key order, not by
                    // their id, counting two tiles a row as Render lays them out.
                    if (meshIndex == cameraRow * 2 + cameraColumn)
                    {
                        this.SelectedCam = cam;
                        //Notify any one interested about selected camera
                        ThreadPool.QueueUserWorkItem(EmitSelectedCam, cam);
                        break;
                    }
                    meshIndex++;
                }
            }
            else
            {
                // find camera by its sequence                       
                int cameraSelected = cameraRow * _columns + cameraColumn;
                foreach (int cam in this.Meshes.Keys)
                {
                    if (cameraSelected == 0)
                    {
                        this._showSelected = true;
                        SelectedCam = cam;
                        //Notify any one interested about selected camera
                        ThreadPool.QueueUserWorkItem(EmitSelectedCam, cam);
                        break;
                    }
                    cameraSelected--;
                }
            }
        }

        public void EmitSelectedCam(object selectedCam)
        {
            if (CameraSelectionChangedEvent != null)
            {
                CameraSelectionChangedEvent((int)selectedCam);
            }
        }

        public override void SetViewPort(System.Drawing.Size size)
        {
            this._controlSize = size;
            AdjustRowAndColums();
            _yInverted = false;

            Utils.OpenGL.OpenGLUtils.SetViewPort(size, 0, _columns, _rows, 0);

        }

        public override void SetViewPortYInverted(System.Drawing.Size size)
        {
            this._controlSize = size;
            AdjustRowAndColums();
            _yInverted = true;

            // Same as SetViewPort, but with the vertical bounds swapped so the y axis points the
            // other way.
            Utils.OpenGL.OpenGLUtils.SetViewPort(size, 0, _columns, 0, _rows);

        }

        private void CreateAndSetMeshes(ICameraServerConfiguration config)
        {
            if (config == null)
            {
                return;
            }
            foreach (ICameraServer server in config.CameraServerCollection.ToList())
            {
                //Check to see if this is a special ladybug definition
                bool isSpecialLadybugCase = server.Type.ToLower().Contains("ladybug");

                //Define the strategy for displaying the mesh
                foreach (CameraWindow w in server.CameraWindowConfig.CameraWindowCollection)
                {
                    // Windows that share a stream index reuse the first mesh, so each stream is
                    // drawn only once.
                    if (!Meshes.ContainsKey(w.StreamIndex))
                    {
                        IMesh mesh = MeshFactory.CreateMesh();
                        IVertexBuffer buffer = VertexBufferFactory.CreateVertexBuffer();

                        //Set the material to no longer blend alpha - it shouldn't have any
                        //as we are rendering the cameras.
                        mesh.Vertices = buffer;
                        mesh.Blend = BlendMode.NONE;
                        Meshes.Add(w.StreamIndex, mesh);

                        // New cameras are drawn in the order they appear in the configuration.
                        RenderOrder.Add(w.StreamIndex);

                        //Define the geometry
                        buffer.glBegin(BeginMode.Quads);
                        buffer.glColor3f(1.0f, 1.0f, 1.0f);


                        if (isSpecialLadybugCase)
                        {
                            buffer.glTexCoord2f(1.0f, 1.0f);
                            buffer.glVertex3f(0.0f, 1.0f, 0.0f);
                            //backLeft
                            buffer.glTexCoord2f(0.0f, 1.0f);
                            buffer.glVertex3f(0.0f, 0.0f, 0.0f);
                            //topLeft
                            buffer.glTexCoord2f(0.0f, 0.0f);
                            buffer.glVertex3f(1.0f, 0.0f, 0.0f);
                            //topRight
                            buffer.glTexCoord2f(1.0f, 0.0f);
                            buffer.glVertex3f(1.0f, 1.0f, 0.0f);

                        }
                        else
                        {
                            // Flips are made by mirroring the quad's vertex positions inside the
                            // unit cell while the texture coordinates stay fixed.
                            var flipH0 = (w.HorizontalFlip) ? 1.0f : 0.0f;
                            var flipH1 = (w.HorizontalFlip) ? 0.0f : 1.0f;
                            var flipV0 = (w.VerticalFlip) ? 0.0f : 1.0f;
                            var flipV1 = (w.VerticalFlip) ? 1.0f : 0.0f;

                            //Bottom Left
                            buffer.glTexCoord2f(0.0f, 1.0f);
                            buffer.glVertex3f(flipH0, flipV0, 0.0f);
                            //Top Left
                            buffer.glTexCoord2f(0.0f, 0.0f);
                            buffer.glVertex3f(flipH0, flipV1, 0.0f);
                            //Top Right
                            buffer.glTexCoord2f(1.0f, 0.0f);
                            buffer.glVertex3f(flipH1, flipV1, 0.0f);
                            //Bottom Right
                            buffer.glTexCoord2f(1.0f, 1.0f);
                            buffer.glVertex3f(flipH1, flipV0, 0.0f);
                        }
                        buffer.glEnd();
                    }
                }
            }
            AdjustRowAndColums();

            // The projection covers columns by rows units, so each camera's unit quad fills
            // exactly one grid cell, in the Y orientation that the last SetViewPort or
            // SetViewPortYInverted chose.
            OpenGLUtils.SetViewPort(_controlSize,0, _columns, _yInverted ? 0 : _rows, _yInverted ? _rows : 0);
        }

        //Method to make sure that cameras are rendered in proper aspect ratio
        private void AdjustRowAndColums()
        {
            if (_iRenderConfiguration == null)
            {
                return;
            }
            if (this._controlSize.Width == 0 || this._controlSize.Height == 0)
            {
                return;
            }

            if (_iRenderConfiguration.CameraServerConfiguration == null)
            {
                return;
            }

            //Decimal used here to prevent rounding-error
            int aspectRatio = (int)System.Math.Round((decimal)this._controlSize.Width / this._controlSize.Height / 1.33m);
            int totalCamsCount = ((Data.Types.CameraServerConfiguration)_iRenderConfiguration.CameraServerConfiguration).CameraServers
                                    .SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).Count();
            if (totalCamsCount >0)
            {
                // Rows are the smallest square-root size that fits all cameras, e.g. 5 cameras at
                // ratio 2 gives ceil(sqrt(2.5)) = 2 rows and 4 columns.
                int scale = (int)System.Math.Ceiling(System.Math.Sqrt((double)totalCamsCount / aspectRatio));
                // Scale is zero only when the ratio rounds to zero and the division gives zero
                // rather than infinity; in that case it throws instead of making an empty grid.
                if (scale == 0)
                {
                    throw new System.InvalidOperationException(
                        "Grid Render Strategy, AdjustRowAndColums");
                }

                _columns = scale * aspectRatio;
                _rows = scale;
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
                // The old meshes are disposed before the new configuration is stored, so setting
                // the same or a null value still clears everything.
                ClearRenderStrategy();
                _iRenderConfiguration = value;
                if (_iRenderConfiguration != null && _iRenderConfiguration.CameraServerConfiguration != null)
                {
                    //Ensure it's been handled first
                    if (_iRenderConfiguration.ConfigurationLoaded)
                    {
                        _iRenderConfiguration.HandleCameraServerConfiguration();
                    }

                    //Create and set the meshes based on the camera server config
                    CreateAndSetMeshes(_iRenderConfiguration.CameraServerConfiguration);
                    // The key list is copied so that keyboard selection indexes keep a stable
                    // order between reconfigurations.
                    this._cams = Meshes.Keys.ToList();
                    if (_cams.Any())
                    {
                        this._currentSelected = 0;
                    }
                }
            }
        }

        //Store the mouse input
        private bool _showSelected = false;
        private bool _clicked = false;

        //Stores the mouse click coordinates
        public void SetSelectedCam(System.Drawing.Point screenCoordinate)
        {
            this._currentScreenCoordinate = screenCoordinate;
            this._clicked = true;
        }

        public int SelectedCam { get; set; }

        /// <summary>
        /// The argument is a position in the camera list, not a camera id; out-of-range values are
        /// ignored.
        /// </summary>
        public void selectCamera(int cam)
        {
            if (cam >= 0 && cam < _cams.Count)
            {
                this._currentSelected = cam;
                this._showSelected = true;
                SelectedCam = _cams.ElementAt(_currentSelected);
            }
        }

        private enum SWITCHSTATES
        {
            DEFAULT,
            NEXT,
            SELECT
        }

        private SWITCHSTATES _internalStates = SWITCHSTATES.DEFAULT;

        public override bool SetCameraControl(ICameraControl control)
        {
            // Each command takes effect only when a Stop follows it: LEFT moves to the next camera
            // and RIGHT toggles the large view. If both arrive together, RIGHT wins.
            switch (_internalStates)
            {
                case SWITCHSTATES.DEFAULT:
                    if (control.Orienations.Where(x => x.Orientation == OrientationActions.LEFT).Any())
                    {
                        this._internalStates = SWITCHSTATES.NEXT;
                    }
                    if (control.Orienations.Where(x => x.Orientation == OrientationActions.RIGHT).Any())
                    {
                        this._internalStates = SWITCHSTATES.SELECT;
                    }
                    break;
                //Checks for the stop signal to release actions.
                case SWITCHSTATES.NEXT:
                    if (control.Stop)
                    {
                        if (_cams.Any())
                        {
                            // Wraps around, so after the last camera comes the first one again.
                            this._currentSelected = (_currentSelected + 1) % _cams.Count;
                            this.SelectedCam = _cams.ElementAt(_currentSelected);
                        }

                        this._internalStates = SWITCHSTATES.DEFAULT;
                    }
                    break;
                case SWITCHSTATES.SELECT:
                    if (control.Stop)
                    {
                        this._showSelected = !_showSelected;
                        this._internalStates = SWITCHSTATES.DEFAULT;
                    }
                    break;
            }

            return true;
        }
    }
}
