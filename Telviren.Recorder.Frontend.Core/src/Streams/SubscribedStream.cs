/*
 * Keeps one network image provider for a catalog entry and fans its stream messages and frame
 * images out to per-subscriber StreamSubscription objects. The constructor builds the provider on
 * a thread-pool thread, except for URLs starting with "ws" in any case, which get no provider.
 * Assigning Provider hooks the message handler, starts the provider and raises ProviderChanged.
 * Subscriptions are added, removed, blocked and unblocked under _subscriptionsLock, and
 * SetupImageEvent keeps the frame-image handler attached only while some subscription wants
 * images. Dispose and the provider build share _disposeLock, so whichever of them finishes second
 * disposes the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Networking;
using Telviren.SDK.Networking.ZeroMQ;
using Telviren.SDK.Networking.Messages;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Messages;
using System.Windows.Forms;
using System.Threading;
using Telviren.Recorder.Frontend.Interfaces;


namespace Telviren.Recorder.Frontend.Core.Streams
{
    internal class SubscribedStream : IDisposable
    {
        public StreamsManager Manager { get; private set; }

        public INetworkImageProvider Provider
        {
            get
            {
                return _provider;
            }

            // Assigned from the constructor's worker thread inside _disposeLock. The message
            // handler is attached before Start so messages raised once it starts reach
            // OnStreamMessage. _subscribedToImages is reset and SetupImageEvent runs again because
            // image subscribers may have joined while Provider was null, when SetupImageEvent
            // returned early.
            private set
            {
                _provider = value;
                _provider.NetworkStreamMessageEvent += OnStreamMessage;
                _subscribedToImages = false;
                SetupImageEvent();
                _provider.Start();

                if (ProviderChanged != null)
                {
                    ProviderChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ProviderChanged;

        /// <summary>
        /// One entry per subscriber object; read and changed only under _subscriptionsLock.
        /// </summary>
        private List<StreamSubscription> _subscriptions = new List<StreamSubscription>();
        private object _subscriptionsLock = new object();

        /// <summary>
        /// True while OnNewFrameImages is attached to the provider's NewFrameImages event, so
        /// SetupImageEvent attaches or detaches it at most once.
        /// </summary>
        private bool _subscribedToImages;
        private INetworkImageProvider _provider;
        private readonly object _disposeLock = new object();
        private bool _disposed;

        public SubscribedStream(
            StreamsManager manager,
            ICatalogEntry entry)
        {
            Manager = manager;
            string transportStrategy;
            // When the entry has no TransportStrategy option the out value is null, and the
            // provider is created from the URL alone.
            entry.Options.TryGetValue("TransportStrategy", out transportStrategy);

            // The check ignores case. For these URLs no provider is built, Provider stays null,
            // SetupImageEvent returns early and Dispose has nothing to dispose.
            if (!entry.Url.ToLower().StartsWith("ws"))
            {
                ThreadPool.QueueUserWorkItem((x) =>
                {
                    var factory = new NetworkImageProviderFactory();

                    try
                    {
                        var provider = string.IsNullOrEmpty(transportStrategy)
                                       ? factory.Create(entry.Url)
                                       : factory.Create(entry.Url, transportStrategy);
                        // A stream disposed while its provider was built disposes the provider at
                        // once, so that the provider's thread does not outlive the stream.
                        lock (_disposeLock)
                        {
                            if (_disposed)
                            {
                                provider.Dispose();
                            }
                            else
                            {
                                Provider = provider;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed build only shows the error text; Provider stays null and the
                        // stream delivers nothing.
                        MessageBox.Show(ex.Message);
                    }
                });
            }
        }

        private void SetupImageEvent()
        {
            if (Provider == null)
            {
                return;
            }

            lock (_subscriptionsLock)
            {
                var imageSubscriberCount = _subscriptions.Where(x => x.SubscribedToImages).Count();

                // Example: with one image subscription and one plain subscription the count is 1,
                // so the handler is attached once; after the image subscription is removed the
                // count is 0 and the handler is detached.
                if (imageSubscriberCount > 0)
                {
                    if (!_subscribedToImages)
                    {
                        Provider.NewFrameImages += OnNewFrameImages;
                        _subscribedToImages = true;
                    }
                }
                else if (_subscribedToImages)
                {
                    Provider.NewFrameImages -= OnNewFrameImages;
                    _subscribedToImages = false;
                }
            }
        }

        private void OnNewFrameImages(object sender, IEnumerable<IFrameImage> frameImages)
        {
            List<StreamSubscription> imageSubscriptions;

            lock (_subscriptionsLock)
            {
                // The snapshot is taken under the lock so subscribers are called outside it; a
                // subscription added after this line misses the current frames.
                imageSubscriptions = _subscriptions.Where(x => x.SubscribedToImages).ToList();
            }

            // Each wrapper's count starts at the number of image subscriptions, e.g. 3 frames and
            // 2 subscribers give 3 wrappers with count 2.
            var frames = frameImages.Select(x => new Utilities.ReferenceCountedFrameImage(x, imageSubscriptions.Count)).ToList();

            // Each receiver gets wrappers of its own, sharing one count per frame, so that each
            // receiver's Dispose counts.
            foreach (var imageSubscription in imageSubscriptions)
            {
                imageSubscription.OnImageReceived(sender, new ImageReceivedEventArgs(frames.Select(x => (IFrameImage)x.Share()).ToList()));
            }
        }

        internal IStreamSubscription AddSubscriber(object subscriber)
        {
            return AddSubscriber(subscriber, false);
        }

        /// <summary>
        /// Subscribers are matched with ==. Adding one already present returns its existing
        /// subscription unchanged, even when the images flag differs, so each subscriber has at
        /// most one subscription.
        /// </summary>
        private StreamSubscription AddSubscriber(object subscriber, bool images)
        {
            lock (_subscriptionsLock)
            {
                // Find subscription
                var subscription = _subscriptions.FirstOrDefault(x => x.Subscriber == subscriber);

                if (subscription == null)
                {
                    subscription = new StreamSubscription(subscriber, this, images);
                    _subscriptions.Add(subscription);
                }

                return subscription;
            }
        }

        internal IImageStreamSubscription AddImagesSubscriber(object subscriber)
        {
            // SetupImageEvent runs after the add so the frame handler is attached when this is the
            // first image subscriber.
            var subscription = AddSubscriber(subscriber, true);
            SetupImageEvent();
            return subscription;
        }

        internal void Unsubscribe(StreamSubscription streamSubscription)
        {
            lock (_subscriptionsLock)
            {
                _subscriptions.Remove(streamSubscription);
            }

            SetupImageEvent();
        }

        /// <summary>
        /// Removes every subscription of this subscriber and returns how many remain, 0 when the
        /// stream has none left.
        /// </summary>
        internal int Unsubscribe(object subscriber)
        {
            int subscriptionCount;

            lock (_subscriptionsLock)
            {
                var subscriptions = _subscriptions.Where(x => x.Subscriber == subscriber).ToList();

                foreach (var subscription in subscriptions)
                {
                    _subscriptions.Remove(subscription);
                }

                subscriptionCount = _subscriptions.Count;
            }

            SetupImageEvent();
            return subscriptionCount;
        }

        /// <summary>
        /// Blocking leaves the subscription in the list, so an image subscription still keeps the
        /// frame handler attached.
        /// </summary>
        internal void Block(object subscriber)
        {
            lock (_subscriptionsLock)
            {
                var subscriptions = _subscriptions.Where(x => x.Subscriber == subscriber).ToList();

                foreach (var subscription in subscriptions)
                {
                    subscription.Block();
                }
            }
        }

        internal void Unblock(object subscriber)
        {
            lock (_subscriptionsLock)
            {
                var subscriptions = _subscriptions.Where(x => x.Subscriber == subscriber).ToList();

                foreach (var subscription in subscriptions)
                {
                    subscription.Unblock();
                }
            }
        }

        #region Methods

        protected void OnStreamMessage(
            object sender,
            INetworkStreamMessageArgs args)
        {
            // Messages not wrapped in BaseTypeWrapper are dropped, as is every message while there
            // are no subscriptions.
            var baseMessage = args.Message as BaseTypeWrapper;

            lock (_subscriptionsLock)
            {
                if (_subscriptions.Any() && baseMessage != null)
                {
                    // The message is transformed once and the same result goes to every
                    // subscription, each with its own event args; subscriptions are called while
                    // _subscriptionsLock is held.
                    var protocolMessage = MessageTransformFactory.TransformMessage(baseMessage.BaseType);

                    foreach (var subscription in _subscriptions)
                    {
                        subscription.OnStreamMessage(sender, new MessageReceivedEventArgs(protocolMessage));
                    }
                }
            }
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Marks the stream disposed under the lock that the provider build uses, so a provider
        /// that finishes building later is disposed at once instead of assigned. Subscriptions are
        /// left in place.
        /// </summary>
        public void Dispose()
        {
            lock (_disposeLock)
            {
                _disposed = true;
                if (Provider != null)
                {
                    Provider.Dispose();
                }
            }
        }

        #endregion
    }
}
