/*
 * Drives the virtual camera tab by subscribing to the image streams of every catalog entry, both
 * those present at construction and any added later. It feeds the view a camera server
 * configuration, taken from a configured file when one exists and otherwise built from the
 * catalog's grabber stream indices. The stored virtual camera settings are pushed to the view and
 * button bar when the view initializes and whenever either settings page is saved. Render mode is
 * kept in step between the button bar, the view and a docked camera streams presenter. Yaw, pitch
 * and roll from incoming stream messages are forwarded to the view.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.Configuration;
using Telviren.Recorder.Frontend.Tabs.Messages;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces.Messages.Commands;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Math.Camera;
using System.Globalization;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam
{
	#region CLASS DirectShowVirtualCamTabPresenter

	internal class DirectShowVirtualCamTabPresenter : TabPresenter<DirectShowVirtualCamTab>
	{
		#region ATTRIBUTES

		/// <summary>
		/// Ref to the Tab buttonbar
		/// </summary>
		private DirectShowVirtualCamTabButtonBar _buttonBar;

		/// <summary>
		/// Guards coordinate handling in subscription_MessageReceived, where it is taken
		/// non-blockingly so that overlapping messages skip their coordinates instead of queuing.
		/// </summary>
		private object _lock;

		/// <summary>
		/// Live Streams Settings
		/// </summary>
		private readonly ILiveStreamsSettingsPage _liveStreamsSettings;

		private readonly IDirectShowVirtualCamSettingsPage _vcamSettings;

		/// <summary>
		/// Camera names
		/// </summary>
		private static readonly List<string> CameraNames = new List<string>
														   {
															   "SONY",
															   "CAM",
															   "LADYBUG",
															   "HTTP",
															   "MEDIAFOUNDATION",
															   "AVT",
															   "GIGE"
														   };

		#endregion ATTRIBUTES

		#region CONSTRUCTORS

		/// <summary>
		/// Both settings pages must be fetched before SubscribeToStreams, because
		/// ProcessCatalogEntry calls ApplyLiveStreamsSettings, which reads _liveStreamsSettings.
		/// </summary>
		public DirectShowVirtualCamTabPresenter(DirectShowVirtualCamTab view, DirectShowVirtualCamTabButtonBar buttonBar, IApplication application) : base(view, application)
		{
			_lock = new object();
			_buttonBar = buttonBar;
			_liveStreamsSettings = application.Settings.GetPage<ILiveStreamsSettingsPage>();
			_liveStreamsSettings.SettingsSaving += LiveStreamsSettingsSave;
			_vcamSettings = application.Settings.GetPage<IDirectShowVirtualCamSettingsPage>();
			_vcamSettings.SettingsSaving += VCamSettingsSettingsSave;

			// Covers entries already in the catalog, while the CatalogEntryAdded handler on the
			// next line covers entries added afterwards.
			SubscribeToStreams();
			application.StreamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
			application.AfterMainViewLoad += OnMainViewActivated;

			View.UploaderImage = application.ImageUploader;
			View.RenderModeChanged += OnRenderModeChanged;
			_buttonBar.RenderModeButtonPressed += OnRenderModeButtonPressed;
		}

		/// <summary>
		/// The docked presenter is the one whose render mode is copied at initialization and
		/// updated on double-click.
		/// </summary>
		public DirectShowVirtualCamTabPresenter(DirectShowVirtualCamTab view, DirectShowVirtualCamTabButtonBar buttonBar, IApplication application, ITabPresenter dockedPresenter) : this(view, buttonBar, application)
		{
			DockedPresenter = dockedPresenter;
		}

		private void LiveStreamsSettingsSave(object sender, CancelEventArgs e)
		{
			// A save re-reads the configuration file, unlike the per-entry call in
			// ProcessCatalogEntry.
			ApplyLiveStreamsSettings(true);
		}

		private void VCamSettingsSettingsSave(object sender, CancelEventArgs e)
		{
			ApplyVCamSettings();
		}
		#endregion CONSTRUCTORS

		#region METHODS

		private void SubscribeToStreams()
		{

			foreach (ICatalogEntry entry in Application.StreamsManager.Catalog)
			{
				ProcessCatalogEntry(entry);
			}
		}

		/// <summary>
		/// A button press only sets the view, and the view's RenderModeChanged event then updates
		/// the button bar.
		/// </summary>
		private void OnRenderModeButtonPressed(object sender, DirectShowVirtualCamTabButtonBar.RenderModeButtonPressedEventArgs e)
		{
			View.RenderMode = e.RenderMode;
		}

		private void OnRenderModeChanged(object sender, EventArgs e)
		{
			_buttonBar.UpdateRenderMode(View.RenderMode);
		}

		private void OnCatalogEntryAdded(object sender, Interfaces.EventArgs.ICatalogEntryAddedEventArgs e)
		{
			ProcessCatalogEntry(e.Entry);
		}

		private void ProcessCatalogEntry(ICatalogEntry entry)
		{
			// SubscribeToImages may return null, and in that case no handlers are attached but the
			// settings are still applied below.
			IImageStreamSubscription subscription = Application.StreamsManager.SubscribeToImages(this, entry);
			if (subscription != null)
			{
				subscription.Initialized += (sender, args) => InitializeSubscriptionToEntry(subscription, entry);
				subscription.MessageReceived += subscription_MessageReceived;
			}

			// Passing false avoids re-reading the file for each entry, so only the catalog-based
			// configuration is rebuilt, and only when no usable file path is set.
			ApplyLiveStreamsSettings(false);
		}

		private void InitializeSubscriptionToEntry(IImageStreamSubscription subscription, ICatalogEntry entry)
		{
		}

		/// <summary>
		/// The stored settings are applied first, so a render mode copied from a docked camera
		/// streams presenter takes priority over the stored one.
		/// </summary>
		protected override void OnViewInitialized(object sender, EventArgs e)
		{
			ApplyLiveStreamsSettings(true);
			ApplyVCamSettings();
			View.ControlDoubleClick += View_ControlDoubleClick;
			View.FrameViewerLoaded += OnViewFrameViewerLoaded;

			var cameraStreamsPresenter = DockedPresenter as CameraStreamsTabPresenter;
			if (cameraStreamsPresenter != null)
				View.RenderMode = cameraStreamsPresenter.View.RenderMode;
		}


		/// <summary>
		/// A non-empty path to an existing file takes precedence, and it is only loaded when
		/// reloadFromFile is true. Otherwise the configuration is generated from the catalog.
		/// </summary>
		private void ApplyLiveStreamsSettings(bool reloadFromFile)
		{
			//Configs takes the preference
			if (!string.IsNullOrEmpty(_liveStreamsSettings.TabsLiveStreamsHsfPath) && System.IO.File.Exists(_liveStreamsSettings.TabsLiveStreamsHsfPath))
			{
				if (reloadFromFile)
				{
					CameraServerConfiguration conf = CameraServerConfiguration.CreateFromFile(_liveStreamsSettings.TabsLiveStreamsHsfPath);
					View.SetCameraServerConfiguration(conf);
				}
			}
			else
			{	// No configs => Generic configs
				// A generic configuration is built only if at least one grabber has at least one
				// stream index, and otherwise the view's configuration is left unchanged.
				bool containsEnabledCams = Application.StreamsManager.Catalog.Any(x => x.Grabbers.Any(y => y.StreamIndices.Any()));

				if (containsEnabledCams)
				{
					try
					{
						// Pairs each stream index with "Cam" plus its grabber's name, so a grabber
						// named B with indices "0" and "1" yields {"0": "CamB", "1": "CamB"}.
						var camerasStreamsCouples = from catalogEntry in Application.StreamsManager.Catalog
										from grabber in catalogEntry.Grabbers
										from streamIndex in grabber.StreamIndices
										select new { CamName= "Cam" + grabber.Name.ToString(CultureInfo.InvariantCulture), streamIndex = streamIndex };
						// The same index under two grabbers makes ToDictionary throw, and the
						// catch then leaves the view's configuration unchanged.
						var cameras = camerasStreamsCouples.ToDictionary(x=>x.streamIndex,x=>x.CamName);
						CameraServerConfiguration recorderConfiguration = CameraServerConfigurationFactory.CreateCameraServerConfiguration(ParseStreamIndices(cameras));
						View.SetCameraServerConfiguration(recorderConfiguration);
					}
					catch (Exception)
					{
						
					}
				}
			}
		}

		/// <summary>
		/// Keeps only keys that parse as invariant-culture integers, and for keys with the same
		/// value the first one enumerated wins. For example, {"2": "CamA", "02": "CamB", "x":
		/// "CamC"} gives {2: "CamA"}.
		/// </summary>
		private IDictionary<int, string> ParseStreamIndices( Dictionary<string,string> cameras)
		{
			var result = new Dictionary<int, string>();
			int number;
			foreach (var cam in cameras)
			{
				if (int.TryParse(cam.Key, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				{
					if(!result.ContainsKey(number))
						result.Add(number,cam.Value);
				}
			}
			return result;
		}

		private void ApplyVCamSettings()
		{
			View.ApplyVCamSettings(_vcamSettings);
			// Takes the button bar's render mode from the stored setting, not from the view.
			_buttonBar.UpdateRenderMode(_vcamSettings.RenderMode);
		}

		protected override void OnViewLoad(object sender, EventArgs e)
		{
			_buttonBar.UpdateRenderMode(View.RenderMode);
			LoadUserSettings();
		}

		private void LoadUserSettings()
		{
		}

		private void OnViewFrameViewerLoaded(object sender, EventArgs e)
		{
			ApplyButtonBarSensitivitySettingsToView();
		}

		/// <summary>
		/// View full screen
		/// </summary>
		private void View_ControlDoubleClick(object sender, EventArgs e)
		{
			// After toggling full screen, this view's render mode is copied back to a docked
			// camera streams presenter so that both stay in step.
			ToggleFullScreen();

			CameraStreamsTabPresenter cameraTabPresenter = DockedPresenter as CameraStreamsTabPresenter;
			if (cameraTabPresenter != null)
			{
				cameraTabPresenter.View.RenderMode = View.RenderMode;
			}
		}

		/// <summary>
		/// Occurs when the main view is activated.
		/// </summary>
		private void OnMainViewActivated(object sender, EventArgs e)
		{
			ILiveStreamsSettingsPage settings = Application.Settings.GetPage<ILiveStreamsSettingsPage>();

			// Fullscreen ?
			if (settings.TabsLiveStreamsFullScreenStartup)
			{
				// Full screen at startup is applied only when the tab and its factory exist.
				if (Tab != null && Tab.Factory != null)
					ToggleFullScreen();
			}
		}

		private void subscription_MessageReceived(object sender, Interfaces.EventArgs.IMessageReceivedEventArgs e)
		{
			foreach (ICommand command in e.Message.Commands)
			{
				if (command is IPTZCommand)
				{
					// Each PTZ command is dispatched on its own, outside the lock.
					PTZMessage(command as IPTZCommand);
				}
			}
			// TryEnter does not wait, so if another message is still being processed, this
			// message's coordinates are dropped.
			if (Monitor.TryEnter(_lock))
			{
				List<IGeographicCoordinate> coordinates = e.Message.Coordinates.OfType<IGeographicCoordinate>().ToList();
				foreach (IGeographicCoordinate coordinate in coordinates)
				{
					UpdatePosition(coordinate);
				}
				Monitor.Exit(_lock);
			} 
		}

		private void UpdatePosition(IGeographicCoordinate coordinate)
		{
			// The view is corrected only when all three angles are present, and they are passed in
			// the order yaw, pitch, roll.
			if (coordinate.Pitch != null && coordinate.Roll != null && coordinate.Yaw != null)
			{
				View.CorrectYawPitchRoll(coordinate.Yaw.Value, coordinate.Pitch.Value, coordinate.Roll.Value);
			}
		}

		/// <summary>
		/// Handles a PTZ message.
		/// </summary>
		/// <param name="command">The command.</param>
		private void PTZMessage(IPTZCommand command)
		{
		}

		#region PRESERVE VIEW METHODS

		protected override void OnFullScreenChanged(bool newValue)
		{
			// A presenter that is not the full-screen presenter hides its own view while full
			// screen is on and shows it again when full screen is off.
			if (!IsFullScreenPresenter)
			{
				View.Visible = !newValue;
			}
		}

		#endregion PRESERVE VIEW METHODS

		private void ApplyButtonBarSensitivitySettingsToView()
		{
			try
			{
				CameraControl cameraControl = new CameraControl(true);
			}
			catch (Exception)
			{
			}
		}

		#endregion METHODS

	}//end DirectShowVirtualCamTabPresenter

	#endregion // CLASS DirectShowVirtualCamTabPresenter

} //end Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam
