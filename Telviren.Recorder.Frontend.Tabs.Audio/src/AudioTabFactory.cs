/*
 * Exported through MEF as an ITabFactory with Order 2, it builds tabs headed "Audio", each with a
 * new AudioTab and its own presenter.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;
using System.ComponentModel.Composition;

namespace Telviren.Recorder.Frontend.Tabs.Audio
{
    [Order(2)]
    [Export(typeof(ITabFactory))]
    public class AudioTabFactory : IFullScreenTabFactory
    {
        public string Header
        {
            get { return "Audio"; }
        }

        /// <summary>
        /// A normal tab has no docked presenter; AudioTab passes null on to the presenter.
        /// </summary>
        ITab ITabFactory.CreateTab(IApplication application)
        {
            return new Tab<AudioTab>("Audio", new AudioTab(application));
        }

        /// <summary>
        /// A full-screen tab passes dockedPresenter through to the view and its presenter.
        /// </summary>
        public ITab CreateTabForFullScreen(IApplication application, ITabPresenter dockedPresenter)
        {
            return new Tab<AudioTab>("Audio", new AudioTab(application, dockedPresenter));
        }
    }
}
