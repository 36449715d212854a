/*
 * A row of four buttons (apply, create directory, auto calibrate and day/night toggle) whose
 * clicks and check changes are raised again as public events for the owning view. When it is built
 * with an IApplication, each button takes its width and height from the layout settings page at
 * construction and on every resize; without one, the designer sizes stay. ApplyButtonEnabled
 * marshals onto the UI thread, so it can be used from other threads.
 */
#region Using directives

using System;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;

#endregion

namespace Telviren.Recorder.Frontend.Tabs
{
    public partial class SettingsButtonBar : Core.UserControlView
    {
        /// <summary>
        /// Null when the parameterless constructor is used, and then ResizeButtons does nothing.
        /// </summary>
        private readonly IApplication _application;

        public event EventHandler ApplyButtonClick;
        public event EventHandler CreateDirectoryClick;
        public event EventHandler RefreshButtonClick;
        public event EventHandler ToggleDayNightButtonClick;

        /// <summary>
        /// Read directly without marshalling, unlike ApplyButtonEnabled.
        /// </summary>
        public bool NightModeChecked { get { return dayNightButton.Checked; } }

        public bool ApplyButtonEnabled
        {
            get
            {
                // The read blocks until the UI thread returns the value through Invoke.
                if (InvokeRequired) return (bool) Invoke(() => ApplyButtonEnabled);
                return applyButton.Enabled;
            }
            set
            {
                // The write uses BeginInvoke and returns at once, so a read straight after a
                // cross-thread write may still see the old value.
                if (InvokeRequired) BeginInvoke((Action) (() => ApplyButtonEnabled = value));
                else applyButton.Enabled = value;
            }
        }

        public SettingsButtonBar()
        {
            InitializeComponent();
        }

        public SettingsButtonBar(IApplication application) : this()
        {
            _application = application;
            // Runs after InitializeComponent, so the sizes from settings replace the 95 by 95
            // designer sizes.
            ResizeButtons();
        }

        /// <summary>
        /// Buttons are re-sized from settings on every resize.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeButtons();
        }

        private void ResizeButtons()
        {
            if (_application != null)
            {
                // All four buttons share one width and one height from the settings. For example,
                // a width of 120 with the designer's 3-pixel side margins takes 126 pixels per
                // button in the flow panel.
                applyButton.Width =
                    _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
                newDirectoryButton.Width =
                    _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
                refreshButton.Width =
                    _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
                dayNightButton.Width =
                    _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonWidth;
                applyButton.Height =
                    _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
                newDirectoryButton.Height =
                    _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
                refreshButton.Height =
                    _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
                dayNightButton.Height =
                    _application.Settings.GetPage<ILayoutSettingsPage>().LayoutButtonHeight;
            }
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            // Passes the inner button as sender, not this control, and does nothing when no
            // handler is attached.
            if (ApplyButtonClick != null) ApplyButtonClick(sender, e);
        }

        private void newDirectoryButton_Click(object sender, EventArgs e)
        {
            if (CreateDirectoryClick != null) CreateDirectoryClick(sender, e);
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            if (RefreshButtonClick != null) RefreshButtonClick(sender, e);
        }

        private void dayNightButton_CheckedChanged(object sender, EventArgs e)
        {
            // Raised on every change of Checked in either direction, including changes made in
            // code; NightModeChecked gives the new state.
            ToggleDayNightButtonClick?.Invoke(sender, e);
        }
    }
}
