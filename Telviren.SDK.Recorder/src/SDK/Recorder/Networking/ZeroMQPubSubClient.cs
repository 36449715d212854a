using Telviren.SDK.Recorder.Networking.Commands;

namespace Telviren.SDK.Recorder.Networking
{
    /// <summary>
    /// Subscriber client; received messages are raised on the worker thread.
    /// </summary>
    class ZeroMQPubSubClient : ZeroMQClientBase<ZeroMQPubSubClient>
    {
        public ZeroMQPubSubClient()
            : base(NetMQ.SocketType.SUB)
        {
        }

        public void Connect(string address)
        {
            ConnectInternal(address);
        }

        /// <summary>
        /// Subscribing to the empty topic receives every message.
        /// </summary>
        public void Subscribe()
        {
            Subscribe(string.Empty);
        }
        internal void Unsubscribe(params string[] topics)
        {
            EnqueueCommands(new UnsubscribeCommand<ZeroMQPubSubClient>(topics));
        }

        public void Subscribe(params string[] topics)
        {
            EnqueueCommands(new SubscribeCommand<ZeroMQPubSubClient>(topics));
        }

        public event ReceiveHandler MessageReceived;

        public void Receive()
        {
            // The receive reports a timeout with null data instead of blocking forever.
            EnqueueCommands(new RecvCommand<ZeroMQPubSubClient>(OnReceive, respondOnTimeout: true));
        }
     
        /// <summary>
        /// On a timeout the same command is queued again behind the commands waiting (such as
        /// subscriptions); on data, the handler runs and a fresh receive is queued, so receiving
        /// continues until the client is disposed or aborted.
        /// </summary>
        void OnReceive(Command<ZeroMQPubSubClient> command, byte[] data)
        {
            if (data == null)
            {
                EnqueueCommands(command);
                return;
            }
            if (MessageReceived != null)
            {
                MessageReceived(data);
            }
            Receive();
        }
    }
}
