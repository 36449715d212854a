/*
 * Provides the IMU tab's toolbar: a single toggle button whose checked state turns GPS/IMU display
 * on and off, with that state readable and settable from other threads. The public constructor
 * takes the application so the button size comes from the layout settings page, and each resize
 * applies it again. The private constructor only builds the designer controls. Every change of the
 * toggle, whether made by the user or through the property setter, raises GpsActiveButtonClicked.
 */
using System;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.IMU
{
    /// <summary>
    /// IMU button bar.
    /// </summary>
    public partial class IMUViewTabButtonBar : UserControl
    {
        private readonly IApplication _application;

        /// <summary>
        /// Builds the controls only; with no application set, ResizeButtons keeps the designer size
        /// of 134 by 115.
        /// </summary>
        private IMUViewTabButtonBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="application">Application interface.</param>
        public IMUViewTabButtonBar(IApplication application)
            : this()
        {
            _application = application;
            ResizeButtons();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeButtons();
        }

        private void ResizeButtons()
        {
            if (_application != null)
            {
                // Width and height are read again on every resize, so a changed layout setting
                // shows up at the next resize.
                gpsActiveButton.Width = _application.Settings.GetPage<Interfaces.Configuration.ILayoutSettingsPage>().LayoutButtonWidth;
                gpsActiveButton.Height = _application.Settings.GetPage<Interfaces.Configuration.ILayoutSettingsPage>().LayoutButtonHeight;
            }
        }

        public event EventHandler GpsActiveButtonClicked;

        public bool GpsActiveButtonChecked
        {
            get
            {
                try
                {
                    // Invoke runs the read on the UI thread and blocks until it finishes; any
                    // failure, such as having no window handle yet, reads as false.
                    return (bool)Invoke(new Func<bool>(() => gpsActiveButton.Checked));
                }
                catch (Exception)
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    // BeginInvoke queues the change and returns at once, so a read straight after
                    // may still see the old state; errors are swallowed.
                    BeginInvoke(new Action(() => gpsActiveButton.Checked = value));
                }
                catch (Exception)
                {
                }
            }
        }

        #region Event Handlers

        /// <summary>
        /// Runs on every state change, including changes made through the setter, not only on
        /// clicks.
        /// </summary>
        private void gpsActiveButton_CheckedChanged(object sender, EventArgs e)
        {
            if (GpsActiveButtonClicked != null)
            {
                GpsActiveButtonClicked(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
