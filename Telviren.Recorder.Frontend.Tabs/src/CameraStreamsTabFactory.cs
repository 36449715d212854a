/*
 * Supplies the Live streams tab to the frontend through a MEF export of ITabFactory. It builds
 * either a docked tab or a full-screen copy bound to an existing docked presenter. Each call
 * creates a new button bar that is shared by the tab's presenter and the returned Tab wrapper.
 */
using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs
{
    [Export(typeof(ITabFactory))]
    [Order(0)]
    public class CameraStreamsTabFactory : IFullScreenTabFactory
    {
        #region Properties

        /// <summary>
        /// Header
        /// </summary>
        public string Header
        {
            get { return "Live streams"; }
        }

        #endregion

        #region ITabFactory Member

        /// <summary>
        /// Create a new tab
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        ITab ITabFactory.CreateTab(IApplication application)
        {
            CameraStreamsButtonBar buttonBar = new CameraStreamsButtonBar(application);
            CameraStreamsTab panel = new CameraStreamsTab(application, buttonBar);
            // The same button bar goes to both the panel and the Tab, so the bar shown with the
            // tab is the one the presenter listens to.
            return new Tab<CameraStreamsTab>(Header, panel, buttonBar);
        }

        /// <summary>
        /// Create a new tab for the full screen
        /// </summary>
        /// <param name="application"></param>
        /// <param name="dockedPresenter"></param>
        /// <returns></returns>
        public ITab CreateTabForFullScreen(IApplication application, ITabPresenter dockedPresenter)
        {
            CameraStreamsButtonBar buttonBar = new CameraStreamsButtonBar(application);
            CameraStreamsTab panel = new CameraStreamsTab(application, buttonBar, dockedPresenter);
            return new Tab<CameraStreamsTab>(Header, panel, buttonBar);
        }

        #endregion
    }
}
