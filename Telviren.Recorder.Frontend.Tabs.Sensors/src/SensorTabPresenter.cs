/*
 * Subscribes this presenter to each stream catalog entry, both those already present at
 * construction and those added later, and relays every sensor in each received message to
 * OnSensorEvent along with the message's source id. Close unhooks the catalog handler, and
 * disposing the view calls Close.
 */
using System;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Interfaces.Messages.Sensors;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Sensors
{
    public class SensorTabPresenter : Presenter<SensorViewTab>
    {
        bool _active = true;

        /// <summary>
        /// Serialises relaying so that only one message's sensors are forwarded at a time.
        /// </summary>
        readonly object _lock = new object();

        public delegate void SensorEventHandler(string src, ISensor sensor);
        public event SensorEventHandler OnSensorEvent;
        public SensorTabPresenter(SensorViewTab view, IApplication application)
            : base(view, application)
        {
            // A tab made after streams exist, such as the full-screen one, takes those as well.
            foreach (ICatalogEntry entry in Application.StreamsManager.Catalog)
            {
                var subscription = Application.StreamsManager.Subscribe(this, entry);
                // A null subscription gets no handler, so that entry's messages never reach this
                // presenter.
                if (subscription != null)
                    subscription.MessageReceived += OnMessageReceived;
            }
            Application.StreamsManager.CatalogEntryAdded += OnCatalogEntryAdded;
            // A disposed tab takes no more entries and drops its streams.
            view.Disposed += (s, e) => Close();
        }

        public override void Close()
        {
            // After this, entries added to the catalog are no longer subscribed.
            Application.StreamsManager.CatalogEntryAdded -= OnCatalogEntryAdded;
            base.Close();
        }

        void OnCatalogEntryAdded(object sender, ICatalogEntryAddedEventArgs e)
        {
            // Every new catalog entry is subscribed, so messages from all sources reach this
            // presenter.
            var subscription = Application.StreamsManager.Subscribe(this, e.Entry);
            if (subscription != null)
                subscription.MessageReceived += OnMessageReceived;
        }

        void OnMessageReceived(object sender, IMessageReceivedEventArgs e)
        {
            if (_active)
                if (System.Threading.Monitor.TryEnter(_lock))
                {
                    foreach (var sensor in e.Message.Sensors)
                        if (OnSensorEvent != null)
                            OnSensorEvent(e.Message.SourceId,sensor);
                    System.Threading.Monitor.Exit(_lock);
                }
        }
    }
}
