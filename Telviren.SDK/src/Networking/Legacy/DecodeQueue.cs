/*
 * Buffers images handed in from other threads and delivers them one at a time to a callback on an
 * above-normal-priority background thread started by the constructor. Enqueue adds under a lock
 * and sets a manual-reset event; the worker waits on it, resets it, then drains the queue until
 * empty, dropping the whole backlog whenever more than fifty items are pending.
 */
using System;
using System.Collections.Generic;
using System.Threading; 

namespace Telviren.SDK.Networking.Legacy
{
    using Telviren.SDK.Data.Types;

    public class DecodeQueue
    {
        #region Properties / Indexer

        private readonly string _id;

        private Thread _thread;

        private object _queueLock = new object();
        private Queue<SerializebleImage> _queue = new Queue<SerializebleImage>();
        private ManualResetEvent _signal = new ManualResetEvent(false);

        private int _messageTick = 0;

        private bool _active = true;

        private Action<SerializebleImage> _callback;

        #endregion

        #region Constructor(s)

        public DecodeQueue(string id, Action<SerializebleImage> callback)
        {
            _id = id;
            _callback = callback;

            _thread = new Thread(Worker);
            _thread.Priority = ThreadPriority.AboveNormal;
            _thread.Start();
        }

		#endregion

		internal void Enqueue(SerializebleImage message)
        {
            lock (this._queueLock)
            {
                this._queue.Enqueue(message);
                this._signal.Set();
            }                        
        }

		#region Thread definition

        private void Worker()
        {
            while (_active)
            {
                _signal.WaitOne(-1);
                // Resetting before draining means an enqueue during the drain sets the event
                // again, so the next wait returns at once.
                _signal.Reset();

                // after a reset -> we run through the queue
                while (true)
                {
                    SerializebleImage message = null;

                    lock(_queueLock)
                    {   
                        // Evil optimization that might not work if we have anchor images!
                        if (_queue.Count > 50)
                        {
                            // With 51 or more pending, all are discarded and message stays null,
                            // so the loop breaks and waits again.
                            Console.WriteLine("CLEARING QUEUE FOR {0}", _id);
                            this._queue.Clear();
                        }
                        else if (_queue.Count > 0)
                        {
                            message = _queue.Dequeue();
                        }
                    }

                    if (message == null)
                    {
                        break;
                    }

                    this._messageTick++;

                    // Logs the backlog on every thirtieth delivered message, e.g. ticks 30, 60,
                    // 90.
                    if (this._messageTick % 30 == 0)
                    {
                        Console.WriteLine("Queue size for {0}: {1}", this._id, this._queue.Count);
                    }

                    // Runs outside the lock, so producers are not blocked while the callback
                    // works.
                    this._callback(message);
                }
            }
        }

		#endregion
    }
}
