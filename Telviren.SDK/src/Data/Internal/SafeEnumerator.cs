/*
 * Wraps an enumerator so that a read lock on a shared ReaderWriterLockSlim is held from
 * construction until Dispose. Writers wait while any enumeration is open.
 */
using System.Collections.Generic;
using System.Threading;

namespace Telviren.SDK.Data.Internal
{
    public class SafeEnumerator<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> m_Inner;
        private readonly ReaderWriterLockSlim m_rwLock;

        public SafeEnumerator(IEnumerator<T> inner, ReaderWriterLockSlim rwLock)
        {
            m_Inner = inner;
            m_rwLock = rwLock;
            // Because the lock is taken here, each instance must be disposed exactly once, on the
            // thread that created it, as ReaderWriterLockSlim tracks the owning thread.
            m_rwLock.EnterReadLock();
        }
        public void Dispose()
        {
            m_rwLock.ExitReadLock();
        }

        public bool MoveNext()
        {
            return m_Inner.MoveNext();
        }

        public void Reset()
        {
            m_Inner.Reset();
        }

        public T Current
        {
            get { return m_Inner.Current; }
        }

        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
