// Stand-in for NetMQ 3.x: a socket with the 3.x members (Send, SendMore, Receive, Subscribe,
// Poll and ReceiveReady, Options.Linger), each handed on to a NetMQ 4 socket (see NetMQ4.cs).
using System;

namespace NetMQ
{
    public class NetMQSocket : IDisposable
    {
        private readonly object _socket;
        private bool _disposed;

        internal NetMQSocket(object netMQ4Socket)
        {
            _socket = netMQ4Socket;
            Options = new SocketOptions(netMQ4Socket);
        }

        /// <summary>Raised by Poll when a message is waiting.</summary>
        public event EventHandler<NetMQSocketEventArgs> ReceiveReady;

        public SocketOptions Options { get; private set; }

        public void Bind(string address) { NetMQ4.Call(_socket, "Bind", address); }

        public void Connect(string address) { NetMQ4.Call(_socket, "Connect", address); }

        public void Send(byte[] message) { NetMQ4.Send(_socket, message, false); }

        /// <summary>Sends a frame that more frames of the same message follow.</summary>
        public void SendMore(byte[] message) { NetMQ4.Send(_socket, message, true); }

        /// <summary>Waits for the next frame.</summary>
        public byte[] Receive()
        {
            bool more;
            return Receive(out more);
        }

        public byte[] Receive(out bool hasMore) { return NetMQ4.Receive(_socket, out hasMore); }

        public void Subscribe(byte[] topic) { NetMQ4.Call(_socket, "Subscribe", topic); }

        public void Unsubscribe(byte[] topic) { NetMQ4.Call(_socket, "Unsubscribe", topic); }

        /// <summary>
        /// Waits up to the timeout for a message; when one is waiting, raises ReceiveReady and
        /// returns true.
        /// </summary>
        public bool Poll(TimeSpan timeout)
        {
            if (!NetMQ4.PollIn(_socket, timeout))
            {
                return false;
            }
            var handler = ReceiveReady;
            if (handler != null)
            {
                handler(this, new NetMQSocketEventArgs(this));
            }
            return true;
        }

        public void Close() { Dispose(); }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                ((IDisposable)_socket).Dispose();
            }
        }
    }

    public class NetMQSocketEventArgs : EventArgs
    {
        public NetMQSocketEventArgs(NetMQSocket socket)
        {
            Socket = socket;
        }

        public NetMQSocket Socket { get; private set; }
    }

    public class SocketOptions
    {
        private readonly object _socket;

        internal SocketOptions(object netMQ4Socket)
        {
            _socket = netMQ4Socket;
        }

        /// <summary>How long closing waits to send what is still queued.</summary>
        public TimeSpan Linger
        {
            get { return (TimeSpan)NetMQ4.Options(_socket).GetType().GetProperty("Linger").GetValue(NetMQ4.Options(_socket), null); }
            set { var options = NetMQ4.Options(_socket); options.GetType().GetProperty("Linger").SetValue(options, value, null); }
        }
    }
}
