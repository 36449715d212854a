/*
 * Sends one-way messages over a PUSH socket by queuing commands for the base worker thread.
 * Connect queues socket creation and connection, SendRequest queues a send, and they run in the
 * order queued.
 */
using Telviren.SDK.Recorder.Networking.Commands;
using Telviren.SDK.Recorder.Interfaces.Networking;

namespace Telviren.SDK.Recorder.Networking
{
    class ZeroMQPushPullClient : ZeroMQClientBase<ZeroMQPushPullClient>, INetworkingClient
    {
        public ZeroMQPushPullClient()
            : base(NetMQ.SocketType.PUSH)
        {
        }

        public void Connect(string address)
        {
            ConnectInternal(address);
        }

        /// <summary>
        /// Call Connect first: a send queued before it runs before any socket exists.
        /// </summary>
        public void SendRequest(byte[] message)
        {
            EnqueueCommands(new SendCommand<ZeroMQPushPullClient>(message));
        }

        #region INetworkingClient

        /// <summary>
        /// Host and Port only store strings for the interface; Connect takes its own address and
        /// reads neither.
        /// </summary>
        string _host;
        string _port;

        public string Host
        {
            get
            {
                return _host;
            }
            set
            {
                _host = value;
            }
        }

        public string Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }


        #endregion

    }
}
