using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Controls;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using Telviren.Recorder.Frontend.Application.Configuration;
using Telviren.Recorder.Frontend.Core.Attributes;

using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Interfaces.Enumerations;


namespace Telviren.Recorder.Frontend.Application
{
	class MainScreenPresenter : Presenter<MainScreen>, IMainScreenPresenter
	{
		#region Fields

		/// <summary>
		/// Settings pages are fetched once here, so later reads see the same page objects that
		/// raise SettingsSaving.
		/// </summary>
		private readonly IGeneralSettingsPage _generalSettings;
		private readonly ILayoutSettingsPage _layoutSettings;
		private readonly IPluginsSettingsPage _pluginsSettings;
		[ImportMany(typeof(ITabFactory))] 
		private List<ITabFactory> _tabsFactories = new List<ITabFactory>();
		private List<ITab> _tabs = new List<ITab>();

		#endregion

		#region Constructor
		internal MainScreenPresenter(MainScreen screen, IApplication application) : base(screen, application)
		{
			_generalSettings = application.Settings.GetPage<IGeneralSettingsPage>();

			// Apply some settings
			_layoutSettings = Application.Settings.GetPage<ILayoutSettingsPage>();
			_pluginsSettings = Application.Settings.GetPage<IPluginsSettingsPage>();
			// Layout and branding are reapplied whenever their settings are saved, so changes show
			// without a restart.
			_layoutSettings.SettingsSaving += (s, a) => ApplyLayoutSettings();
			application.Settings.GetPage<IBrandingSettingsPage>().SettingsSaving += (s, a) => ApplyBranding();

			// Register recorder clients events
			Application.RecorderClient.Connected += OnConnected;
			Application.RecorderClient.Disconnected += OnDisconnected;
			// Both the pipeline state reply and pushed state changes go through ShowRecorderState,
			// together with the current connection flag.
			Application.RecorderClient.GetPipelineStateCompleted += (s, a) => View.ShowRecorderState(application.RecorderClient.IsConnected, a.State, a.RecordingState);
			Application.RecorderClient.NewPipelineState += (s, a) => View.ShowRecorderState(application.RecorderClient.IsConnected, a.State, a.RecordingState);
			Application.RecorderClient.DiscoverDevicesCompleted += RecorderClient_DiscoverDevicesCompleted;

			// Setup tabs
			OrderTabFactories();

			// Register view events
			View.SelectedTabChanged += View_SelectedTabChanged;
			View.Activated += OnViewActivated;
			View.OptionsClicked += View_OptionsClicked;
		}

		void RecorderClient_DiscoverDevicesCompleted(object sender, IDiscoverDevicesCompletedEventArgs e)
		{

		}
		#endregion

		#region Methods
		private void OrderTabFactories()
		{
			// Sort tabs according to order attribute
			var factories = new List<KeyValuePair<ITabFactory, int>>();
			foreach (var factory in _tabsFactories)
			{
				// Only the first Order attribute declared directly on the factory's own type
				// counts; inherited attributes are ignored.
				OrderAttribute firstOrderAttribute = factory.GetType().GetCustomAttributes(typeof (OrderAttribute), false).Cast<OrderAttribute>().FirstOrDefault();

				// Factories without an Order attribute get int.MaxValue, so they sort after every
				// ordered factory.
				factories.Add(new KeyValuePair<ITabFactory, int>(factory, firstOrderAttribute != null ? firstOrderAttribute.Order : int.MaxValue));
			}
			// OrderBy is a stable sort, so factories with equal order, including all unordered
			// ones, keep their import order.
			_tabsFactories = factories.OrderBy(x => x.Value).Select(x => x.Key).ToList();
		}

		/// <summary>
		/// Show a settings dialog
		/// </summary>
		void View_OptionsClicked(object sender, EventArgs e)
		{
			var dialog = Application.CompositionManager.GetInstanceOf<SettingsDialog>();
			dialog.ShowDialog(View);
		}

		/// <summary>
		/// Called when connected to the recorder
		/// </summary>
		private void OnConnected(object sender, EventArgs e)
		{
			// Catalog and pipeline state are requested on every connect, so the view refreshes
			// after a reconnect too.
			Application.RecorderClient.GetCatalogAsync();
			Application.RecorderClient.GetPipelineStateAsync();
		}

		/// <summary>
		/// Called when disconnected from the recorder
		/// </summary>
		private void OnDisconnected(object sender, EventArgs e)
		{
			// NoPipeline is passed as the pipeline and recording state, because no state is
			// known while disconnected.
			View.ShowRecorderState(false, PipelineState.NoPipeline, RecordingState.NoPipeline);
		}

		/// <summary>
		/// Connect to a recorder with the given address and port
		/// </summary>
		public void Connect(string address, int port)
		{
			Application.RecorderClient.Connect(address, port);
		}

