/*
 * Runs every socket operation of a ZeroMQ client on one dedicated worker thread. Callers queue
 * Command objects. The worker creates the NetMQ context, then repeatedly waits on an event (at
 * most 200 ms) and executes the queued commands one at a time, retried ones first, passing the
 * concrete client as T. The two queues are shared between callers and the worker under one lock.
 * Dispose ends the loop, after which the worker disposes socket and context; AbortCommands drops
 * pending work and raises Aborted.
 */
using System;
using NetMQ;
using Telviren.SDK.Recorder.Networking.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Telviren.SDK.Recorder.Networking
{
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
                // The previous socket is disposed before the new one is stored, so replacing a
                // socket does not leave the old one open.
                if (_socket != null)
                    _socket.Dispose();
                _socket = value;
            }
        }
        public virtual void SetSocketOptions(NetMQSocket socket)
        {

        }
        protected virtual void OnAborted()
        {
            if (Aborted != null)
                Aborted(this, System.EventArgs.Empty);
        }
    }
}

namespace Telviren.SDK.Recorder.Networking
{
    abstract class ZeroMQClientBase<T> : ZeroMQClientBase where T : ZeroMQClientBase
    {
        readonly AutoResetEvent _commandEvent = new AutoResetEvent(false);
        readonly object _commandsLock = new object();
        readonly Thread _thread;
        Queue<Command<T>> _commands = new Queue<Command<T>>();
        Queue<Command<T>> _retryCommands = new Queue<Command<T>>();
        bool _exit;
        SocketType _socketType;

        /// <summary>
        /// The worker thread starts here, before a derived constructor's body runs; the socket type
        /// is kept for the later CreateSocketCommand.
        /// </summary>
        protected ZeroMQClientBase(SocketType type)
        {
            _socketType = type;
            _thread = new Thread(DoWork);
            _thread.Start();
        }
        protected void ConnectInternal(string address)
        {
            // Both commands are added in one locked batch, so no command from another caller can
            // fall between creating the socket and connecting it.
            EnqueueCommands(
                new CreateSocketCommand<T>(_socketType),
                new ConnectCommand<T>(address)
            );
        }

        private void DoWork()
        {
            // Context stays null until the worker thread reaches this line; commands run after it,
            // so they can use it.
            _context = NetMQContext.Create();
            while (!_exit)
            {
                // The wait wakes on Set or after 200 ms, so _exit is seen even without a signal.
                // Several Sets collapse into one wake, but the inner loop drains everything
                // queued, so no command is lost.
                _commandEvent.WaitOne(TimeSpan.FromMilliseconds(200));
                while (!_exit)
                {
                    Command<T> command = null;
                    lock (_commandsLock)
                    {
                        if (_retryCommands.Any())
                        {
                            command = _retryCommands.Dequeue();
                        }
                        else if (_commands.Any())
                        {
                            command = _commands.Dequeue();
                        }
                    }
                    if (command == null)
                        break;

                    try
                    {
                        // Subclasses must pass themselves as T, as the three clients do, or this
                        // cast fails for every command. Exceptions are caught per command.
                        command.Execute((T)(object)this);
                    }
                    catch (Exception)
                    {
                        // A failing command must not end the worker; later commands still run.
                    }
                }
            }
            if (_socket != null)
            {
                _socket.Dispose();
            }
            _context.Dispose();
        }

        internal void AbortCommands()
        {
            List<Command<T>> commands;
            lock (_commandsLock)
            {
                // The snapshot keeps execution order, retries before ordinary commands. A command
                // already executing is not in either queue and is not aborted.
                commands = _retryCommands.Concat(_commands).ToList();
                _commands.Clear();
                _retryCommands.Clear();
            }

            // Abort runs after the lock is released, so work an Abort enqueues goes into the
            // emptied queues and is not aborted in this pass.
            foreach (var command in commands)
                command.Abort();

            OnAborted();
        }

        protected void RetryCommand(params Command<T>[] commands)
        {
            if (_exit)
                return;

            lock (_commandsLock)
            {
                foreach (Command<T> command in commands)
                    _retryCommands.Enqueue(command);
                _commandEvent.Set();
            }
        }

        protected void EnqueueCommands(params Command<T>[] commands)
        {
            // Once Dispose has set _exit, new commands are dropped silently.
            if (_exit)
                return;

            lock (_commandsLock)
            {
                foreach (Command<T> command in commands)
                    _commands.Enqueue(command);
                _commandEvent.Set();
            }
        }

        public override void Dispose()
        {
            // Commands still queued when _exit is set are neither run nor aborted. Join waits up
            // to 3 seconds for the worker to dispose the socket and context.
            _exit = true;
            _commandEvent.Set();
            _thread.Join(TimeSpan.FromSeconds(3));
            _commandEvent.Dispose();
        }
    }
}
