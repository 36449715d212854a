using System;
using NetMQ;

namespace Telviren.SDK.Networking.ZeroMQ
{
    /// <summary>
    /// One NetMQ socket of a given kind at a url: a server binds to the url, a client connects to
    /// it. Open and Close may be called again to make a new socket.
    /// </summary>
    public class BaseConnection : IZeroMQConnection, IDisposable
    {
        private readonly NetMQContext _context = NetMQContext.Create();

        public string Url { get; set; }

        public SocketType SocketType { get; set; }

        /// <summary>
        /// A server binds when it opens, a client connects.
        /// </summary>
        public bool IsServer { get; protected set; }

        public bool IsOpen
        {
            get { return Socket != null; }
        }

        public NetMQSocket Socket { get; private set; }

        public bool Open()
        {
            return Open(Url, SocketType);
        }

        public bool Open(string url, SocketType type)
        {
            return Open(url, type, IsServer);
        }

        /// <summary>
        /// Closes an open socket first. Returns false, with the connection closed, when the url
        /// cannot be bound or connected to.
        /// </summary>
        public bool Open(string url, SocketType type, bool bind)
        {
            Close();
            Url = url;
            SocketType = type;
            switch (type)
            {
                case SocketType.REQ:
                    Socket = _context.CreateRequestSocket();
                    break;
                case SocketType.SUB:
                    Socket = _context.CreateSubscriberSocket();
                    break;
                case SocketType.PUB:
                    Socket = _context.CreatePublisherSocket();
                    break;
            }

            try
            {
                if (bind)
                    Socket.Bind(url);
                else
                    Socket.Connect(url);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Close();
                return false;
            }
        }

        public void Reconnect()
        {
            Close();
            Open();
        }

        public void Close()
        {
            if (Socket != null)
            {
                Socket.Dispose();
                Socket = null;
            }
        }

        public virtual void Dispose()
        {
            Close();
            _context.Dispose();
        }
    }
}
