/*
 * Exports the Arduino tab to MEF as an ITabFactory. Each call builds a fresh ArduinoTab and wraps
 * it in a Tab titled "Arduino", the same text that Header returns.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;
using System.ComponentModel.Composition;

namespace Telviren.Recorder.Frontend.Tabs.Arduino
{
    /// <summary>
    ///     Decorates the class as a metadata export
    /// </summary>
    [Export(typeof(ITabFactory))]
    [Order(2)]
    public class ArduinoTabFactory : IFullScreenTabFactory
    {
        public string Header
        {
            get { return "Arduino"; }
        }

        ITab ITabFactory.CreateTab(IApplication application)
        {
            return new Tab<ArduinoTab>("Arduino", new ArduinoTab(application));
        }

        /// <summary>
        /// The full-screen path passes the given docked presenter on to the ArduinoTab.
        /// ITabFactory.CreateTab instead uses the one-argument constructor, which passes null for
        /// it.
        /// </summary>
        public ITab CreateTabForFullScreen(IApplication application, ITabPresenter dockedPresenter)
        {
            return new Tab<ArduinoTab>("Arduino", new ArduinoTab(application, dockedPresenter));
        }
    }
}
