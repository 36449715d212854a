/*
 * Runs each provider on its own worker thread as a small state machine that opens a ZeroMQ
 * connection, pulls messages through a transport strategy and republishes them through
 * NetworkStreamMessageEvent. Public methods such as Start and Close only put a request on an
 * external queue. Steps the worker chains itself go on an internal queue that is drained first,
 * and a ManualResetEvent wakes the worker when it is parked. Start on a closed connection runs
 * START, then OPEN_AND_START, then START again and finally GRABBING, which calls the transport's
 * Grab on every loop pass until another state is queued. Dispose queues EXIT and waits for the
 * worker to finish.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Commands;
using Telviren.SDK.Interfaces.Networking;
using Telviren.SDK.Networking.ZeroMQ.Transports;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Commands;
using Telviren.SDK.ProtocolBuffers.Data;

namespace Telviren.SDK.Networking.ZeroMQ
{
    public class BaseProvider : IDisposable
    {
        /// <summary>
        /// Each state picks the handler Running calls on every pass while that state is current:
        /// HOLD and STOP park the thread, and GRABBING keeps calling Grab.
        /// </summary>
        private enum STATE
        {
            STOP,
            START,
            CLOSE,
            OPEN,
            HOLD,
            GRABBING,
            OPEN_AND_START,
            RECONNECT,
            EXIT,
            DISPOSE
        }

        private bool _active;
        private bool _disposed;
        /// <summary>
        /// Set whenever either queue holds a state; Running checks it before each pass, and
        /// InternalHold returns at once while it is set.
        /// </summary>
        private bool _dirty;
        private Thread _thread;
        private STATE _state;
        /// <summary>
        /// Holds follow-up steps the worker queues itself, such as HOLD after OPEN. ReadState
        /// always takes from it before _queueExternal, so a chained sequence finishes before the
        /// next public request is taken.
        /// </summary>
        private Queue<STATE> _queueInternal = new Queue<STATE>();
        private Queue<STATE> _queueExternal = new Queue<STATE>();
        private readonly object _lock = new object();
        /// <summary>
        /// Parks the worker in InternalHold; every enqueue sets it.
        /// </summary>
        private ManualResetEvent _holdEvent;

        internal IZeroMQConnection Connection { get; set; }

        private ITransportStrategy _transport;

        internal ITransportStrategy TransportStrategy
        {
            get { return _transport; }
            // Disposes any previous strategy before replacing it and hooks the new one's
            // NewMessage to BaseTypeMessage, so received data reaches NetworkStreamMessageEvent.
            set
            {
                if (_transport != null)
                    _transport.Dispose();
                _transport = value;
                _transport.NewMessage += this.BaseTypeMessage;
            }
        }

        /// <summary>
        /// Leaves Connection and TransportStrategy unset, so the caller must assign both (as the
        /// factories do) before asking for any state other than HOLD.
        /// </summary>
        public BaseProvider()
        {
            _active = true;
            _state = STATE.HOLD;
            _holdEvent = new ManualResetEvent(false);
            _thread = new Thread(Running);
            _thread.Name = ToString();
            _thread.Start();
        }

        /// <summary>
        /// Builds its own connection and picks PublishSubscribe for SUB or RequestReply for REQ,
        /// then starts the worker parked in HOLD; the connection is not opened until OPEN or START
        /// is processed.
        /// </summary>
        public BaseProvider(string url, SocketType type)
        {
            Connection = new BaseConnection();
            Connection.Url = url;
            Connection.SocketType = type;
            switch (type)
            {
                case SocketType.SUB:
                    TransportStrategy = new PublishSubscribe();
                    break;
                case SocketType.REQ:
                    TransportStrategy = new RequestReply();
                    break;
            }
            TransportStrategy.Connection = Connection;
            _active = true;
            _state = STATE.HOLD;
            _holdEvent = new ManualResetEvent(false);
            _thread = new Thread(Running);
            _thread.Name = ToString();
            _thread.Start();
        }

        public virtual void Dispose()
        {
            if (!_disposed)
            {
                // EXIT goes on the internal queue, so it is taken before any pending public
                // requests; Join then waits until InternalExit has cleared _active.
                SetState(STATE.EXIT);
                _thread.Join();
                _disposed = true;
            }
        }

        private void Running()
        {
            // The current state's handler runs again on every pass until ReadState replaces it, so
            // states that queue no follow-up (GRABBING, STOP, RECONNECT) repeat until a new
            // request arrives.
            while (_active)
            {
                if (_dirty)
                    ReadState();
                switch (_state)
                {
                    case STATE.OPEN: this.InternalOpen(); break;
                    case STATE.CLOSE: this.InternalClose(); break;
                    case STATE.HOLD: this.InternalHold(); break;
                    case STATE.START: this.InternalStart(); break;
                    case STATE.STOP: this.InternalStop(); break;
                    case STATE.OPEN_AND_START: this.InternalOpenAndStart(); break;
                    case STATE.GRABBING: this.Grab(); break;
                    case STATE.RECONNECT: this.InternalReconnect(); break;
                    case STATE.EXIT: this.InternalExit(); break;
                }
            }
            Console.WriteLine(_thread.Name + " end of method reached.");
        }

        private void ReadState()
        {
            lock (_lock)
            {
                // Takes one state per call: the internal queue is drained before any external
                // entry, and _dirty stays true while anything remains, so the next pass reads the
                // following state.
                if (_queueInternal.Count != 0)
                    _state = _queueInternal.Dequeue();
                else if (_queueExternal.Count != 0)
                    _state = _queueExternal.Dequeue();
                _dirty = _queueInternal.Count != 0 || _queueExternal.Count != 0;
            }
        }

        private void Grab()
        {
            _transport.Grab();
        }

        private void InternalReconnect()
        {
            // Reconnect() queues START right behind this state, so _dirty is still true after it
            // is read and the worker moves on to START after a single Reconnect call.
            Connection.Reconnect();
        }

        private void InternalExit()
        {
            // Stops the transport before closing the connection it reads from, then clears _active
            // so the Running loop ends and Dispose's Join returns.
            _transport.Stop();
            Connection.Close();
            _transport.Dispose();
            _active = false;
        }

        private void InternalOpenAndStart()
        {
            Connection.Open();
            this.InitializeConnection();
            this.SetState(STATE.START);
        }

        /// <summary>
        /// An empty subscription prefix makes a SUB socket receive every message; subclasses can
        /// override this to set up the socket differently after it opens.
        /// </summary>
        protected virtual void InitializeConnection()
        {
            if (Connection.SocketType == SocketType.SUB)
                Connection.Socket.Subscribe(new Byte[0]);
        }

        private void InternalStop()
        {
            this.InternalHold();
        }

        /// <summary>
        /// For example, Start on a closed connection queues OPEN_AND_START, which opens,
        /// initializes and queues START again; that second pass finds IsOpen true and queues
        /// GRABBING.
        /// </summary>
        private void InternalStart()
        {
            if (!Connection.IsOpen)
            {
                this.SetState(STATE.OPEN_AND_START);
                return;
            }
            this.SetState(STATE.GRABBING);
        }

        private void InternalOpen()
        {
            // Subscribes the same way InitializeConnection does but without calling the override,
            // and then parks in HOLD instead of grabbing.
            Connection.Open();
            if (Connection.SocketType == SocketType.SUB)
                Connection.Socket.Subscribe(new Byte[0]);
            this.SetState(STATE.HOLD);
        }

        private void InternalHold()
        {
            // The check and the Reset share the lock with SetState and SetExternalState. A state
            // queued after the lock is released has therefore already set the event again, and
            // WaitOne returns at once instead of missing the wake-up.
            lock (_lock)
            {
                if (_dirty)
                    return;
                _holdEvent.Reset();
            }
            _holdEvent.WaitOne();
        }

        private void InternalClose()
        {
            Connection.Close();
            this.SetState(STATE.HOLD);
        }

        private void SetExternalState(STATE state)
        {
            lock (_lock)
            {
                _queueExternal.Enqueue(state);
                _dirty = true;
                _holdEvent.Set();
            }
        }

        private void SetState(STATE state)
        {
            lock (_lock)
            {
                _queueInternal.Enqueue(state);
                _dirty = true;
                _holdEvent.Set();
            }
        }

        public void Start()
        {
            this.SetExternalState(STATE.START);
        }

        public void Stop()
        {
            this.SetExternalState(STATE.STOP);
        }

        public void Open()
        {
            this.SetExternalState(STATE.OPEN);
        }

        public void Close()
        {
            this.SetExternalState(STATE.CLOSE);
        }

        /// <summary>
        /// Both states go on the external queue in order, so the connection is reconnected and
        /// START then reopens it if needed and resumes grabbing.
        /// </summary>
        public void Reconnect()
        {
            SetExternalState(STATE.RECONNECT);
            SetExternalState(STATE.START);
        }

        public event NewNetworkStreamMessage NetworkStreamMessageEvent;



        private void BaseTypeMessage(object sender, BaseType type)
        {
            // Wraps the received BaseType for subscribers and does nothing when no handler is
            // attached.
            if (NetworkStreamMessageEvent != null)
                NetworkStreamMessageEvent(sender, new NetworkStreamMessage { Message = new Messages.BaseTypeWrapper(type) });
        }

        public bool IsConnected
        {
            // Returns false for a provider built by the default constructor until a Connection is
            // assigned.
            get { return Connection != null && Connection.IsOpen; }
        }
    }
}
