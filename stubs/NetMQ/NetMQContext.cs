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

        /// <summary>A PUSH socket that, connected, shares the process's socket for its address (see NetMQSocket.Connect).</summary>
        public NetMQSocket CreatePushSocket() { return Add("PushSocket", true); }

        public NetMQSocket CreatePullSocket() { return Add("PullSocket"); }

        private NetMQSocket Add(string kind, bool push = false)
        {
            var socket = new NetMQSocket(NetMQ4.CreateSocket(kind), push);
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
