/*
 * Exported as an ordered tab factory, it builds the "Actions" tab from one view, its button bar
 * and the header text.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;
using System.ComponentModel.Composition;

namespace Telviren.Recorder.Frontend.Tabs.Actions
{
    [Order(100)]
    [Export(typeof(ITabFactory))]
    public class ActionsTabFactory : ITabFactory
    {
        public string Header
        {
            get
            {
                return "Actions";
            }
        }

        ITab ITabFactory.CreateTab(IApplication application)
        {
            var buttonBar = new ActionsTabButtonBar(application);
            // The same button bar instance goes to both the view and the Tab wrapper, so they
            // share it.
            var view = new ActionsTab(application, buttonBar);

            return new Tab<ActionsTab>(this.Header, view, buttonBar);
        }
    }
}
