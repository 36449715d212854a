/*
 * Turns stream messages into decoded video frame images and raises them on two events.
 * NewNetworkStreamMessageEvent unwraps the BaseType and hands each video data item to DecodeImage.
 * DecodeImage copies the two handler lists, transforms the item into an encoded image and picks a
 * factory per source device. It then raises both events with the same reference-counted images.
 * One ImageOptions object, with stream decoding turned on in the constructor, is shared by the
 * factory collection and every decode.
 */
using System;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Networking;
using Telviren.SDK.Messages;
using Telviren.SDK.Networking.Messages;
using Telviren.SDK.Networking.ZeroMQ.Providers;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Data;
using static Telviren.SDK.ProtocolBuffers.Data.Codec;

namespace Telviren.SDK.Networking.ZeroMQ
{
    public class BaseNetworkImageProvider : BaseProvider
    {
        /// <summary>
        /// Backing delegates for the two events. Each has its own lock, so adding a handler to one
        /// event never waits on the other.
        /// </summary>
        private NewFrameImagesEventHandler _newFrameImagesEvent;
        private EventHandler<NewMessageFrameImagesEventArgs> _newMessageFrameImagesEvent;

        private readonly object _newFrameImagesLock = new object();
        private readonly object _newMessageFrameImagesLock = new object();

        /// <summary>
        /// The only options instance. ImageOptions exposes it as an interface, so changes made
        /// through that property reach the factory collection and DecodeImage as well.
        /// </summary>
        private Telviren.SDK.Data.ImageOptions _imageOptions = new Telviren.SDK.Data.ImageOptions();

        public event NewFrameImagesEventHandler NewFrameImages
        {
            add { lock (_newFrameImagesLock) { _newFrameImagesEvent += value; } }
            remove { lock (_newFrameImagesLock) { _newFrameImagesEvent -= value; } }
        }

        public event EventHandler<NewMessageFrameImagesEventArgs> NewMessageFrameImages
        {
            add { lock (_newMessageFrameImagesLock) { _newMessageFrameImagesEvent += value; } }
            remove { lock (_newMessageFrameImagesLock) { _newMessageFrameImagesEvent -= value; } }
        }

        public IImageOptions ImageOptions => _imageOptions;

        private FrameImageFactoryCollection _frameImageFactoryCollection;

        public BaseNetworkImageProvider()
        {
            // This is set before the collection is built, so the collection starts from options
            // with stream decoding on.
            this.ImageOptions.Decoding.Stream = true;

            // The collection holds the same options object and gives out one factory per source
            // device.
            _frameImageFactoryCollection = new FrameImageFactoryCollection(_imageOptions);
        }

        protected void NewNetworkStreamMessageEvent(object sender, INetworkStreamMessageArgs message)
        {
            try
            {
                // The cast throws when the message is not a BaseTypeWrapper. The catch below logs
                // the error and drops the message.
                var baseTypeWrapper = (BaseTypeWrapper)message.Message;
                var type = baseTypeWrapper.BaseType;
                if (type != null)
                {
                    // A message can carry several data items. Each video item is decoded and
                    // raised on its own, so listeners can be called more than once for one
                    // message.
                    foreach (var d in type.Data)
                    {
                        // Non-media items and media items of any other kind are skipped.
                        if (d.Metadata.Codec.MajorType == CodecType.MEDIA && d.Metadata.Codec.MediaCodec == MediaCodecType.VIDEO)
                        {
                            DecodeImage(type, d);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // The try wraps the whole loop, so an exception from one item, including one
                // thrown by a listener, also skips the remaining items of that message.
                System.Console.WriteLine(e);
            }
        }

        /// <summary>
        /// The handlers are copied under their locks, so a listener that subscribes or unsubscribes
        /// during dispatch does not change this dispatch.
        /// </summary>
        private void DecodeImage(BaseType type, Telviren.SDK.ProtocolBuffers.Data.Data data)
        {
            NewFrameImagesEventHandler newFrameImagesEvent;
            EventHandler<NewMessageFrameImagesEventArgs> newMessageFrameImagesEvent;

            lock (_newFrameImagesLock)
            {
                newFrameImagesEvent = _newFrameImagesEvent;
            }

            lock (_newMessageFrameImagesLock)
            {
                newMessageFrameImagesEvent = _newMessageFrameImagesEvent;
            }

            // Nothing is decoded when no one listens.
            if (newFrameImagesEvent != null || newMessageFrameImagesEvent != null)
            {
                var encodedImage = EncodedImageFactory.TransformToEncodedImage(data, type.Coordinates);
                // The factory is chosen by the message's SourceId together with the encoded image.
                var imageFactory = _frameImageFactoryCollection.GetFrameImageFactoryForDevice(type.SourceId, encodedImage);
                // ToList runs the decode once, so Any and the wrapping below share one result.
                var frameImages = imageFactory.GetFrameImages(encodedImage, _imageOptions).ToList();
                // When decoding yields no images, neither event is raised.
                if (frameImages.Any())
                {
                    // Each image's count equals the number of subscribed handlers on both events.
                    // Example: two NewFrameImages handlers and one NewMessageFrameImages handler
                    // give 3, so the wrapped image is released only after all three dispose it.
                    var totalCount = (newFrameImagesEvent != null ? newFrameImagesEvent.GetInvocationList().Length : 0) + (newMessageFrameImagesEvent != null ? newMessageFrameImagesEvent.GetInvocationList().Length : 0);
                    // Every image gets the same count, and both events receive this one list.
                    var refImages = frameImages.Select(x => (IFrameImage)new ReferenceCountedFrameImage(x, totalCount)).ToList();
                    newFrameImagesEvent?.Invoke(this, refImages);
                    // The message is transformed once, but DataFactory.Transform runs again for
                    // each image's pair.
                    newMessageFrameImagesEvent?.Invoke(this, new NewMessageFrameImagesEventArgs(MessageTransformFactory.TransformMessage(type), refImages.Select(x => new NewMessageFrameImagesEventArgs.Pair { FrameImage = x, Data = DataFactory.Transform(data) }).ToList()));
                }
            }
        }
    }
}
