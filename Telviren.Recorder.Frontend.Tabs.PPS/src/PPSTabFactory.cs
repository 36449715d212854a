/*
 * Exported through MEF as an ITabFactory with Order 102; both creation paths wrap a new PPSTab in
 * a tab titled "PacketsPerSecond", the full-screen one also handing it the docked tab's presenter.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;
using System.ComponentModel.Composition;

namespace Telviren.Recorder.Frontend.Tabs.PPS
{
    [Order(102)]
    [Export(typeof(ITabFactory))]
    public class PPSTabFactory : IFullScreenTabFactory
    {
        public string Header => "PacketsPerSecond";

        ITab ITabFactory.CreateTab(IApplication application)
        {
            return new Tab<PPSTab>("PacketsPerSecond", new PPSTab(application));
        }

        public ITab  CreateTabForFullScreen(IApplication application, ITabPresenter dockedPresenter)
        {
 	        return new Tab<PPSTab>("PacketsPerSecond", new PPSTab(application,dockedPresenter));
        }
    }
}
