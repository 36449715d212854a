/*
 * MEF-exported service that keeps the recorder's stream catalog and the live stream subscriptions.
 * Whenever the client connects, or RefreshCatalog is called, it requests the catalog, and
 * OnGetCatalogCompleted merges the result into _catalog under _catalogLock. Subscriptions share
 * one SubscribedStream per URL, created on first use and stored in _subscriptions under
 * _subscriptionsLock. Subscribe and SubscribeToImages serve entries that are not Incoming, while
 * Connect opens a push connection only to Incoming entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;

namespace Telviren.Recorder.Frontend.Core.Streams
{
    [Export(typeof(IStreamsManager))]
    public class StreamsManager : IStreamsManager
    {
        private readonly object _catalogLock = new object();
        private readonly List<ICatalogEntry> _catalog = new List<ICatalogEntry>();
        /// <summary>
        /// Keys are compared ignoring case, so catalog entries whose URLs differ only in case share
        /// one SubscribedStream.
        /// </summary>
        private readonly Dictionary<string, SubscribedStream> _subscriptions =
            new Dictionary<string, SubscribedStream>(StringComparer.OrdinalIgnoreCase);
        private object _subscriptionsLock = new object();
        private IRecorderClient _client;
        /// <summary>
        /// Entries this filter rejects never enter the catalog.
        /// </summary>
        private CatalogEntryFilter _catelogEntryFilter = new CatalogEntryFilter();

        public event GenericEventHandler<ICatalogEntryAddedEventArgs> CatalogEntryAdded;
        public event EventHandler CatalogChanged;

        /// <summary>
        /// Returns a read-only wrapper over the live list rather than a copy, and takes no lock, so
        /// it reflects later updates.
        /// </summary>
        public ReadOnlyCollection<ICatalogEntry> Catalog
        {
            get { return _catalog.AsReadOnly(); }
        }

        /// <summary>
        /// MEF builds the manager through this constructor, importing the client and the settings.
        /// </summary>
        [ImportingConstructor]
        public StreamsManager(IRecorderClient client, ISettings settings)
        {
            _client = client;
            _client.GetCatalogCompleted += OnGetCatalogCompleted;
            _client.Connected += OnConnected;
            // An optional setting; when present, its string is parsed into a UriFilter that every
            // incoming entry must pass.
            string url;
            if (settings.TryGet<string>("StreamManager.Filter.Exclude", out url))
            {
                _catelogEntryFilter.AddFilter(UriFilter.FromString(url));
            }
        }

        /// <summary>
        /// The result is materialized with ToList because UpdateCatalog enumerates it twice, once
        /// to merge entries and once to find removed ones.
        /// </summary>
        private void OnGetCatalogCompleted(object sender, IGetCatalogCompletedEventArgs e)
        {
            var newCatalog = e.Result.ToList();
            UpdateCatalog(newCatalog);
        }

        /// <summary>
        /// Works in three steps under _catalogLock: merge new or changed entries, drop entries
        /// absent from the incoming list, then raise CatalogChanged once.
        /// </summary>
        private void UpdateCatalog(IEnumerable<ICatalogEntry> newCatalog)
        {
            lock (_catalogLock)
            {
                // new and updated
                foreach (var newEntry in newCatalog)
                {
                    // Null entries and entries without a URL are skipped rather than added.
                    if (newEntry == null || String.IsNullOrEmpty(newEntry.Url))
                    {
                        continue;
                    }

                    if (!_catelogEntryFilter.Accept(newEntry))
                    {
                        continue;
                    }

                    ICatalogEntry entry = _catalog.FirstOrDefault(x => x.Url.ToLowerInvariant() == newEntry.Url.ToLowerInvariant());
                    if (entry != null)
                    {
                        // we found a match. Just update the entry.
                        UpdateCatalogEntry(entry, newEntry);
                    }
                    else
                    {
                        // we didn't find the entry. This is a new catalog entry.
                        AddCatalogEntry(newEntry);
                    }
                }

                // removed
                var removedEntries = _catalog.Except(newCatalog, new CatalogEntryUrlComparer()).ToList();
                // An existing entry is kept only if the full incoming list, including entries the
                // filter rejected, has one whose Url string is equal under
                // CatalogEntryUrlComparer. Removal raises no per-entry event and leaves
                // subscriptions untouched.
                foreach (var entry in removedEntries)
                {
                    _catalog.Remove(entry);
                }

                // notify
                if(CatalogChanged != null){
                    CatalogChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// CatalogEntryAdded handlers run while UpdateCatalog still holds _catalogLock.
        /// </summary>
        private void AddCatalogEntry(ICatalogEntry newEntry)
        {
            _catalog.Add(newEntry);
            if (CatalogEntryAdded != null)
            {
                CatalogEntryAdded(this, new CatalogEntryAddedEventArgs(newEntry));
            }
        }

        /// <summary>
        /// The existing entry object is kept and only its Grabbers are replaced in place. Code
        /// holding that object sees the new grabbers, and no other fields are copied.
        /// </summary>
        private void UpdateCatalogEntry(ICatalogEntry existingEntry, ICatalogEntry newEntry)
        {
            existingEntry.Grabbers.Clear();
            existingEntry.Grabbers.AddRange(newEntry.Grabbers);
        }

        /// <summary>
        /// Every connection, including a reconnect, requests the catalog again; the reply arrives
        /// through OnGetCatalogCompleted.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            _client.GetCatalogAsync();
        }

        public void RefreshCatalog()
        {
            if (_client != null)
            {
                _client.GetCatalogAsync();
            }
        }

        /// <summary>
        /// Returns null for Incoming entries; otherwise it adds the subscriber to the stream shared
        /// by that URL.
        /// </summary>
        public IStreamSubscription Subscribe(object subscriber, ICatalogEntry entry)
        {
            var stream = GetSubscribedStream(entry);
            if (stream == null)
            {
                return null;
            }

            return stream.AddSubscriber(subscriber);
        }

        public IImageStreamSubscription SubscribeToImages(object subscriber, ICatalogEntry entry)
        {
            var stream = GetSubscribedStream(entry);
            if(stream == null)
            {
                return null;
            }

            return stream.AddImagesSubscriber(subscriber);
        }

        /// <summary>
        /// Push connections exist only for Incoming entries. Each call opens a new socket that
        /// _subscriptions does not track, so the caller must dispose it.
        /// </summary>
        public IOutgoingStreamSubscription Connect(ICatalogEntry entry)
        {
            if(entry.Direction != CatalogEntryDirection.Incoming){
                return null;
            }

            return new OutgoingStreamSubscription(entry);
        }

        /// <summary>
        /// Creates the SubscribedStream lazily, under the lock, so concurrent first subscribers to
        /// one URL get the same stream.
        /// </summary>
        private SubscribedStream GetSubscribedStream(ICatalogEntry entry)
        {
            if (entry.Direction == CatalogEntryDirection.Incoming)
            {
                return null;
            }

            SubscribedStream stream;
            lock (_subscriptionsLock)
            {
                if (!_subscriptions.TryGetValue(entry.Url, out stream))
                {
                    stream = new SubscribedStream(this, entry);
                    _subscriptions.Add(entry.Url, stream);
                }
            }
            return stream;
        }

        /// <summary>
        /// Removes the stream from the map when SubscribedStream.Unsubscribe returns 0 for it.
        /// </summary>
        public void Unsubscribe(object subscriber, ICatalogEntry entry)
        {
            lock (_subscriptionsLock)
            {
                SubscribedStream stream;
                if (_subscriptions.TryGetValue(entry.Url, out stream))
                {
                    if (stream.Unsubscribe(subscriber) == 0)
                    {
                        _subscriptions.Remove(entry.Url); ;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Unsubscribe, this ignores the returned counts, so streams stay in _subscriptions.
        /// </summary>
        public void UnsubscribeAll(object subscriber)
        {
            lock (_subscriptionsLock)
            {
                foreach (var subscription in _subscriptions.Values)
                {
                    subscription.Unsubscribe(subscriber);
                }
            }
        }

        /// <summary>
        /// Applies to this subscriber on every stream; Unblock reverses it the same way.
        /// </summary>
        public void Block(object subscriber)
        {
            lock (_subscriptionsLock)
            {
                foreach (var subscription in _subscriptions.Values)
                {
                    subscription.Block(subscriber);
                }
            }
        }

        public void Unblock(object subscriber)
        {
            lock (_subscriptionsLock)
            {
                foreach (var subscription in _subscriptions.Values)
                {
                    subscription.Unblock(subscriber);
                }
            }
        }

        /// <summary>
        /// Disposes every stream and empties the map.
        /// </summary>
        public void Dispose()
        {
            lock (_subscriptions)
            {
                foreach (var subscription in _subscriptions.Values)
                {
                    subscription.Dispose();
                }
                _subscriptions.Clear();
            }
        }

        /// <summary>
        /// Equal when both are the same reference or their Url strings match exactly under
        /// string.Equals. A null Url equals only another null Url and hashes to 0.
        /// </summary>
        private class CatalogEntryUrlComparer : IEqualityComparer<ICatalogEntry>
        {
            public bool Equals(ICatalogEntry x, ICatalogEntry y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x.Url == null || y.Url == null)
                {
                    return x.Url == y.Url;
                }

                return x.Url.Equals(y.Url);
            }

            public int GetHashCode(ICatalogEntry obj)
            {
                if (obj == null || obj.Url == null)
                {
                    return 0;
                }
                return obj.Url.GetHashCode();
            }
        }
    }
}
