using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam
{
    using Telviren.Recorder.Frontend.Core;
    using Telviren.Recorder.Frontend.Interfaces;
    using Telviren.SDK.GUI.Controls;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Camera;
    using Telviren.SDK.Recorder.Interprocess;
    using Telviren.SDK.Window;
    using Telviren.SDK.Messages.CameraControl;
    using OpenTK;
    using Telviren.SDK.ProtocolBuffers.Coordinates;
    using Telviren.SDK.ProtocolBuffers.Data;
    using Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.Configuration;
    using ProtoBuf;
    using OffscreenImageDelegate = Telviren.SDK.Views.Window.OffscreenImageDelegate;
    using Telviren.SDK.Data.Types;
    using IView = Telviren.Recorder.Frontend.Interfaces.IView;
    using CameraWindow = Telviren.SDK.Window.CameraWindow;
    using Rational = Telviren.SDK.ProtocolBuffers.Data.Rational;

    /// <summary>
    /// Direct show virtual cam tab.
    /// </summary>
    public partial class DirectShowVirtualCamTab : UserControlView, IView, ISupportRenderModes, IEmitSelectedCamera<int>, ICanCorrectForYawPitchRoll
    {
        private readonly DirectShowVirtualCamTabPresenter _presenter;
        private CameraMessageController _cameraMsgController;
        private readonly CameraWindow _cameraWindow;
        private readonly CameraOffScreenWindow _cameraOffScreenWindow; // Window for request images of the camera
        private TempControl _control; // Temp control required to have the handle when the off screen camera is created.
        private int _currentRenderMode = 0;
        private bool _enableEncode = false; // Enable encoding via direct show vcam. 

        private uint _frameRate;
        private Telviren.SDK.Recorder.Interprocess.SharedMemory _sharedMemory;
        private const string SourceId = "horusvcamstream1";

        private Size CallbackSize = new Size();

        private IContainer components;

        /// <summary>
        /// Application window for the tab in the center of the application. 
        /// </summary>
        /// <summary>
        /// Builds the on-screen window and its off-screen twin, whose rendered frames go as raw
        /// BGRA messages into the shared memory channel that the virtual camera reads.
        /// </summary>
        public DirectShowVirtualCamTab()
        {
            _cameraWindow = new CameraStreamerWindow();
            _cameraOffScreenWindow = ((CameraStreamerWindow)_cameraWindow).CameraOffScreenWindow;
            _sharedMemory = new Telviren.SDK.Recorder.Interprocess.SharedMemory(SourceId);
            InitializeComponent();
            _cameraOffScreenWindow.OffScreenImageDelegate = OffscreenImageCallback;
        }

        public DirectShowVirtualCamTab(IApplication application, DirectShowVirtualCamTabButtonBar buttonBar)
            : this()
        {
            ApplyInitialSettings(application);
            Presenter = _presenter = new DirectShowVirtualCamTabPresenter(this, buttonBar, application);
        }

        /// <summary>
        /// Application tab for the docking mode. 
        /// </summary>
        public DirectShowVirtualCamTab(IApplication application, DirectShowVirtualCamTabButtonBar buttonBar, ITabPresenter dockedPresenter)
            : this(application, buttonBar)
        {
        }

        /// <summary>
        /// Event if the render mode changes. 
        /// </summary>
        public event EventHandler RenderModeChanged;

        /// <summary>
        /// Event if a double click on the center control occurs. 
        /// </summary>
        public event EventHandler ControlDoubleClick;

        /// <summary>
        /// The frame viewer was loaded and is ready for work (i.e. all contexts created, all threads started). 
        /// </summary>
        public event EventHandler FrameViewerLoaded;

        /// <summary>
        /// Event if a camera is selected. 
        /// </summary>
        public event CameraSelectionChangedEventHandler<int> CameraSelectionChangedEvent;


        private void OffscreenImageCallback(int width, int height, byte[] im, Telviren.SDK.Decoding.Interfaces.Media.PixelFormatType pixelformat)
        {
            if (_enableEncode)
            {
                // Runs once per offscreen frame; when encoding is off the frame is dropped, not
                // queued. Frames go to shared memory only after ApplyVCamSettings has set
                // _enableEncode from the settings page.
                _sharedMemory.Push(CreateRawImageMessage(new OffScreenCallback(width, height, im, pixelformat), _frameRate));
            }
        }

        private byte[] CreateRawImageMessage(OffScreenCallback image, uint framerate)
        {
            // Create protobuf message for pixel info
            Telviren.SDK.ProtocolBuffers.BaseType pb = new Telviren.SDK.ProtocolBuffers.BaseType();
            pb.SourceId = SourceId;

            Telviren.SDK.ProtocolBuffers.Coordinates.Coordinate coordinate = new Telviren.SDK.ProtocolBuffers.Coordinates.Coordinate();
            coordinate.MyType = Telviren.SDK.ProtocolBuffers.Coordinates.Coordinate.Type.Time;
            Time time = new Time
            {
                Format = Telviren.SDK.ProtocolBuffers.Coordinates.Time.TimeFormat.UtcEpoch,
                Source = Telviren.SDK.ProtocolBuffers.Coordinates.Time.TimeSource.Grabber
            };

            DateTime time_now = DateTime.UtcNow;
            // Convert to unix timestamp
            var span = (time_now.Subtract(new DateTime(1970, 1, 1)));
            // Microseconds since the Unix epoch, matching the usec format declared above. One
            // tick is 100 nanoseconds, so ten ticks make a microsecond.
            time.Stamp = (ulong)(span.Ticks / 10);
            // The Time value goes in as protobuf extension field 101 on the coordinate, so the
            // reader must look up that field number; the stamp set above is included.
            Extensible.AppendValue(coordinate, 101, time);
            pb.Coordinates.Add(coordinate);

            Telviren.SDK.ProtocolBuffers.Data.Data data = new Telviren.SDK.ProtocolBuffers.Data.Data();
            data.Buffer = image.Data;
            Rational rational = new Rational
            {
                denominator = framerate,
                numerator = 1
            };

            Metadata metadata = new Metadata { TimeBase = rational };
            data.Metadata = metadata;
            // The data id carries the frame size as text. For example, a 640 by 480 frame gives
            // "raw-640x480".
            data.DataId = string.Format("raw-{0}x{1}", image.Width, image.Height);

            // Create media codec information for protobuf message
            data.Metadata.Codec = new Telviren.SDK.ProtocolBuffers.Data.Codec();
            data.Metadata.Codec.MajorType = Telviren.SDK.ProtocolBuffers.Data.Codec.CodecType.MEDIA;
            // Set video codec for standard frame types
            data.Metadata.Codec.MediaCodec = Telviren.SDK.ProtocolBuffers.Data.Codec.MediaCodecType.VIDEO;

            // Media codec info
            var codecProperties = new CodecProperties();

            // Add specific video codec properties
            var mediaCodecProperties = new MediaCodecProperties();
            // The Specified flag must be set or protobuf-net leaves CodecId out of the serialized
            // message.
            mediaCodecProperties.CodecIdSpecified = true;
            mediaCodecProperties.CodecId = MediaCodecProperties.MediaCodecId.AV_CODEC_ID_RAWVIDEO;


            var videoCodecProperties = new VideoCodecProperties()
            {
                Width = (uint)image.Width,
                Height = (uint)image.Height,
                CodedWidth = (uint)image.Width,
                CodedHeight = (uint)image.Height,
                IsKeyFrame = true,
                PixelFormat = VideoCodecProperties.PixelFormatType.PIX_FMT_BGRA
            };
            // Extension nesting runs inside out: video properties at field 300 in media
            // properties, those at 200 in codec properties, those at 30 in the codec. A reader
            // must unpack them in the reverse order with the same field numbers.
            Extensible.AppendValue(mediaCodecProperties, 300, videoCodecProperties);
            Extensible.AppendValue(codecProperties, 200, mediaCodecProperties);
            Extensible.AppendValue(data.Metadata.Codec, 30, codecProperties);
            pb.Data.Add(data);

            using (var ms = new MemoryStream())
            {
                // The whole frame buffer is copied into the stream and then again into the
                // returned array, so each push holds about two copies of the frame while it runs.
                Serializer.Serialize(ms, pb);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Carries one offscreen frame into CreateRawImageMessage. The byte array is kept as a
        /// reference, not copied.
        /// </summary>
        private class OffScreenCallback
        {
            public OffScreenCallback(int width, int height, byte[] data, Telviren.SDK.Decoding.Interfaces.Media.PixelFormatType pfm)
            {
                Width = width;
                Height = height;
                Data = data;
                Pixelformat = pfm;
            }

            public int Width { get; private set; }
            public int Height { get; private set; }
            public byte[] Data { get; private set; }
            public Telviren.SDK.Decoding.Interfaces.Media.PixelFormatType Pixelformat { get; private set; }
        }

        /// <summary>
        /// Gets or sets a value indicating the RenderMode to use. 
        /// </summary>
        public RenderMode RenderMode
        {
            get
            {
                return _cameraWindow.RenderMode;
            }

            set
            {
                _cameraWindow.RenderMode = value;
                // Keeps the offscreen render in the same mode as the on-screen view, so the
                // virtual camera shows what the tab shows.
                _cameraOffScreenWindow.RenderMode = _cameraWindow.RenderMode; 
                OnRenderModeChanged(this, new RenderModeChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Gets the render modes supported by the camera window.
        /// </summary>
        public IEnumerable<RenderMode> SupportedRenderModes
        {
            get
            {
                return _cameraWindow.SupportedRenderModes;
            }
        }

        /// <summary>
        /// Switch to next render mode at the center
        /// </summary>
        public void SwitchToNextRenderMode()
        {
            // Cycles through the supported modes, wrapping back to the first one after the last.
            // An empty SupportedRenderModes makes this a division by zero. The index only counts
            // calls to this method, so a mode set through the property or through settings is not
            // reflected in it.
            _currentRenderMode = (_currentRenderMode + 1) % SupportedRenderModes.Count();
            RenderMode = SupportedRenderModes.ElementAt(_currentRenderMode);
        }

        /// <summary>
        /// To handle and to route the keypress event
        /// </summary>
        private void CameraViewControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A screenshot is taken on every key press, not only on space.
            _cameraOffScreenWindow.ScreenShot();

            // Switch to the next rendermode when pressing space
            if (e.KeyChar == ' ')
            {
                SwitchToNextRenderMode();
            }
        }

        /// <summary>
        /// OnFrameViewerLoaded passes on the Loaded event from the FrameViewer instance.
        /// </summary>
        private void OnFrameViewerLoaded(object sender, EventArgs e)
        {
            if (FrameViewerLoaded != null)
            {
                FrameViewerLoaded(sender, e);
            }
        }

        /// <summary>
        /// OnRenderModeChanged route a changed rendermode event. 
        /// </summary> 
        private void OnRenderModeChanged(object sender, RenderModeChangedEventArgs e)
        {
            if (RenderModeChanged != null)
            {
                RenderModeChanged(this, EventArgs.Empty);
            }
        }

        private void ApplyInitialSettings(IApplication application)
        {
            ApplyVCamSettings(application.Settings.GetPage<IDirectShowVirtualCamSettingsPage>());
        }

        /// <summary>
        /// Apply camera settings to the fake virtual camera. 
        /// </summary>
        public void ApplyVCamSettings(IDirectShowVirtualCamSettingsPage settings)
        {
            if (settings != null)
            {
                _cameraWindow.RenderMode = settings.RenderMode;
                _cameraOffScreenWindow.RenderMode = settings.RenderMode;

                // Any framerate value not listed falls back to 1 fps. Because the time base is
                // derived from this value, it never becomes zero.
                switch (settings.Framerate)
                {
                    case VirtualCamFps.one:
                        _frameRate = 1; break;
                    case VirtualCamFps.two:
                        _frameRate = 2; break;
                    case VirtualCamFps.four:
                        _frameRate = 4; break;
                    case VirtualCamFps.eight:
                        _frameRate = 8; break;
                    case VirtualCamFps.twelve:
                        _frameRate = 12; break;
                    case VirtualCamFps.sixteen:
                        _frameRate = 16; break;
                    case VirtualCamFps.twentyfour:
                        _frameRate = 24; break;
                    case VirtualCamFps.twentyfive:
                        _frameRate = 25; break;
                    case VirtualCamFps.thirty:
                        _frameRate = 30; break;
                    case VirtualCamFps.sixty:
                        _frameRate = 60; break;
                    default:
                        _frameRate = 1; break;
                }
                // Any size value not listed falls back to 320 by 240. Only the offscreen window is
                // resized; the on-screen window follows the control size instead.
                switch (settings.Size)
                {
                    case VirtualCamSize.w320xh240:
                        _cameraOffScreenWindow.Resize(new Size(320, 240));
                        break;
                    case VirtualCamSize.w512xh256:
                        _cameraOffScreenWindow.Resize(new Size(512, 256));
                        break;
                    case VirtualCamSize.w640xh360:
                        _cameraOffScreenWindow.Resize(new Size(640, 360));
                        break;
                    case VirtualCamSize.w640xh480:
                        _cameraOffScreenWindow.Resize(new Size(640, 480));
                            break;
                    case VirtualCamSize.w1024Xh512:
                        _cameraOffScreenWindow.Resize(new Size(1024, 512));
                        break;
                    case VirtualCamSize.w1280xh720:
                        _cameraOffScreenWindow.Resize(new Size(1280, 720));
                        break;
                    case VirtualCamSize.w1920xh960:
                        _cameraOffScreenWindow.Resize(new Size(1920, 960));
                        break;
                    case VirtualCamSize.w1920xh1080:
                        _cameraOffScreenWindow.Resize(new Size(1920, 1080));
                        break;
                    case VirtualCamSize.w2048xh1024:
                        _cameraOffScreenWindow.Resize(new Size(2048, 1024));
                        break;
                    case VirtualCamSize.w3840Xh1920:
                        _cameraOffScreenWindow.Resize(new Size(3840, 1920));
                        break;
                    case VirtualCamSize.w3840Xh2160:
                        _cameraOffScreenWindow.Resize(new Size(3840, 2160));
                        break;
                    case VirtualCamSize.w4096xh2048:
                        _cameraOffScreenWindow.Resize(new Size(4096, 2048));
                        break;
                    case VirtualCamSize.w4096xh2160:
                        _cameraOffScreenWindow.Resize(new Size(4096, 2160));
                        break;
                    default:
                        _cameraOffScreenWindow.Resize(new Size(320, 240));
                        break;
                }

                // This is set last, after rate and size are applied. While the earlier steps run,
                // the flag still holds its previous value, so an encoding frame can still be
                // pushed before the new values take effect.
                _enableEncode = settings.Enable;
            }
        }

        internal void UploadImages(IEnumerable<IFrameImage> images)
        {
        }


        internal SDK.Utils.OpenGL.IUploaderImage UploaderImage
        {
            set
            {
                _cameraWindow.UploaderImage = value;
                //Always use the dummy uploader for recording, because the 
                //data of the recording window is not shown
                _cameraOffScreenWindow.UploaderImage = new SDK.Utils.OpenGL.UploaderImageDummy();
            }
        }

        internal void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            _cameraWindow.CameraServerConfiguration = config;
        }

        internal void SetCameraControl(ICameraControl control)
        {
            _cameraMsgController.SetCameraControl(control);
        }

        internal void InitCameraControl(ICameraControl control) => _cameraWindow.InitCameraControl(control);

        public void SetRenderParameters(string name, object value) { }

        internal void SendCameraControl(object sender, ICameraControl control)
        {
            _cameraWindow.SetCameraControl(control);
        }

        private void OnControlDoubleClicked(object sender, EventArgs e)
        {
            if (ControlDoubleClick != null)
            {
                ControlDoubleClick(sender, e);
            }
        }

        /// <summary>
        /// ICanCorrectForYawPitchRoll.
        /// </summary>
        /// <param name="yaw">Yaw value.</param>
        /// <param name="pitch">Pitch value.</param>
        /// <param name="roll">Roll value.</param>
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
            base.CreateHandle();
            // The GL window can only attach once the control handle exists, so base.CreateHandle
            // must run first.
            _cameraWindow.CreateHandle(Handle);
        }

        protected override void DestroyHandle()
        {
            // The offscreen window is disposed before the base handle goes. Dispose(bool) disposes
            // it again, so its Dispose must tolerate a second call.
            _cameraOffScreenWindow.Dispose();
            base.DestroyHandle();
        }

        // we are drawing directly onto our owns
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        // pass on surface dimension changes
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _cameraWindow.Resize(Size);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            _cameraWindow.Update();
        }

        protected override void Dispose(bool disposing)
        {
            // The image delegate is cleared first so that no frame callback reaches this control
            // while the windows are being torn down.
            _cameraOffScreenWindow.OffScreenImageDelegate = null;
            _cameraOffScreenWindow.Dispose();
            _cameraWindow.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            // The control embedded in the designer must be a temp control. 
            _control = new TempControl(((CameraStreamerWindow)_cameraWindow).CameraOffScreenWindow);

            SuspendLayout();

            _control.Visible = true;
            _control.Size = new Size(1, 1);
            Controls.Add(_control);

            AutoScaleMode = AutoScaleMode.Font;
            ResumeLayout(false);
        }

        #region Nested Classes

        /// <summary>
        /// CameraStreamerWindow.
        /// </summary>
        internal class CameraStreamerWindow : CameraWindow
        {
            /// <summary>
            /// The offscreen window as member to define the lifecycle.
            /// </summary>
            private readonly CameraStreamerOffScreenWindow _offscreen;

            /// <summary>
            /// The lock shared with the offscreen window.
            /// </summary>
            private readonly object _lock = new object();

            /// <summary>
            /// Initializes a new instance of the CameraStreamerWindow class.
            /// </summary>
            public CameraStreamerWindow()
                : base()
            {
                // The offscreen window is created with the shared lock, so rendering, uploading,
                // resizing and initializing in the two windows never overlap.
                RenderStatistics = false;
                _offscreen = new CameraStreamerOffScreenWindow(_lock);
                // Same implemnentation like base class.
                foreach (var item in this.SupportedRenderModes)
                {
                    // For each supported mode, the offscreen window's own strategy is disposed and
                    // replaced by the on-screen window's strategy. Both windows then render
                    // through the same strategy objects. That sharing is why every Render, Upload,
                    // Init and Update holds the common lock.
                    _offscreen[item].Dispose();
                    _offscreen[item] = this[item];
                }
            }

            /// <summary>
            /// Render override to render the image unflipped.
            /// </summary>
            protected override void Render()
            {
                lock (_lock)
                {
                    // The flip is set inside the lock because the strategy is shared. The
                    // offscreen window sets it to true under the same lock, so each Render must
                    // set it again before drawing.
                    RenderStrategy.FlippedVertical = false;
                    base.Render();
                }
            }

            /// <summary>
            /// Upload override to syncronize data with the offscreen window.
            /// </summary>
            protected override void Upload()
            {
                lock (_lock)
                {
                    base.Upload();
                }
            }

            /// <summary>
            /// Init override to add the upload started state.
            /// </summary>
            protected override void Init()
            {
                lock (_lock)
                {
                    base.Init();
                    // The state is added inside the lock, so the other window never sees an
                    // initialized window without UploadStarted.
                    AddState(SDK.Utils.OpenGL.WindowGLStates.UploadStarted);
                }
            }

            /// <summary>
            /// Gets the Windows offscreen member to defined the lifecycle.
            /// </summary>
            public CameraOffScreenWindow CameraOffScreenWindow
            {
                get { return _offscreen; }
            }

            /// <summary>
            /// Update override to syncronize resizing of the window with the offscreen window.
            /// </summary>
            /// <param name="size">Size of the window.</param>
            protected override void Update(Size size)
            {
                lock (_lock)
                {
                    base.Update(size);
                }
            }
        }

        /// <summary>
        /// CameraStreamerOffScreenWindow.
        /// </summary>
        internal class CameraStreamerOffScreenWindow : CameraOffScreenWindow
        {
            private readonly object _lock;

            /// <summary>
            /// Initializes a new instance of the CameraStreamerOffScreenWindow class.
            /// </summary>
            public CameraStreamerOffScreenWindow(object lockobject)
                : base()
            {
                _lock = lockobject;
            }

            /// <summary>
            /// Override to lock _lockobject on enter and to set flipped to true.
            /// </summary>
            protected override void Render()
            {
                lock (_lock)
                {
                    // The offscreen image is rendered flipped, while the on-screen window renders
                    // unflipped with the same shared strategy.
                    RenderStrategy.FlippedVertical = true;
                    base.Render();
                }
            }

            /// <summary>
            /// Override to lock _lockobject on enter.
            /// </summary>
            protected override void Upload()
            {
                lock (_lock)
                {
                    base.Upload();
                }
            }

            /// <summary>
            /// Override to lock _lockobject on enter. 
            /// </summary>
            /// <param name="size">Size of the windows</param>
            protected override void Update(Size size)
            {
                lock (_lock)
                {
                    base.Update(size);
                }
            }

            /// <summary>
            /// Override to lock _lockobject on enter to add state UploadStarted as CameraWindow does not open the context on its own.
            /// </summary>
            protected override void Init()
            {
                lock (_lock)
                {
                    base.Init();
                    // The offscreen window also marks the engine as enabled and started. The
                    // on-screen Init only adds UploadStarted.
                    AddState(SDK.Utils.OpenGL.WindowGLStates.EngineEnabledAndStarted | SDK.Utils.OpenGL.WindowGLStates.UploadStarted);
                }
            }
        }

        /// <summary>
        /// TempControl to have control handle earlier available.
        /// </summary>
        internal class TempControl : UserControl
        {
            private readonly CameraOffScreenWindow _window;

            /// <summary>
            /// Initializes a new instance of the TempControl class.
            /// </summary>
            public TempControl(CameraOffScreenWindow window)
            {
                _window = window;
            }

            /// <summary>To call window CreateHandle which otherwise happens too late.</summary>
            protected override void CreateHandle()
            {
                base.CreateHandle();
                // Gives the offscreen window a native handle while the designer builds the tab,
                // before the tab's own handle exists.
                _window.CreateHandle(this.Handle);
            }

            /// <summary>
            /// To dispose the offscreen window before the normal control will be dsposed, otherwise there will be IntPtr.Zero references.  
            /// </summary>
            protected override void DestroyHandle()
            {
                // The offscreen window is released while this handle is still valid.
                _window.Dispose();
                base.DestroyHandle();
            }
        }
        #endregion
    }
}
