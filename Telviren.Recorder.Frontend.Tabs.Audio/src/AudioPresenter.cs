/*
 * Connects the audio tab to the recorder's stream catalog. At construction it subscribes to each
 * catalog entry already present, then to each entry added later through CatalogEntryAdded. An
 * entry is subscribed only if at least one of its grabbers is classified as audio by
 * StreamUtilities. Messages from those subscriptions that carry a source id are handed to the view
 * under a shared lock.
 */
using System;
using System.Linq;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Recorder;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Audio
{
    public class AudioPresenter : TabPresenter<AudioTab>
    {
        /// <summary>
        /// Guards both subscribing and the hand-off to the view, so a message cannot reach the view
        /// while this presenter is setting up a subscription.
        /// </summary>
        readonly object _lock;

        public AudioPresenter(AudioTab view, IApplication application)
            : base(view, application)
        {
            _lock = new object();
            // Existing entries are processed before the event handler is attached; entries added
            // afterwards reach ProcessCatalogEntry through the event instead.
            SubscribeToStreams();
            Application.StreamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
        }
        /// <summary>
        /// Full-screen variant: it runs the normal setup first, then records the docked presenter.
        /// </summary>
        public AudioPresenter(AudioTab view, IApplication application, ITabPresenter dockedPresenter)
            : this(view, application)
        {
            DockedPresenter = dockedPresenter;
        }

        private void SubscribeToStreams()
        {

            foreach (ICatalogEntry entry in Application.StreamsManager.Catalog)
                ProcessCatalogEntry(entry);
        }
        private void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
        {
            ProcessCatalogEntry(e.Entry);
        }

        private void ProcessCatalogEntry(ICatalogEntry entry)
        {
            var matchingGrabbers = entry.Grabbers.Where(x => StreamUtilities.IsAudioGrabber(x.GrabberType));
            // Entries with no audio grabber are not subscribed at all.
            if (matchingGrabbers.Any())
            {
                lock (_lock)
                {
                    var subscription = Application.StreamsManager.Subscribe(this, entry);
                    // A null subscription is skipped, so no handler is attached for that entry.
                    if (subscription != null)
                        subscription.MessageReceived += OnMessageReceived;
                }
            }
        }

        private void OnMessageReceived(object sender, IMessageReceivedEventArgs e)
        {
            // Messages whose SourceId is null or empty are dropped.
            if (!string.IsNullOrEmpty(e.Message.SourceId))
                lock (_lock)
                    View.AddMessage(e.Message);
        }
    }
}
