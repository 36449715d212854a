using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OpenTK;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Utils.OpenGL;
using CameraWindow = Telviren.SDK.Window.CameraWindow;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// The live streams' 360° viewer: a control that hosts the SDK's CameraWindow, which draws the
    /// frames handed to UploadImages into this control's window with OpenGL.
    /// </summary>
    public class CameraViewControl : UserControl
    {
        private readonly CameraWindow _cameraWindow = new CameraWindow();
        private CameraServerConfiguration _cameraServerConfiguration;
        private bool _noContext;

        public CameraViewControl()
        {
            MouseDown += _cameraWindow.MouseDown;
            MouseMove += _cameraWindow.MouseMove;
            MouseUp += _cameraWindow.MouseUp;
            MouseWheel += _cameraWindow.MouseWheel;
            MouseLeave += _cameraWindow.MouseLeave;
        }

        public event EventHandler<RenderModeChangedEventArgs> RenderModeChanged;

        public RenderMode RenderMode
        {
            get { return _cameraWindow.RenderMode; }
            set
            {
                _cameraWindow.RenderMode = value;
                RenderModeChanged?.Invoke(this, new RenderModeChangedEventArgs(value));
            }
        }

        public bool DisplayStatistics
        {
            get { return _cameraWindow.RenderStatistics; }
            set { _cameraWindow.RenderStatistics = value; }
        }

        /// <summary>
        /// The cameras' layout; null until a layout is known, and then the window keeps drawing
        /// with the one it has.
        /// </summary>
        public CameraServerConfiguration CameraServerConfiguration
        {
            get { return _cameraServerConfiguration; }
            set
            {
                _cameraServerConfiguration = value;
                if (value != null)
                {
                    _cameraWindow.CameraServerConfiguration = value;
                }
            }
        }

        public IUploaderImage UploaderImage
        {
            set { _cameraWindow.UploaderImage = value; }
        }

        /// <summary>
        /// Queues the frames for the window's next upload, which disposes them afterwards. Without
        /// an OpenGL context nothing would upload them, so they are disposed at once.
        /// </summary>
        public void UploadImages(IEnumerable<IFrameImage> images)
        {
            if (_noContext)
            {
                foreach (var image in images)
                {
                    image.Dispose();
                }
                return;
            }
            _cameraWindow.UploadImages(images, true);
        }

        public void InitCameraControl(ICameraControl control)
        {
            _cameraWindow.InitCameraControl(control);
        }

        public void SetCameraControl(ICameraControl control)
        {
            _cameraWindow.SetCameraControl(control);
        }

        public void CorrectYawPitchRoll(double yaw, double pitch, double roll)
        {
            _cameraWindow.CorrectYawPitchRoll(yaw, pitch, roll);
        }

        public void SetRotation(Quaterniond q)
        {
            _cameraWindow.SetRotation(q);
        }

        protected override void CreateHandle()
        {
            // The window draws into this control's handle, so the handle must exist first.
            base.CreateHandle();
            try
            {
                _cameraWindow.CreateHandle(Handle);
            }
            catch (Exception e)
            {
                // The window's context is a Win32 one; where the platform has none the control
                // stays blank.
                _noContext = true;
                Console.Error.WriteLine("Live streams: no OpenGL context for the viewer ({0})", e.Message);
            }
        }

        // The window draws the whole surface.
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _cameraWindow.Resize(Size);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cameraWindow.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
