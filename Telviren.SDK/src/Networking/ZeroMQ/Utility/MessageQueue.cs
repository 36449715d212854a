/*
 * Buffers BaseType messages for one source and delivers them on a dedicated above-normal-priority
 * thread started by the constructor. AddPacket enqueues under lock(this) and sets a
 * ManualResetEvent. The worker waits on the event, then drains the queue, holding the lock only to
 * dequeue. It calls NewMessageEvent outside the lock and resets the event once the queue is empty.
 * Dispose sets the quit flag and signals, so the thread wakes, exits and disposes the event
 * itself.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telviren.SDK.Networking.ZeroMQ.Transports;
using Telviren.SDK.ProtocolBuffers;

#endregion

namespace Telviren.SDK.Networking.ZeroMQ.Utility
{
    internal class MessageQueue : IDisposable
    {
        #region Constructors

        public MessageQueue(string sourceId, NewBaseType newMessage)
        {
            NewMessageEvent = newMessage;
            // The thread is named "MessageQueueThread::" plus the source id. It starts only after
            // _queue is assigned, so DoWork never sees a null queue.
            _decodeThread = new Thread(DoWork) {Priority = ThreadPriority.AboveNormal, Name = ID + sourceId};
            _queue = new Queue<BaseType>();
            _decodeThread.Start();
        }

        #endregion

        #region Fields

        private const string ID = "MessageQueueThread::";

        private readonly ManualResetEvent _resetEvent = new ManualResetEvent(false);

        /// <summary>
        /// Backlog limit. When more than 10 items are waiting, older ones are dropped rather than
        /// delivered late.
        /// </summary>
        private const int MAX_BUFFER_COUNT = 10;
        private Thread _decodeThread;
        private Queue<BaseType> _queue;
        private bool _quit;

        #endregion

        #region Properties

        public NewBaseType NewMessageEvent { get; set; }

        #endregion

        #region Methods

        private void DoWork()
        {
            BaseType nextBaseType = null;
            while (!_quit)
            {
                _resetEvent.WaitOne();
                while (!_quit)
                {
                    lock (this)
                    {
                        if (_queue.Any())
                            nextBaseType = _queue.Dequeue();
                        else
                        {
                            // Resetting inside the same lock that AddPacket sets under means a
                            // packet added between the empty check and the reset cannot leave its
                            // signal lost.
                            _resetEvent.Reset();
                            break;
                        }
                    }

                    // Called outside the lock so a slow handler does not block AddPacket; the
                    // queue itself is passed as sender.
                    if (NewMessageEvent != null) NewMessageEvent(this, nextBaseType);
                }
            }
            // Disposed here, once this thread no longer waits on or resets it.
            _resetEvent.Dispose();
        }

        public void AddPacket(BaseType type)
        {
            lock (this)
            {
                // With 10 waiting, an add makes 11. The next add finds 11 > 10, clears all 11 and
                // leaves only the new item, so at most 11 ever wait.
                if (_queue.Count > MAX_BUFFER_COUNT) _queue.Clear();
                _queue.Enqueue(type);
                _resetEvent.Set();
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            lock (this)
            {
                _quit = true;
                // Wakes the worker if it is blocked in WaitOne so it can see _quit and leave.
                _resetEvent.Set();
            }
        }

        #endregion
    }
}
