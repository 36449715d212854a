/*
 * Sends messages to a catalog entry's URL over a NetMQ push socket. Each instance creates its own
 * context and socket and connects at construction. Push converts the message to BaseType,
 * serializes it with protobuf-net and sends the bytes as one message.
 */
using System.IO;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;
using Telviren.SDK.Recorder.Interfaces;
using NetMQ;
using ProtoBuf;
using Telviren.SDK.ProtocolBuffers;

namespace Telviren.Recorder.Frontend.Core.Streams
{
    class OutgoingStreamSubscription : IOutgoingStreamSubscription
    {
        private readonly NetMQSocket _socket;
        private readonly NetMQContext _context = NetMQContext.Create();

        public OutgoingStreamSubscription(ICatalogEntry entry)
        {
            _socket = _context.CreatePushSocket();
            _socket.Connect(entry.Url);
        }

        public void Push(IMessage message)
        {
            var baseMessage = BaseTypeFactory.Transform(message);

            using (var ms = new MemoryStream())
            {
                Serializer.Serialize<BaseType>(ms, baseMessage);
                _socket.Send(ms.ToArray());
            }
        }

        /// <summary>
        /// The socket is disposed before the context that created it.
        /// </summary>
        public void Dispose()
        {
            _socket.Dispose();
            _context.Dispose();
        }
    }
}
