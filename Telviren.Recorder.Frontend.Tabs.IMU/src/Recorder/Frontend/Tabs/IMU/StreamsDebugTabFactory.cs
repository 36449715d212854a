/*
 * Is found through MEF as an ITabFactory at order 2 and builds the IMU/NMEA tab. One button bar is
 * created first and handed to both the IMUViewTab and the Tab wrapper, so both use the same
 * instance.
 */
using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.IMU
{
    /// <summary>
    /// Factory for IMU tabs.
    /// </summary>
    [Order(2)]
    [Export(typeof(ITabFactory))]
    public class StreamsDebugTabFactory : ITabFactory
    {
        ITab ITabFactory.CreateTab(IApplication application)
        {
            var buttonBar = new IMUViewTabButtonBar(application);
            return new Tab<IMUViewTab>("IMU/NMEA", new IMUViewTab(application, buttonBar), buttonBar);
        }

        public string Header
        {
            get { return "IMU/NMEA"; }
        }
    }
}