		/// <summary>
		/// Called when the view is initialized
		/// </summary>
		protected override void OnViewInitialized(object sender, EventArgs args)
		{
			ApplyBranding();

			// The saved layout is used only if its path is set and the file exists; otherwise each
			// ordered factory creates its tab.
			if (string.IsNullOrEmpty(Properties.Settings.Default.InitialLayoutConfigurationPath) || !File.Exists(Properties.Settings.Default.InitialLayoutConfigurationPath))
			{
				// Initialize predefined tabs
				foreach (var tabFactory in _tabsFactories)
				{
					InitializeTabFromFactory(tabFactory);
				}
			}
			else
			{
				// Load layout
				LoadLayout(Properties.Settings.Default.InitialLayoutConfigurationPath);
			}
		}

		/// <summary>
		/// Initializes the tabs provided by the tab factory.
		/// </summary>
		/// <param name="tabFactory"></param>
		private void InitializeTabFromFactory(ITabFactory tabFactory)
		{
			// Include tab when filters are not set or when tab is present in the filter
			if (_pluginsSettings.TabsToLoad == null || _pluginsSettings.TabsToLoad.Contains(tabFactory.Header))
			{
				// A null TabsToLoad means no filter, so every factory's tab is loaded; an empty
				// collection loads none.
				try
				{
					// CreateTab may return null or an incomplete tab; such tabs are dropped
					// without notice.
					var tab = tabFactory.CreateTab(Application);

					// Add tab to panel when the tab can be created and has a tabpage and header
					if (tab != null && tab.TabControl != null && !string.IsNullOrEmpty(tab.Header))
					{
						// The factory is stored on the tab before it is added, so later code can
						// trace the tab back to its creator.
						tab.Factory = tabFactory;
						View.AddTab(tab);
						_tabs.Add(tab);
					}
				}
				catch (TypeInitializationException ex)
				{
					// Only TypeInitializationException is caught; the inner exception, if present,
					// holds the useful message from the failed static initializer.
					if (ex.InnerException != null)
					{
						MessageBox.Show(ex.InnerException.Message);
					}
					else
					{
						MessageBox.Show(ex.Message);
					}
				}
			}
		}
	
		/// <summary>
		/// Apply the branding options set on the settings object
		/// </summary>
		private void ApplyBranding()
		{
			var brandingSettings = Application.Settings.GetPage<IBrandingSettingsPage>();

			// Apply branding title
			if (!string.IsNullOrEmpty(brandingSettings.BrandingApplicationTitle))
			{
				View.Title = brandingSettings.BrandingApplicationTitle.Replace("{VERSION}", System.Windows.Forms.Application.ProductVersion);
			}

			// Apply branding icon
			if (!string.IsNullOrEmpty(brandingSettings.BrandingApplicationIconPath) && File.Exists(brandingSettings.BrandingApplicationIconPath))
			{
				// The icon path is checked first because Icon would throw on a missing file during
				// view initialization.
				View.Icon = new System.Drawing.Icon(brandingSettings.BrandingApplicationIconPath);
			}
		}
		
		/// <summary>
		/// Called when the view loads
		/// </summary>
		protected override void OnViewLoad(object sender, System.EventArgs e)
		{
			// Connect to the recorder if a default host and port is set in the settings
			if (!string.IsNullOrEmpty(_generalSettings.RecorderHost) && _generalSettings.RecorderPort > 0)
			{
				// The cast is needed because the port setting is unsigned; the check above skips
				// connecting when the port is zero.
				Connect(_generalSettings.RecorderHost, _generalSettings.RecorderPort);
			}

			// Move to initial screen
			View.MoveToScreen(Application.Settings.GetPage<ILayoutSettingsPage>().InitialScreen);

			// Set initial window state
			if (Application.Settings.GetPage<ILayoutSettingsPage>().LayoutInitialWindowState != Telviren.Recorder.Frontend.Interfaces.WindowState.Normal)
				View.SetWindowState(Application.Settings.GetPage<ILayoutSettingsPage>().LayoutInitialWindowState);

			// Show/Hide tabs ButtonBar
			ApplyLayoutSettings();
		}

		/// <summary>
		/// Called when the view is activated
		/// </summary>
		private void OnViewActivated(object sender, EventArgs e)
		{
		
		}

		/// <summary>
		/// Apply the layout settings to the view
		/// </summary>
		private void ApplyLayoutSettings()
		{
			View.ButtonBarVisible = _layoutSettings.ShowButtonBar;
		}

		/// <summary>
		/// Load a layout from a file using the known tab factories
		/// </summary>
		internal void LoadLayout(string path)
		{
			// The factories are passed so that tabs stored in the layout file can be recreated by
			// the matching factory.
			View.LoadLayout(path, _tabsFactories);
		}

		#endregion

		#region View Event Handlers
		/// <summary>
		/// Called when the selected tab changes
		/// </summary>
		private void View_SelectedTabChanged(object sender, TabEventArgs e)
		{
			View.ShowButtonBar(e.Tab);
		}
		#endregion
	} // Class
} // Namespace
