/*
 * Drives the live-streams tab. It subscribes for images to each catalog entry, both existing and
 * newly added, passes received frame images to the view, and turns incoming messages into viewer
 * updates: PTZ commands become camera-control objects, and quaternion sensors become a rotation.
 * It also builds the camera server configuration, either from a file named in the settings or from
 * the catalog's stream indices. Render mode, sensitivity settings and full-screen state are kept
 * in step between the button bar, the view, user settings and, for a full-screen copy, the docked
 * presenter it came from.
 */
using System;
using System.Collections.Generic;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using System.Linq;
using System.Windows.Forms;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using OpenTK;
using Telviren.SDK.Interfaces.Messages.Commands;
using Telviren.SDK.Utils.OpenGL;
using System.Collections;
using Telviren.SDK.Interfaces.Messages.Sensors;
using System.Threading;
using Telviren.SDK.Messages.CameraControl;
using Telviren.SDK.Interfaces.Enumerations;
using System.Globalization;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.Recorder.Frontend.Tabs.Messages;
using System.IO;
using CameraControl = Telviren.Recorder.Frontend.Tabs.Messages.CameraControl;
using CameraOrientation = Telviren.Recorder.Frontend.Tabs.Messages.CameraOrientation;
using CameraLens = Telviren.Recorder.Frontend.Tabs.Messages.CameraLens;


namespace Telviren.Recorder.Frontend.Tabs
{
    public class CameraStreamsTabPresenter : TabPresenter<CameraStreamsTab>
    {
        #region Fields

        private CameraStreamsButtonBar _buttonBar;
        private readonly ILiveStreamsSettingsPage _streamsSettings;
        private static readonly List<string> CameraNames = new List<string>()
        {
            "SONY", "CAM", "LADYBUG", "HTTP", "MEDIAFOUNDATION", "AVT", "GIGE"
        };
        #endregion

        #region Properties

        /// <summary>
        /// Gets the preferred screen for the full screen mode.
        /// </summary>
        /// <returns>Returns the screen for the full screen mode.</returns>
        protected override Screen FullScreenScreen
        {
            get { return _streamsSettings.TabsLiveStreamsFullScreenScreen; }
        }

        /// <summary>
        /// Guards sensor processing in subscription_MessageReceived. It is only taken with
        /// TryEnter, so a message that arrives while another holds it skips its sensors instead of
        /// waiting.
        /// </summary>
        private Object _lock;

        #endregion
        #region Constructor
        public CameraStreamsTabPresenter(CameraStreamsTab view, CameraStreamsButtonBar buttonBar, IApplication application) :
            base(view, application)
        {
            _lock = new Object();
            _buttonBar = buttonBar;
            _streamsSettings = application.Settings.GetPage<ILiveStreamsSettingsPage>();
            // Saving the settings page rereads the configuration file, so a changed .hsf path or
            // display-statistics flag takes effect without reopening the tab.
            _streamsSettings.SettingsSaving += _streamsSettings_SettingsSaving;

            // Entries already in the catalog are subscribed here; later ones arrive through
            // CatalogEntryAdded below.
            SubscribeToStreams();

            Application.StreamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
            Application.AfterMainViewLoad += OnMainViewActivated;

            View.UploaderImage = application.ImageUploader;
            View.RenderModeChanged += OnRenderModeChanged;

            _buttonBar.RenderModeButtonPressed += OnRenderModeButtonPressed;
            _buttonBar.SensitivitySettingsChanged += OnSensitivitySettingsChanged;
            _buttonBar.SaveSensitivitySettingsClick += OnSaveSensitivitySettingsClick;
        }

        public CameraStreamsTabPresenter(CameraStreamsTab view, CameraStreamsButtonBar buttonBar, IApplication application, ITabPresenter dockedPresenter) :
            this(view, buttonBar, application)
        {
            // Set after the chained constructor has finished its setup; it is read later in
            // OnViewInitialized, LoadUserSettings and the double-click handler.
            DockedPresenter = dockedPresenter;
        }
        #endregion

        #region Methods

        private void _streamsSettings_SettingsSaving(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ApplyLiveStreamsSettings(true);
        }

        /// <summary>
        /// Subscribe to Sreams
        /// </summary>
        private void SubscribeToStreams()
        {
            foreach (ICatalogEntry entry in Application.StreamsManager.Catalog)
            {
                ProcessCatalogEntry(entry);
            }
        }

        /// <summary>
        /// Method called when render mode buton changed its value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRenderModeButtonPressed(object sender, CameraStreamsButtonBar.RenderModeButtonPressedEventArgs e)
        {
            // If the viewer raises RenderModeChanged for this assignment, OnRenderModeChanged
            // brings the button bar into line.
            View.RenderMode = e.RenderMode;
        }

