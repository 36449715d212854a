/*
 * Exports the PTZ tab through MEF with an order value of 1002; the full-screen variant passes the
 * docked tab's presenter into the new PTZTab so it is built with that reference.
 */
using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.PTZ
{
    [Export(typeof(ITabFactory))]
    [Order(1002)]
    public class PTZTabFactory : IFullScreenTabFactory
    {
        public string Header
        {
            get { return "PTZ"; }
        }

        Interfaces.ITab ITabFactory.CreateTab(IApplication application)
        {
            return new Core.Tab<PTZTab>("PTZ", new PTZTab(application));
        }


        public Interfaces.ITab CreateTabForFullScreen(Interfaces.IApplication application, Interfaces.ITabPresenter dockedPresenter)
        {
            return new Core.Tab<PTZTab>("PTZ", new PTZTab(application, dockedPresenter));
        }
    }
}
