/*
 * Shows the Satellites tab's sky view and feeds it live data. The full constructor builds the
 * presenter, finds the first GPS service among the application's services, and passes each reading
 * to the sky control.
 */
using System;
using System.Linq;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Core;

namespace Telviren.Recorder.Frontend.Tabs.Satellite
{
    public partial class SatelliteTab : UserControlView
    {
        public IApplication Application { get; private set; }

        public ITabPresenter TabPresenter { get; private set; }

        object _lock = new object();     

        public SatelliteTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each reading replaces the sky control's whole satellite list. The lock keeps readings
        /// from overlapping here.
        /// </summary>
        void gpsService_GpsReading(object sender, GpsReadingEventArgs e)
        {
            lock (_lock)
            {
                skyControl1.Draw(e.GPSReading);
            }
        }

        /// <summary>
        /// Used for a normal tab, so the docked presenter is null.
        /// </summary>
        public SatelliteTab(IApplication application)
            : this(application, null)
        {
        }

        public SatelliteTab(IApplication application, ITabPresenter dockedPresenter)
            : this()
        {
            this.Application = application;
            this.TabPresenter = dockedPresenter;
            Presenter = new SatellitePresenter(this, application, dockedPresenter);

            // If no GPS service is registered, the tab still builds, but its sky view stays empty.
            var gpsService = application.Services.OfType<IGPSService>().FirstOrDefault();

            if (gpsService != null)
            {
                gpsService.GpsReading += new EventHandler<GpsReadingEventArgs>(gpsService_GpsReading);
            }
        }

        private void skyControl1_Load(object sender, EventArgs e)
        {

        }
    }

}
