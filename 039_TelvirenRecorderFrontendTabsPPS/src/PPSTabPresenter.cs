using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Recorder.Interfaces;
using System;
using System.Linq;

namespace Telviren.Recorder.Frontend.Tabs.PPS
{
    public class PPSTabPresenter : TabPresenter<PPSTab>
    {
        public PPSTabPresenter(PPSTab view, IApplication application) : base(view, application)
        {

            // Existing catalog entries are processed first, then the event covers entries added
            // later.
            SubscribeToStreams();

            Application.StreamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
        }

        public PPSTabPresenter(PPSTab view, IApplication application, ITabPresenter dockedPresenter)
            : this(view, application)
        {
            DockedPresenter = dockedPresenter;
        }

        private void SubscribeToStreams()
        {
            foreach (var entry in Application.StreamsManager.Catalog)
                ProcessCatalogEntry(entry);
        }

        private void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
        {
            ProcessCatalogEntry(e.Entry);
        }

        private void ProcessCatalogEntry(ICatalogEntry entry)
        {
            // Subscribe may return null; the grabbers are still registered below at a rate of 0 so
            // their bars appear.
            var subscription = Application.StreamsManager.Subscribe(this, entry);
            if (subscription != null)
                subscription.MessageReceived += MessageReceived;

            foreach (var grabber in entry.Grabbers)
            {
                // Bars are keyed by grabber name, while MessageReceived stores rates under the
                // message SourceId.
                View[grabber.Name] = 0;
            }
        }

        /// <summary>
        /// Runs on whatever thread raises the subscription event; the view indexer does its own
        /// locking.
        /// </summary>
        private void MessageReceived(object sender, IMessageReceivedEventArgs e)
        {
            if (e != null && e.Message != null && e.Message.Data != null)
            {
                if (e.Message.Data.Any(x => x.TimeBase != null))
                {
                    var withTimeBases = e.Message.Data.Where(x => x.TimeBase != null).Select(x => x).ToList();
                    // Rate is Numerator divided by Denominator, e.g. 1/25 gives 0.04; a zero
                    // Denominator gives 0 instead of infinity. With several data items only the
                    // last one's value remains for that source.
                    foreach (var data in withTimeBases)
                        View[e.Message.SourceId] = data.TimeBase.Denominator != 0 ? (double)data.TimeBase.Numerator/(double)data.TimeBase.Denominator :0d;
                }
            }
        }
    }
}
