/*
 * A first-in first-out byte pipe between a writing thread and a reading thread, where every member
 * that touches the queue locks it. Write appends bytes and wakes any waiting reader. Read waits at
 * most once, for up to ReadTimeout milliseconds, and then takes whatever is queued. Dispose marks
 * the pipe closed and wakes readers, so a reader blocked on an empty pipe returns 0 without
 * waiting out its timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Telviren.SDK.Audio.Streams
{
    /// <summary>
    /// A first-in first-out byte pipe: one thread writes, another reads what was written. A read
    /// waits up to ReadTimeout milliseconds for bytes and returns 0 if none came, so a reading
    /// loop can look at its own stop flag.
    /// </summary>
    public class PipeStream : Stream
    {
        /// <summary>
        /// The queue is also the monitor that Read, Write, Length and Dispose lock on and that Wait
        /// and PulseAll signal on.
        /// </summary>
        private readonly Queue<byte> _bytes = new Queue<byte>();
        private bool _closed;

        public PipeStream()
        {
            ReadTimeout = 500;
        }

        public override int ReadTimeout { get; set; }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (_bytes)
            {
                // Waits only once: a timeout or a wake-up with nothing queued falls through and
                // returns 0. After Dispose it does not wait at all.
                if (_bytes.Count == 0 && !_closed)
                {
                    Monitor.Wait(_bytes, ReadTimeout);
                }
                int read = 0;
                // Returns up to count bytes, or fewer if the queue runs dry. For example, 3 bytes
                // queued and a count of 10 returns 3.
                while (read < count && _bytes.Count > 0)
                {
                    buffer[offset + read++] = _bytes.Dequeue();
                }
                return read;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (_bytes)
            {
                for (int i = 0; i < count; i++)
                {
                    _bytes.Enqueue(buffer[offset + i]);
                }
                // Wakes any reader blocked in Monitor.Wait so it can take the new bytes.
                Monitor.PulseAll(_bytes);
            }
        }

        protected override void Dispose(bool disposing)
        {
            lock (_bytes)
            {
                // Set under the lock so that any later Read sees it. An empty Read then returns 0
                // at once instead of waiting.
                _closed = true;
                Monitor.PulseAll(_bytes);
            }
            base.Dispose(disposing);
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override bool CanTimeout { get { return true; } }

        public override long Length
        {
            // Counts bytes queued and not yet read, so the value shrinks as reads take bytes.
            get { lock (_bytes) { return _bytes.Count; } }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
