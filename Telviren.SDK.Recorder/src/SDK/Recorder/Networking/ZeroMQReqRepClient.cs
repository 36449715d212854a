/*
 * Runs request-reply exchanges over a REQ socket. Each call queues a send and then a receive as
 * one batch, and the received bytes go to that call's callback.
 */
using Telviren.SDK.Recorder.Networking.Commands;

namespace Telviren.SDK.Recorder.Networking
{
    class ZeroMQReqRepClient : ZeroMQClientBase<ZeroMQReqRepClient>
    {
        public ZeroMQReqRepClient()
            : base(NetMQ.SocketType.REQ)
        {
        }

        public void Connect(string address)
        {
            ConnectInternal(address);
        }

        public void SendRequestAndReceiveReply(byte[] message, ReceiveHandler callback)
        {
            EnqueueCommands(
                new SendCommand<ZeroMQReqRepClient>(message),
                new RecvCommand<ZeroMQReqRepClient>((command, data) => ReceiveWrapper(command, data, callback), respondOnTimeout: true)
            );
        }

        void ReceiveWrapper(Command<ZeroMQReqRepClient> command, byte[] data, ReceiveHandler handler)
        {
            if (data == null)
            {
                // A null result re-queues the receive on the retry queue, which runs before any
                // later send, so the REQ socket keeps its send-receive order; there is no retry
                // limit.
                RetryCommand(command);
                return;
            }
            handler(data);
        }
    }
}