        /// <summary>
        /// Method called when render mode changed its value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRenderModeChanged(object sender, EventArgs e)
        {
            // Keeps the button bar's mode display matched to the view whatever changed the mode:
            // the button bar, the settings or the docked presenter.
            _buttonBar.UpdateRenderMode(View.RenderMode);
        }

        /// <summary>
        /// Catalog received a new entry
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Catalog entry added arguments</param>
        private void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
        {
            ProcessCatalogEntry(e.Entry);
        }

        /// <summary>
        /// Process Catalog Entry
        /// </summary>
        /// <param name="entry"></param>
        void ProcessCatalogEntry(ICatalogEntry entry)
        {
            IImageStreamSubscription subscription;
            // When SubscribeToImages returns null, no handlers are attached, but the settings are
            // still reapplied below.
            subscription = Application.StreamsManager.SubscribeToImages(this, entry);
            if (subscription != null)
            {
                subscription.Initialized += (sender, args) =>
                {
                    InitializeSubscriptionToEntry(subscription, entry);
                };

                subscription.MessageReceived += subscription_MessageReceived;
                // Frame images go straight to the view, while messages go through
                // subscription_MessageReceived.
                subscription.ImageReceived += (sender, args) => View.UploadImages(args.FrameImages);
            }

            // With false, a configured .hsf file is not reread, but the catalog-based
            // configuration is rebuilt, so each new entry adds its stream indices.
            ApplyLiveStreamsSettings(false);
        }

        /// <summary>
        /// Method needed to Initialize Subscription To Entry
        /// </summary>
        /// <param name="subscription"></param>
        /// <param name="entry"></param>
        void InitializeSubscriptionToEntry(IImageStreamSubscription subscription, ICatalogEntry entry)
        {
        }

        /// <summary>
        /// Method prepared to view initialized event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnViewInitialized(object sender, EventArgs e)
        {
            // Passing true rereads the .hsf file if one is configured. The docked presenter's
            // render mode is then copied, so a full-screen copy opens in the same mode.
            ApplyLiveStreamsSettings(true);
            View.ControlDoubleClick += View_ControlDoubleClick;
            View.FrameViewerLoaded += OnViewFrameViewerLoaded;

            var dockedPresenter = DockedPresenter as CameraStreamsTabPresenter;
            if (dockedPresenter != null)
            {
                View.RenderMode = dockedPresenter.View.RenderMode;
            }
        }

