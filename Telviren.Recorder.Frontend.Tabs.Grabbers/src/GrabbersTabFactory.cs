using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Grabbers
{
    /// <summary>
    /// Found by MEF as an ITabFactory; the button bar is shared by the view and the tab.
    /// </summary>
    [Order(101)]
    [Export(typeof(ITabFactory))]
    public class GrabbersTabFactory : ITabFactory
    {
        public string Header
        {
            get { return "Grabbers"; }
        }

        ITab ITabFactory.CreateTab(IApplication application)
        {
            var buttonBar = new GrabbersTabButtonBar(application);
            return new Tab<GrabbersTab>(Header, new GrabbersTab(application, buttonBar), buttonBar);
        }
    }
}
