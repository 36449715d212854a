/*
 * Exposes the sensors tab to MEF as an ITabFactory; both creation paths wrap a new SensorViewTab
 * in a Tab titled "Sensors".
 */
using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Sensors
{
    [Order(2)]
    [Export(typeof(ITabFactory))]
    public class SensorTabFactory : IFullScreenTabFactory
    {
        #region ITabFactory Members
        public string Header
        {
            get { return "Sensors"; }
        }

        /// <summary>
        /// Builds the regular tab, which has no docked presenter.
        /// </summary>
        ITab ITabFactory.CreateTab(IApplication application)
        {
            return new Tab<SensorViewTab>("Sensors", new SensorViewTab(application));
        }

        /// <summary>
        /// Builds the full-screen variant, which passes the docked presenter on to the view as
        /// TabPresenter.
        /// </summary>
        public ITab CreateTabForFullScreen(IApplication application, ITabPresenter dockedPresenter)
        {
            return new Tab<SensorViewTab>("Sensors", new SensorViewTab(application, dockedPresenter));
        }
        #endregion
    }
}
