/*
 * Offers the delay tab to the frontend as a MEF-exported ITabFactory with order 2. Both creation
 * paths wrap a new DelayTab in a tab titled "Delays", and the full-screen path also passes the
 * docked presenter on.
 */
using System.ComponentModel.Composition;

namespace Telviren.Recorder.Frontend.Tabs.DelayControl
{
    [Export(typeof(Interfaces.ITabFactory))]
    [Frontend.Core.Attributes.Order(2)]
    public class DelayTabFactory : Interfaces.IFullScreenTabFactory
    {
        public string Header => "Delay Control";

        Interfaces.ITab Interfaces.ITabFactory.CreateTab(Interfaces.IApplication application)
        {
            return new Core.Tab<DelayTab>("Delays", new DelayTab(application));
        }

        public Interfaces.ITab CreateTabForFullScreen(Interfaces.IApplication application, Interfaces.ITabPresenter dockedPresenter)
        {
            return new Core.Tab<DelayTab>("Delays", new DelayTab(application, dockedPresenter));
        }
    }
}
