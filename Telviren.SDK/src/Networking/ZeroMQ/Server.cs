/*
 * Publishes protobuf-serialized BaseType messages on a ZeroMQ PUB socket from a dedicated worker
 * thread. Open and Send only record work under _lock and set an event. The worker takes one queued
 * step at a time (connect, disconnect or send one packet) and resets the event only when no step
 * remains. Dispose queues a final disconnect, stops the loop and waits for the thread, which then
 * disposes the base connection.
 */
using Telviren.SDK.ProtocolBuffers;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using ProtoBuf;
using NetMQ;

namespace Telviren.SDK.Networking.ZeroMQ
{
    public class Server : BaseConnection
    {
        private const string NAME = "ZEROMQSERVER::";
        /// <summary>
        /// Send clears the backlog once more than this many packets are waiting, so at most three
        /// are ever pending and the oldest are dropped rather than sent late.
        /// </summary>
        private const int MAXPACKETCOUNT = 2;

        private enum ServerStates
        {
            CONNECT,
            DISCONNECT,
            SEND,
            SKIP
        }

        private Queue<ServerStates> _todo;
        private Queue<BaseType> _packets;

        private readonly Thread _executer;
        private readonly ManualResetEvent _reset;

        private bool _quit;
        private readonly object _lock = new object();
        private string _url = "";

        public Server()
            : base()
        {
            IsServer = true;
            _todo = new Queue<ServerStates>();
            _packets = new Queue<BaseType>();
            _reset = new ManualResetEvent(false);
            _executer = new Thread(Run);
            _executer.Name = NAME + ToString();
            _executer.Start();
        }

        public void Send(BaseType type)
        {
            lock (_lock)
            {
                if (_packets.Count > MAXPACKETCOUNT)
                    _packets.Clear();
                _packets.Enqueue(type);

                CurrentState = ServerStates.SEND;
                _reset.Set();
            }
        }

        public new void Open(string url)
        {
            lock (_lock)
            {
                _url = url;
                CurrentState = ServerStates.CONNECT;
                _reset.Set();
            }
        }

        #region Private Stuff

        private ServerStates CurrentState
        {
            // Reading dequeues, so each read consumes a step. Writing skips a step that is already
            // queued, so repeated Send calls leave a single SEND, which StateSend re-queues while
            // packets remain.
            get { return (_todo.Count > 0) ? _todo.Dequeue() : ServerStates.SKIP; }
            set
            {
                if (!_todo.Contains(value))
                    _todo.Enqueue(value);
            }
        }

        private void Run()
        {
            ServerStates state = ServerStates.SKIP;
            while (!_quit)
            {
                _reset.WaitOne();
                lock (_lock)
                {
                    state = CurrentState;
                    switch (state)
                    {
                        case ServerStates.CONNECT:
                            StateConnect();
                            break;
                        case ServerStates.DISCONNECT:
                            StateDisconnect();
                            break;
                        case ServerStates.SEND:
                            StateSend();
                            break;
                    }

                    // Resetting inside the same lock that Send and Open use means a request
                    // arriving later sets the event again, so no wake-up is lost.
                    if (_todo.Count == 0)
                        _reset.Reset();
                }
            }
            base.Dispose();
        }

        private void StateConnect()
        {
            if (IsOpen == false)
            {
                // Packets queued before the socket existed are discarded.
                _packets.Clear();
                base.Open(_url, SocketType.PUB, true);
            }
            else
            {
                // The socket is already open, so pending steps are dropped and a disconnect
                // followed by a fresh connect is queued, letting the new _url take effect.
                _todo.Clear();
                CurrentState = ServerStates.DISCONNECT;
                CurrentState = ServerStates.CONNECT;
            }
        }

        private void StateDisconnect()
        {
            _packets.Clear();
            Close();
        }

        private void StateSend()
        {
            int n = _packets.Count;
            if (n > 0 && IsOpen == true)
            {
                BaseType type = _packets.Dequeue();
                using (MemoryStream serializationStream = new MemoryStream())
                {
                    Serializer.Serialize(serializationStream, type);
                    Socket.Send(serializationStream.ToArray());
                }
                // n counts packets before the dequeue. When more remain, SEND is queued again and
                // the event stays set, so the loop sends one packet per pass; three queued packets
                // take three passes.
                if (n > 1)
                    CurrentState = ServerStates.SEND;
            }
        }

        public override void Dispose()
        {
            lock (_lock)
            {
                _quit = true;
                _todo.Clear();
                CurrentState = ServerStates.DISCONNECT;
                _reset.Set();
            }
            if (_executer != null)
                if (_executer.IsAlive)
                    _executer.Join();
        }

        #endregion
    }
}
