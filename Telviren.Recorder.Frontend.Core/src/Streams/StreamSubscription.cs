/*
 * One subscriber's handle on a SubscribedStream. The stream calls OnStreamMessage and
 * OnImageReceived, and this class forwards both to its own events unless Blocked is set; it also
 * re-raises the stream's ProviderChanged as Initialized. Image frames are disposable, so frames
 * that reach no handler are disposed here, and frames that do reach handlers are shared out so
 * that each handler owns one share. StreamsManager and the stream drive Block, Unblock and
 * Unsubscribe.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Core.Utilities;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;

namespace Telviren.Recorder.Frontend.Core.Streams
{
    class StreamSubscription : IImageStreamSubscription
    {
        public event GenericEventHandler<IMessageReceivedEventArgs> MessageReceived;

        public event EventHandler Initialized;

        /// <summary>
        /// ImageReceived has explicit accessors that take a lock, so OnImageReceived can snapshot a
        /// consistent handler list while other threads add or remove handlers.
        /// </summary>
        private object _imageReceivedLock = new object();
        private GenericEventHandler<IImageReceivedEventArgs> _imageReceived;
        public event GenericEventHandler<IImageReceivedEventArgs> ImageReceived
        {
            add
            {
                lock (_imageReceivedLock)
                {
                    _imageReceived = (GenericEventHandler<IImageReceivedEventArgs>)Delegate.Combine(_imageReceived, value);
                }
            }
            remove
            {
                lock (_imageReceivedLock)
                {
                    _imageReceived = (GenericEventHandler<IImageReceivedEventArgs>)Delegate.Remove(_imageReceived, value);
                }
            }
        }

        public bool Blocked { get; set; }

        /// <summary>
        /// Reads through to the current provider on every call and returns null until the stream
        /// has a provider.
        /// </summary>
        public IImageOptions ImageOptions
        {
            get
            {
                if (_stream == null || _stream.Provider == null)
                {
                    return null;
                }
                return _stream.Provider.ImageOptions;
            }
        }

        private SubscribedStream _stream;

        private IImageOptions _imageOptions;
        public object Subscriber { get; private set; }
        internal bool SubscribedToImages { get; private set; }

        internal StreamSubscription(object subscriber, SubscribedStream stream, bool images)
        {
            Subscriber = subscriber;
            _stream = stream;
            SubscribedToImages = images;
            stream.ProviderChanged += OnStreamProviderChanged;
        }

        /// <summary>
        /// The provider can change after subscribing, and subscribers learn of it through
        /// Initialized, with the stream's sender passed on.
        /// </summary>
        private void OnStreamProviderChanged(object sender, EventArgs e)
        {
            if (Initialized != null)
            {
                Initialized(sender, e);
            }
        }

        public void Unsubscribe()
        {
            _stream.Unsubscribe(this);
        }

        internal void OnStreamMessage(object sender, IMessageReceivedEventArgs args)
        {
            if (Blocked)
            {
                return;
            }

            if (MessageReceived != null)
            {
                MessageReceived(sender, args);
            }
        }

        /// <summary>
        /// Example: with two frames and three handlers, two wrappers are built, each created with a
        /// count of three (one per handler), and each handler gets its own list of two shares.
        /// </summary>
        internal void OnImageReceived(object sender, IImageReceivedEventArgs args)
        {
            GenericEventHandler<IImageReceivedEventArgs> localHandler;
            lock (_imageReceivedLock)
            {
                localHandler = _imageReceived;
            }

            if (Blocked || localHandler == null)
            {
                // if blocked,
                // or didn't subscribe,
                // just dispose, don't pass to GUI.
                foreach (var frameImage in args.FrameImages)
                {
                    frameImage.Dispose();
                }
                return;
            }

            // ref count - each client needs to dispose its own share
            var cloned = args.FrameImages.Select(x => new ReferenceCountedFrameImage(x, localHandler.GetInvocationList().Length)).ToList();
            // cloned is materialized with ToList so every handler shares the same wrappers; a
            // deferred Select would build new wrappers each time it was enumerated.
            foreach (GenericEventHandler<IImageReceivedEventArgs> handler in localHandler.GetInvocationList())
                handler(sender, new ImageReceivedEventArgs(cloned.Select(x => (IFrameImage)x.Share()).ToList()));
        }

        internal void Block()
        {
            Blocked = true;
        }

        internal void Unblock()
        {
            Blocked = false;
        }
    }
}