        /// <summary>
        /// Method applies all settings that are used for live streams
        /// </summary>
        /// <param name="reloadFromFile"></param>
        void ApplyLiveStreamsSettings(bool reloadFromFile)
        {
            //Priority is .hsf file(HsfPath)
            if (!string.IsNullOrEmpty(_streamsSettings.TabsLiveStreamsHsfPath) && File.Exists(_streamsSettings.TabsLiveStreamsHsfPath))
            {
                // The file path wins whenever it names an existing file. In that branch nothing is
                // built from the catalog, even when reloadFromFile is false and no file is read.
                if (reloadFromFile)
                {
                    CameraServerConfiguration config;
                    config = CameraServerConfiguration.CreateFromFile(_streamsSettings.TabsLiveStreamsHsfPath);

                    View.SetCameraServerConfiguration(config);
                }
            }
            else
            {
                // Catalog is filled, load StreamIndex names
                if (Application.StreamsManager.Catalog.Any(x => x.Grabbers.Any(y => y.StreamIndices.Any())))
                {
                    // Only attempted once at least one grabber lists a stream index. Each stream
                    // index maps to a name taken from its grabber; for example, grabber 2 with
                    // indices "0" and "1" gives {"0":"Cam2","1":"Cam2"}. ToDictionary throws on a
                    // repeated stream index, and the catch then leaves the view's previous
                    // configuration unchanged.
                    try
                    {
                        Dictionary<string, string> cameras = Application.StreamsManager.Catalog
                                                        .SelectMany(x => x.Grabbers)
                                                        .SelectMany(x => x.StreamIndices
                                                            .Select(y => new { Name = "Cam" + x.Name.ToString(CultureInfo.InvariantCulture), StreamIndex = y }))
                                                        .ToDictionary(x => x.StreamIndex, x => x.Name);

                        CameraServerConfiguration config;
                        config = CameraServerConfigurationFactory.CreateCameraServerConfiguration(ParseStreamIndices(cameras));

                        View.SetCameraServerConfiguration(config);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Applied on every call, in both branches and even when building the configuration
            // failed.
            View.DisplayStatistics = _streamsSettings.TabsLiveStreamsDisplayStatistics;
        }

        /// <summary>
        /// Method needed to parse stream indices from storage
        /// </summary>
        /// <param name="cameras"></param>
        /// <returns></returns>
        IDictionary<int, string> ParseStreamIndices(Dictionary<string, string> cameras)
        {
            // Keys that do not parse as integers under the invariant culture are dropped. When two
            // keys parse to the same number, the one the enumeration reaches first is kept. For
            // example, {"3":"Cam1","x":"Cam2"} gives {3:"Cam1"}.
            IDictionary<int, string> result = new Dictionary<int, string>();
            foreach (var camera in cameras)
            {
                int streamIndex;
                if (int.TryParse(camera.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out streamIndex) && !result.ContainsKey(streamIndex))
                {
                    result.Add(streamIndex, camera.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Method prepared for loading view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnViewLoad(object sender, EventArgs e)
        {
            // Matches the button bar to the view's current mode, then fills the sensitivity
            // controls.
            _buttonBar.UpdateRenderMode(View.RenderMode);
            LoadUserSettings();
        }

        /// <summary>
        /// Method responsible for loading user inputs
        /// </summary>
        void LoadUserSettings()
        {
            // A docked tab reads the persisted user settings. A full-screen copy takes the docked
            // tab's current button-bar values, so adjustments not yet saved carry over.
            CameraStreamsTabPresenter dockedPresenter = DockedPresenter as CameraStreamsTabPresenter;
            if (dockedPresenter == null)
            {
                _buttonBar.SensitivityX = Application.Settings.UserSettings.SensitivityX;
                _buttonBar.SensitivityY = Application.Settings.UserSettings.SensitivityY;
                _buttonBar.SensitivityZoom = Application.Settings.UserSettings.SensitivityZoom;
                _buttonBar.InvertX = Application.Settings.UserSettings.InvertX;
                _buttonBar.InvertY = Application.Settings.UserSettings.InvertY;
                _buttonBar.Flip = Application.Settings.UserSettings.Flip;
            }
            else
            {
                _buttonBar.SensitivityX = dockedPresenter._buttonBar.SensitivityX;
                _buttonBar.SensitivityY = dockedPresenter._buttonBar.SensitivityY;
                _buttonBar.SensitivityZoom = dockedPresenter._buttonBar.SensitivityZoom;
                _buttonBar.InvertX = dockedPresenter._buttonBar.InvertX;
                _buttonBar.InvertY = dockedPresenter._buttonBar.InvertY;
                _buttonBar.Flip = dockedPresenter._buttonBar.Flip;
            }
        }

        /// <summary>
        /// Method  prepared for view frame viewer loaded event 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewFrameViewerLoaded(object sender, EventArgs e)
        {
            // Once the viewer has a window handle, the current button-bar sensitivity settings are
            // pushed into it.
            ApplyButtonBarSensitivitySettingsToView();
        }

        private void View_ControlDoubleClick(object sender, EventArgs e)
        {
            // After the toggle, the docked view takes this view's render mode, so a mode picked in
            // full screen survives the switch back; OnViewInitialized copies it the other way.
            ToggleFullScreen();

            var dockedPresenter = DockedPresenter as CameraStreamsTabPresenter;
            if (dockedPresenter != null)
            {
                dockedPresenter.View.RenderMode = View.RenderMode;
            }
        }

        private void OnMainViewActivated(object sender, EventArgs e)
        {
            // Startup full screen happens only when the setting is on and this presenter is
            // attached to a tab that has a factory.
            if (Application.Settings.GetPage<ILiveStreamsSettingsPage>().TabsLiveStreamsFullScreenStartup
                && Tab != null && Tab.Factory != null)
            {
                this.ToggleFullScreen();
            }
        }

        private void subscription_MessageReceived(object sender, IMessageReceivedEventArgs e)
        {
            // PTZ commands are handled before the lock is tried, so they are never skipped; only
            // the sensor part of a message can be dropped.
            foreach (ICommand command in e.Message.Commands)
            {
                if ((command is IPTZCommand))
                {
                    PTZMessage(command as IPTZCommand);
                }
            }
            if (!Monitor.TryEnter(_lock))
            {
                return;
            }
            foreach (ISensor item in e.Message.Sensors)
            {
                // Only a one-dimensional vector of 4 values in Quaternion units is treated as an
                // orientation quaternion.
                if (item.Structure == StructureTypes.VECTOR && item.Dimension.Count() == 1 && item.Dimension.ElementAt(0) == 4 && item.Units == Units.Quaternion)
                {
                    List<double> value = item.DoubleValue.ToList();
                    // Sensor values arrive as W, X, Y, Z, while Quaterniond takes X, Y, Z, W, so
                    // value[0] is passed last; for example, [1, 0, 0, 0] becomes the identity (0,
                    // 0, 0, 1).
                    Quaterniond data = new Quaterniond(value[1], value[2], value[3], value[0]);
                    UpdatePosition(data);
                }
            }
            Monitor.Exit(_lock);
        }

        /// <summary>
        /// Method responsible for updating rotation matrix
        /// </summary>
        /// <param name="q"></param>
        private void UpdatePosition(Quaterniond q)
        {
            // Negating X, Y and Z gives the conjugate, which for a unit quaternion is the opposite
            // rotation. For example, (0, 0, 0.7071, 0.7071), which is 90 degrees about Z, is sent
            // as (0, 0, -0.7071, 0.7071), which is -90 degrees about Z.
            View.SetRotation(new Quaterniond(-q.X, -q.Y, -q.Z, q.W));
        }

        /// <summary>
        /// Method responsible for updating rotation matrix
        /// </summary>
        /// <param name="coordinate"></param>
        private void UpdatePosition(IGeographicCoordinate coordinate)
        {
            // Corrects only when all three angles are present; if any is missing, the view is left
            // untouched.
            if (coordinate.Pitch != null && coordinate.Roll != null && coordinate.Yaw != null)
            {
                View.CorrectYawPitchRoll(coordinate.Yaw.Value, coordinate.Pitch.Value, coordinate.Roll.Value);
            }
        }

        /// <summary>
        /// Method responsible for handling PTZ message from the ICommand array
        /// </summary>
        /// <param name="command">ICommand type from Message</param>
        private void PTZMessage(IPTZCommand command)
        {
            // A control with no orientation, no lens entry and no stop flag is not passed on.
            // Others travel through the view's message controller before reaching the viewer.
            if (command.CameraControl.Orienations.Count() > 0 || command.CameraControl.Lenses.Count() > 0 || command.CameraControl.Stop)
            {
                View.SetCameraControl(command.CameraControl);
            }
        }

        /// <summary>
        /// Method responsible for correct tab view 
        /// </summary>
        /// <param name="newValue"></param>
        protected override void OnFullScreenChanged(bool newValue)
        {
            // Only the docked presenter hides its view while full screen is on and shows it again
            // afterwards; the full-screen presenter's own view is left alone.
            if (!IsFullScreenPresenter)
            {
                View.Visible = !newValue;
            }
        }

        /// <summary>
        /// Method prepared for save sensitivity settings button click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSaveSensitivitySettingsClick(object sender, EventArgs e)
        {
            // Copies all six button-bar values into the user settings and persists them; these are
            // what a docked tab loads in LoadUserSettings.
            Application.Settings.UserSettings.SensitivityX = _buttonBar.SensitivityX;
            Application.Settings.UserSettings.SensitivityY = _buttonBar.SensitivityY;
            Application.Settings.UserSettings.SensitivityZoom = _buttonBar.SensitivityZoom;
            Application.Settings.UserSettings.InvertX = _buttonBar.InvertX;
            Application.Settings.UserSettings.InvertY = _buttonBar.InvertY;
            Application.Settings.UserSettings.Flip = _buttonBar.Flip;
            Application.Settings.UserSettings.Save();
        }

        /// <summary>
        /// Method prepared for change sensitivity settings event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSensitivitySettingsChanged(object sender, EventArgs e)
        {
            ApplyButtonBarSensitivitySettingsToView();
        }

        /// <summary>
        /// Method prepared for applying view settings
        /// </summary>
        void ApplyButtonBarSensitivitySettingsToView()
        {
            try
            {
                // All six values are sent together on every change, not only the one that changed.
                // They reach the viewer through InitCameraControl, not the message controller used
                // for PTZ commands.
                var cameraControl = new CameraControl(true);
                cameraControl.Add(CameraOrientation.SensitivityX(_buttonBar.SensitivityX));
                cameraControl.Add(CameraOrientation.SensitivityY(_buttonBar.SensitivityY));
                cameraControl.Add(CameraLens.ZoomSensitivity(_buttonBar.SensitivityZoom));
                cameraControl.Add(CameraOrientation.InvertedX(_buttonBar.InvertX));
                cameraControl.Add(CameraOrientation.InvertedY(_buttonBar.InvertY));
                cameraControl.Add(CameraOrientation.Flip(_buttonBar.Flip));
                View.InitCameraControl(cameraControl);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
