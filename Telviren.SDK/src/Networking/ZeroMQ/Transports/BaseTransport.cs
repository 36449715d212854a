/*
 * Fans incoming BaseType messages out to one MessageQueue per SourceId, each delivering on its own
 * thread. Subclasses read Connection in Grab and hand each decoded message to OnNewBaseType, which
 * finds or creates that source's queue under a ReaderWriterLockSlim. The NewMessage event keeps
 * one combined delegate and pushes it into every existing queue whenever a handler is added or
 * removed. New queues receive the current delegate when created. Dispose stops every queue and
 * then disposes the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Telviren.SDK.Networking.ZeroMQ.Utility;
using Telviren.SDK.ProtocolBuffers;

namespace Telviren.SDK.Networking.ZeroMQ.Transports
{
    /// <summary>Base Transport for handling MessageQueue internal</summary>
    internal abstract class BaseTransport : ITransportStrategy, IDisposable
    {
        #region Types

        /// <summary>
        /// Each queue stores its own delegate value, so every add or remove must be reassigned into
        /// all queues or they keep calling the old handler set. A read lock is enough because the
        /// dictionary itself is not changed here.
        /// </summary>
        public event Transports.NewBaseType NewMessage
        {
            add
            {
                _newMessageEvent += value;
                _networkSourceIdQueuesLock.EnterReadLock();
                try
                {
                    foreach (MessageQueue receivingThread in _networkSourceIdQueues.Values)
                        receivingThread.NewMessageEvent = _newMessageEvent;
                }
                finally
                {
                    _networkSourceIdQueuesLock.ExitReadLock();
                }
            }
            remove
            {
                _newMessageEvent -= value;

                _networkSourceIdQueuesLock.EnterReadLock();
                try
                {
                    foreach (MessageQueue receivingThread in _networkSourceIdQueues.Values)
                        receivingThread.NewMessageEvent = _newMessageEvent;
                }
                finally
                {
                    _networkSourceIdQueuesLock.ExitReadLock();
                }
            }
        }

        #endregion

        #region Properties

        public IZeroMQConnection Connection { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Default no-ops; subclasses override Grab to fetch and decode data.
        /// </summary>
        public virtual void Grab()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// The upgradeable read lock lets one thread at a time use this path while readers, such as
        /// the event accessors, continue. A known source takes no write lock.
        /// </summary>
        protected void OnNewBaseType(BaseType type)
        {
            _networkSourceIdQueuesLock.EnterUpgradeableReadLock();
            try
            {
                MessageQueue queue;
                if (_networkSourceIdQueues.TryGetValue(type.SourceId, out queue))
                    queue.AddPacket(type);
                else
                {
                    _networkSourceIdQueuesLock.EnterWriteLock();
                    try
                    {
                        // Checks again after taking the write lock, before creating a queue for
                        // this source.
                        if (_networkSourceIdQueues.TryGetValue(type.SourceId, out queue))
                            queue.AddPacket(type);
                        else
                        {
                            // The queue starts its delivery thread at once with the handlers
                            // current at this moment.
                            queue = new MessageQueue(type.SourceId, _newMessageEvent);
                            _networkSourceIdQueues.Add(type.SourceId, queue);
                            queue.AddPacket(type);
                        }
                    }
                    finally
                    {
                        _networkSourceIdQueuesLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                _networkSourceIdQueuesLock.ExitUpgradeableReadLock();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The write lock blocks queue creation and handler updates while the queues are told to
        /// quit. MessageQueue.Dispose only signals its thread and does not wait for it.
        /// </summary>
        public void Dispose()
        {
            _networkSourceIdQueuesLock.EnterWriteLock();
            try
            {
                foreach (MessageQueue receivingThread in _networkSourceIdQueues.Values)
                    receivingThread.Dispose();
            }
            finally
            {
                _networkSourceIdQueuesLock.ExitWriteLock();
            }
            // Disposes the lock after the queues, so no method here may be called after Dispose.
            _networkSourceIdQueuesLock.Dispose();
        }

        #endregion

        /// <summary>
        /// Keyed by SourceId. Entries are only ever added, never removed.
        /// </summary>
        private readonly Dictionary<string, MessageQueue> _networkSourceIdQueues = new Dictionary<string, MessageQueue>();
        private readonly ReaderWriterLockSlim _networkSourceIdQueuesLock = new ReaderWriterLockSlim();
        private NewBaseType _newMessageEvent;
    }
}
