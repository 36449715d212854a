/*
 * Provides a strip of three render-mode toggle buttons for the virtual camera tab. It sizes the
 * buttons from the layout settings page and shows the mode pushed in through UpdateRenderMode. It
 * raises RenderModeButtonPressed with the mode of whichever button is checked. Settings only apply
 * when the constructor taking IApplication runs; the parameterless constructor only builds the
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using Telviren.SDK.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam
{
	public partial class DirectShowVirtualCamTabButtonBar : UserControl
	{
		public event EventHandler<RenderModeButtonPressedEventArgs> RenderModeButtonPressed;
		private readonly IApplication _application;
		private readonly ILiveStreamsSettingsPage _liveStreamsSettings;

		public DirectShowVirtualCamTabButtonBar()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Subscribes to SettingsSaving on both settings pages, so saved layout changes resize the
		/// buttons again; the first sizing and settings pass happen here directly.
		/// </summary>
		public DirectShowVirtualCamTabButtonBar(IApplication application) : this()
		{
			_application = application;

			_liveStreamsSettings = application.Settings.GetPage<ILiveStreamsSettingsPage>();
			_liveStreamsSettings.SettingsSaving += _liveStreamsSettings_SettingsSaving;

			_application.Settings.GetPage<ILayoutSettingsPage>()
				.SettingsSaving += OnLayoutSettingsChanged;

			ResizeButtons();
			ApplySettings();
		}

		private void OnLayoutSettingsChanged(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ResizeButtons();
		}


		private void _liveStreamsSettings_SettingsSaving(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ApplySettings();
		}

		private void ApplySettings()
		{
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			ResizeButtons();
		}

		/// <summary>
		/// Does nothing while _application is null, which covers the parameterless constructor and
		/// the resize raised inside InitializeComponent before _application is assigned. Otherwise
		/// every button gets the same width and height from the layout page.
		/// </summary>
		private void ResizeButtons()
		{
			if (_application != null)
			{
				this.selectionModeButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				this.panoramicModeButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
				this.sphereModeButton.Width = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;

				this.selectionModeButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				this.panoramicModeButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
				this.sphereModeButton.Height = _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
			}
		}

		/// <summary>
		/// Can be called from any thread: off the UI thread it queues itself with BeginInvoke and
		/// returns at once. Setting Checked fires CheckedChanged, so a change made here can also
		/// raise RenderModeButtonPressed.
		/// </summary>
		internal void UpdateRenderMode(RenderMode renderMode)
		{
			if (InvokeRequired)
			{
				this.BeginInvoke(() => UpdateRenderMode(renderMode));
				return;
			}

			this.sphereModeButton.Checked = renderMode == RenderMode.Spherical;
			this.panoramicModeButton.Checked = renderMode == RenderMode.Panoramic;
			this.selectionModeButton.Checked = renderMode == RenderMode.Selection;
		}

		/// <summary>
		/// Runs for every CheckedChanged, including a button being cleared, so it reports the first
		/// checked button in this list order rather than the sender. If no button is checked,
		/// nothing is raised.
		/// </summary>
		private void OnRenderModeButtonChecked(object sender, EventArgs e)
		{
			List<RadioButton> orderedButtons = new List<RadioButton>()
			{
				sphereModeButton, selectionModeButton, panoramicModeButton
			};

			RadioButton checkedButton = orderedButtons.FirstOrDefault(x => x.Checked);

			if (checkedButton != null)
			{
				RenderMode? renderMode = ButtonToRenderMode(checkedButton);
				if (renderMode.HasValue && RenderModeButtonPressed != null)
				{
					RenderModeButtonPressed(this, new RenderModeButtonPressedEventArgs()
					{
						RenderMode = renderMode.Value
					});
				}
			}
		}

		RenderMode? ButtonToRenderMode(RadioButton button)
		{
			if (button == panoramicModeButton)
				return RenderMode.Panoramic;
			else if (button == selectionModeButton)
				return RenderMode.Selection;
			else if (button == sphereModeButton)
				return RenderMode.Spherical;
			return null;
		}

		public class RenderModeButtonPressedEventArgs : EventArgs
		{
			public RenderMode RenderMode { get; set; }
		}
	}
}
