/*
 * Event data that wraps one message received on a stream, for MessageReceived handlers.
 */
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.Recorder.Frontend.Core.Streams
{
    public class MessageReceivedEventArgs : IMessageReceivedEventArgs
    {
        public IMessage Message { get; private set; }

        public MessageReceivedEventArgs(IMessage message)
        {
            Message = message;
        }
    }
}
