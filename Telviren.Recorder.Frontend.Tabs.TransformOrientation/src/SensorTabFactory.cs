/*
 * Exports a factory that builds the "Transforms" tab and carries an Order value of 2. The docked
 * tab wraps a TransformsTab built from the application alone. The full-screen tab also hands it
 * the docked presenter, which the tab stores.
 */
using System.ComponentModel.Composition;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Core.Attributes;
using ITab = Telviren.Recorder.Frontend.Interfaces.ITab;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Tabs.TransformOrientation;

namespace Telviren.Recorder.Frontend.Tabs.TransformOrientation
{
    [Export(typeof(Telviren.Recorder.Frontend.Interfaces.ITabFactory))]
    [Order(2)]
    public class SensorTabFactory : IFullScreenTabFactory
    {
        public string Header
        {
            get { return "Transforms"; }
        }

        /// <summary>
        /// Explicit interface implementation, so this overload is reachable only through an
        /// ITabFactory reference and not on SensorTabFactory itself.
        /// </summary>
        ITab ITabFactory.CreateTab(IApplication application)
        {
            return new Tab<TransformsTab>("Transforms", new TransformsTab(application));
        }


        public ITab CreateTabForFullScreen(IApplication application, ITabPresenter dockedPresenter)
        {
            return new Tab<TransformsTab>("Transforms", new TransformsTab(application, dockedPresenter));
        }
    }
}
