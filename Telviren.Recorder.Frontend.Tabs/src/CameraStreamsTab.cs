/*
 * Hosts one CameraViewControl that fills the tab and serves as the passive view for
 * CameraStreamsTabPresenter. The presenter pushes data in through the internal members, which
 * mostly forward straight to the viewer: server configuration, display flags, frame images,
 * rotation and yaw/pitch/roll corrections. Camera-control commands take a longer path:
 * SetCameraControl hands them to a CameraMessageController, whose NewCamerMessageControlEvent is
 * wired to SendCameraControl, which then reaches the viewer. Viewer events for handle creation,
 * render-mode change and double click are re-raised as this control's own events for the
 * presenter.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Forms;
using Telviren.SDK.GUI.Controls;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Camera;
using OpenTK;
using Telviren.SDK.Interfaces.Messages.Commands;
using Telviren.SDK.Interfaces.Messages.Sensors;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Utils.OpenGL;
using Telviren.SDK.Messages.CameraControl;
using Telviren.Recorder.Frontend.Tabs.Messages;

namespace Telviren.Recorder.Frontend.Tabs
{
    public class CameraStreamsTab : UserControlView, Interfaces.IView
    {
        #region Fields

        private readonly CameraStreamsTabPresenter _presenter;
        /// <summary>
        /// Created inline so that both constructors can subscribe SendCameraControl to it;
        /// camera-control commands from the presenter pass through it before reaching the viewer.
        /// </summary>
        private CameraMessageController _cameraMsgController = new CameraMessageController();

        #endregion

        #region Constructor

        public CameraStreamsTab(IApplication application, CameraStreamsButtonBar buttonBar)
        {
            InitializeComponent();

            // Viewer handlers are hooked before the initial render mode is applied and before the
            // presenter exists; if that assignment raises RenderModeChanged, this tab's own event
            // has no subscriber yet and nothing is forwarded.
            frameViewerControl1.RenderModeChanged += OnRenderModeChanged;
            frameViewerControl1.HandleCreated += OnFrameViewerLoaded;

            ApplyInitialSettings(application);

            Presenter = _presenter = new CameraStreamsTabPresenter(this, buttonBar, application);
            _cameraMsgController.NewCamerMessageControlEvent += SendCameraControl;
        }

        private void ApplyInitialSettings(IApplication application)
        {
            // Takes the render mode stored on the live-streams settings page, replacing the
            // designer default of Selection.
            frameViewerControl1.RenderMode = application.Settings.GetPage<Interfaces.Configuration.ILiveStreamsSettingsPage>().TabsLiveStreamsRenderMode;
        }

        /// <summary>
        /// Builds the full-screen copy that is tied to the docked tab's presenter. It hooks no
        /// viewer events and skips ApplyInitialSettings, so its render mode starts at the designer
        /// value unless the presenter sets it. It calls OnInitialized itself once the presenter is
        /// in place.
        /// </summary>
        public CameraStreamsTab(IApplication application, CameraStreamsButtonBar buttonBar, ITabPresenter dockedPresenter)
        {
            InitializeComponent();

            Presenter = _presenter = new CameraStreamsTabPresenter(this, buttonBar, application, dockedPresenter);
            _cameraMsgController.NewCamerMessageControlEvent += SendCameraControl;

            OnInitialized();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Event resondible for loading CameraViewControle
        /// </summary>
        public event EventHandler FrameViewerLoaded;

        /// <summary>
        /// Event responsible for changing RenderMode
        /// </summary>
        public event EventHandler RenderModeChanged;

        /// <summary>
        /// Gets or Sets whether statistics are displayed.
        /// </summary>
        public bool DisplayStatistics
        {
            get { return frameViewerControl1.DisplayStatistics; }
            set { frameViewerControl1.DisplayStatistics = value; }
        }

        /// <summary>
        /// Gets or Sets the render mode.
        /// </summary>
        public RenderMode RenderMode
        {
            get { return frameViewerControl1.RenderMode; }
            set { frameViewerControl1.RenderMode = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method prepared to frame viewer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFrameViewerLoaded(object sender, EventArgs e)
        {
            if (FrameViewerLoaded != null)
            {
                FrameViewerLoaded(sender, e);
            }
        }

        /// <summary>
        /// Responsible for render mode change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRenderModeChanged(object sender, RenderModeChangedEventArgs e)
        {
            // Subscribers receive this tab as sender and no mode in the arguments; the presenter
            // reads the new value back through the RenderMode property.
            if (RenderModeChanged != null)
            {
                RenderModeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Method responsible for set settings in camera server
        /// </summary>
        /// <param name="config"></param>
        internal void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            frameViewerControl1.CameraServerConfiguration = config;
        }

        /// <summary>
        /// Goes through the message controller rather than straight to the viewer; the controller's
        /// event, subscribed in both constructors, delivers the control to SendCameraControl.
        /// </summary>
        internal void SetCameraControl(ICameraControl control)
        {
            _cameraMsgController.SetCameraControl(control);
        }

        /// <summary>
        /// Unlike SetCameraControl, this goes directly to the viewer; the presenter uses it to push
        /// sensitivity, inversion and flip settings.
        /// </summary>
        internal void InitCameraControl(ICameraControl control)
        {
            frameViewerControl1.InitCameraControl(control);
        }

        internal void SendCameraControl(object sender, ICameraControl control)
        {
            frameViewerControl1.SetCameraControl(control);
        }

        private void OnControlDoubleClicked(object sender, EventArgs e)
        {
            if (ControlDoubleClick != null)
            {
                ControlDoubleClick(sender, e);
            }
        }

        internal void CorrectYawPitchRoll(double yaw, double pitch, double roll)
        {
            frameViewerControl1.CorrectYawPitchRoll(yaw, pitch, roll);
        }

        /// <summary>
        /// Write-only; the presenter assigns the application's image uploader once, in its
        /// constructor.
        /// </summary>
        internal IUploaderImage UploaderImage
        {
            set { frameViewerControl1.UploaderImage = value; }
        }

        internal void UploadImages(System.Collections.Generic.IEnumerable<IFrameImage> images)
        {
            frameViewerControl1.UploadImages(images);
        }

        internal void SetRotation(Quaterniond q)
        {
            frameViewerControl1.SetRotation(q);
        }

        #endregion

        #region WinForms Controls

        private IContainer components;
        private CameraViewControl frameViewerControl1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The viewer is a child in Controls, so base Control disposal releases it rather than
            // components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.frameViewerControl1 = new CameraViewControl();
            this.SuspendLayout();

            // 
            // frameViewerControl1
            // 
            this.frameViewerControl1.BackColor = System.Drawing.Color.Black;
            this.frameViewerControl1.CameraServerConfiguration = null;
            this.frameViewerControl1.DisplayStatistics = true;
            this.frameViewerControl1.Dock = DockStyle.Fill;
            this.frameViewerControl1.Location = new System.Drawing.Point(0, 0);
            this.frameViewerControl1.Name = "frameViewerControl1";
            this.frameViewerControl1.RenderMode = SDK.Interfaces.RenderMode.Selection;
            this.frameViewerControl1.Size = new System.Drawing.Size(703, 418);
            this.frameViewerControl1.TabIndex = 1;
            this.frameViewerControl1.DoubleClick += OnControlDoubleClicked;

            // 
            // CameraStreamsTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.frameViewerControl1);
            this.Name = "CameraStreamsTab";
            this.Size = new System.Drawing.Size(703, 418);
            this.ResumeLayout(false);
        }

        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Raised when the viewer is double-clicked; the presenter responds by toggling full
        /// screen.
        /// </summary>
        public event EventHandler ControlDoubleClick;
        #endregion
    }
}
