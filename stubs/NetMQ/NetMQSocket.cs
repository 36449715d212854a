// Stand-in for NetMQ 3.x: a socket with the 3.x members (Send, SendMore, Receive, Subscribe,
// Poll and ReceiveReady, Options.Linger), each handed on to a NetMQ 4 socket (see NetMQ4.cs).
using System;
using System.Collections.Generic;

namespace NetMQ
{
    public class NetMQSocket : IDisposable
    {
        /// <summary>The NetMQ 4 PUSH socket connected to each address, open for the process.</summary>
        private static readonly Dictionary<string, object> PushSockets = new Dictionary<string, object>();

        private object _socket;
        private readonly bool _push;
        private bool _shared;
        private bool _disposed;

        internal NetMQSocket(object netMQ4Socket, bool push = false)
        {
            _socket = netMQ4Socket;
            _push = push;
            Options = new SocketOptions(netMQ4Socket);
        }

        /// <summary>Raised by Poll when a message is waiting.</summary>
        public event EventHandler<NetMQSocketEventArgs> ReceiveReady;

        public SocketOptions Options { get; private set; }

        public void Bind(string address) { NetMQ4.Call(_socket, "Bind", address); }

        /// <summary>
        /// A PUSH socket takes the one NetMQ 4 socket connected to the address, which its Dispose
        /// leaves open: NetMQ 4 drops a message pushed just before its socket closes, whatever
        /// the linger, where 3.x let it go. It has no high-water mark, so that a send never waits
        /// while nothing takes the messages.
        /// </summary>
        public void Connect(string address)
        {
            if (!_push)
            {
                NetMQ4.Call(_socket, "Connect", address);
                return;
            }
            lock (PushSockets)
            {
                object shared;
                if (PushSockets.TryGetValue(address, out shared))
                {
                    ((IDisposable)_socket).Dispose();
                }
                else
                {
                    var options = NetMQ4.Options(_socket);
                    options.GetType().GetProperty("SendHighWatermark").SetValue(options, 0, null);
                    NetMQ4.Call(_socket, "Connect", address);
                    PushSockets[address] = shared = _socket;
                }
                _socket = shared;
                _shared = true;
            }
        }

        public void Send(byte[] message) { Send(message, false); }

        /// <summary>Sends a frame that more frames of the same message follow.</summary>
        public void SendMore(byte[] message) { Send(message, true); }

        private void Send(byte[] message, bool more)
        {
            lock (_socket)
            {
                NetMQ4.Send(_socket, message, more);
            }
        }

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
                if (!_shared)
                {
                    ((IDisposable)_socket).Dispose();
                }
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
