using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// Exported through MEF as the "Settings" tab of Plugins.TabsToLoad, with its button bar.
    /// </summary>
    [Export(typeof(ITabFactory))]
    [Order(20)]
    public class SettingsTabFactory : ITabFactory
    {
        ITab ITabFactory.CreateTab(IApplication application)
        {
            var buttonBar = new SettingsButtonBar(application);
            var tab = new SettingsTab(application, buttonBar);
            return new Tab<SettingsTab>(Header, tab, buttonBar);
        }

        public string Header
        {
            get { return "Settings"; }
        }
    }
}
