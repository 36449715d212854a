/*
 * Supplies the virtual camera tab to the host through a MEF ITabFactory export. Each call builds a
 * fresh button bar and a tab that receives it, and wraps both in a Tab titled "VCam streams".
 */
using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam
{
    [Order(0)]
    [Export(typeof(ITabFactory))]
    public class DirectShowVirtualCamTabFactory : IFullScreenTabFactory
    {
        public string Header => "Telviren VCam";

        ITab ITabFactory.CreateTab(IApplication application)
        {
			var toolbar = new DirectShowVirtualCamTabButtonBar(application);
            var tab = new DirectShowVirtualCamTab(application, toolbar);

            return new Tab<DirectShowVirtualCamTab>("VCam streams", tab, toolbar);
        }

        /// <summary>
        /// Works like CreateTab, except the tab also receives the docked presenter.
        /// </summary>
        public ITab CreateTabForFullScreen(IApplication application, ITabPresenter dockedPresenter)
        {
			var toolbar = new DirectShowVirtualCamTabButtonBar(application);
			var tab = new DirectShowVirtualCamTab(application, toolbar, dockedPresenter);

			return new Tab<DirectShowVirtualCamTab>("VCam streams", tab, toolbar);
		}
    }
}
