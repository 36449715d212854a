// Stand-in for NetMQ 3.x: the context that creates sockets; the sockets are NetMQ 4 sockets
// (see NetMQ4.cs).
using System;
using System.Collections.Generic;
using System.Reflection;

[assembly: AssemblyVersion("3.3.0.0")]

namespace NetMQ
{
    public class NetMQContext : IDisposable
    {
        private readonly List<NetMQSocket> _sockets = new List<NetMQSocket>();

        private NetMQContext()
        {
        }

        public static NetMQContext Create()
        {
            return new NetMQContext();
        }

        public NetMQSocket CreateRequestSocket() { return Add("RequestSocket"); }

        public NetMQSocket CreateResponseSocket() { return Add("ResponseSocket"); }

        public NetMQSocket CreateSubscriberSocket() { return Add("SubscriberSocket"); }

        public NetMQSocket CreatePublisherSocket() { return Add("PublisherSocket"); }

        /// <summary>
        /// NetMQ 4 drops what a socket has not sent when it closes; 3.x let it go. A PUSH socket
        /// here lingers up to a second, so that a message pushed just before Dispose still leaves.
        /// </summary>
        public NetMQSocket CreatePushSocket()
        {
            var socket = Add("PushSocket");
            socket.Options.Linger = TimeSpan.FromSeconds(1);
            return socket;
        }

        public NetMQSocket CreatePullSocket() { return Add("PullSocket"); }

        private NetMQSocket Add(string kind)
        {
            var socket = new NetMQSocket(NetMQ4.CreateSocket(kind));
            lock (_sockets)
            {
                _sockets.Add(socket);
            }
            return socket;
        }

        /// <summary>Closes the sockets of this context that are still open.</summary>
        public void Dispose()
        {
            lock (_sockets)
            {
                foreach (var socket in _sockets)
                {
                    socket.Dispose();
                }
                _sockets.Clear();
            }
        }
    }
}
