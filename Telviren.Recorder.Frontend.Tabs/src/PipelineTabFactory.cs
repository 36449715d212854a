/*
 * Exported through MEF as an ITabFactory with order 100. Each CreateTab call builds one button
 * bar, gives it to a new PipelineTab, and wraps both in a Tab titled Pipeline.
 */
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;
using System.ComponentModel.Composition;

namespace Telviren.Recorder.Frontend.Tabs
{
    [Export(typeof(ITabFactory)), Order(100)]
    public class PipelineTabFactory : ITabFactory
    {
        ITab ITabFactory.CreateTab(IApplication application)
        {
            var buttonBar = new PipelineTabButtonBar(application);
            var tab = new PipelineTab(application, buttonBar);
            return new Frontend.Core.Tab<PipelineTab>("Pipeline", tab, buttonBar);
        }

        public string Header { get { return "Pipeline"; } }
    }
}
