using System;
using NetMQ;
using Telviren.SDK.Recorder.Networking.Commands;

namespace Telviren.SDK.Recorder.Networking
{
    /// <summary>
    /// Base for clients that own one NetMQ socket and context, created and disposed on a worker
    /// thread by the generic subclass.
    /// </summary>
    internal abstract class ZeroMQClientBase : IDisposable
    {
        public delegate void ReceiveHandler(byte[] reply);

        protected NetMQContext _context;
        protected NetMQSocket _socket;

        public abstract void Dispose();
        
        public event EventHandler Aborted;

        public NetMQContext Context
        {
            get
            {
                return _context;
            }
        }

        public NetMQSocket Socket
        {
            get
            {
                return _socket;
            }
            set
            {
                // Replacing the socket disposes the previous one first, so the client never holds
                // two open sockets.
                if (_socket != null)
                    _socket.Dispose();
                _socket = value;
            }
        }
        public virtual void SetSocketOptions(NetMQSocket socket)
        {

        }
        /// <summary>
        /// Raised after pending commands have been aborted.
        /// </summary>
        protected virtual void OnAborted()
        {
            if (Aborted != null)
                Aborted(this, EventArgs.Empty);
        }
    }
}
