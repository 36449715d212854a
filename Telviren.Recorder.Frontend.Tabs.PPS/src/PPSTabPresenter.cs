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
                subscription.MessageReceived += (s, e) => MessageReceived(entry, e);

            foreach (var grabber in entry.Grabbers)
            {
                // Bars are keyed by grabber name, as MessageReceived stores the rates.
                View[grabber.Name] = 0;
            }
        }

        /// <summary>
        /// Runs on whatever thread raises the subscription event; the view indexer does its own
        /// locking.
        /// </summary>
        private void MessageReceived(ICatalogEntry entry, IMessageReceivedEventArgs e)
        {
            if (e != null && e.Message != null && e.Message.Data != null)
            {
                if (e.Message.Data.Any(x => x.TimeBase != null))
                {
                    var withTimeBases = e.Message.Data.Where(x => x.TimeBase != null).Select(x => x).ToList();
                    // The time base is seconds per packet, so the rate is Denominator divided by
                    // Numerator, e.g. 1/25 gives 25; a zero Numerator gives 0 instead of infinity.
                    // With several data items only the last one's value remains for that source,
                    // kept under its grabber (the entry's first when none has the source's name).
                    var name = entry.Grabbers.Any(x => x.Name == e.Message.SourceId) ? e.Message.SourceId : entry.Grabbers.Select(x => x.Name).FirstOrDefault() ?? e.Message.SourceId;
                    foreach (var data in withTimeBases)
                        View[name] = data.TimeBase.Numerator != 0 ? data.TimeBase.Denominator / (double)data.TimeBase.Numerator :0d;
                }
            }
        }
    }
}
