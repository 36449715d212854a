/*
 * Holds a fixed-length byte array that is filled in steps from a stream. Position counts the bytes
 * placed so far.
 */
using System.IO;

namespace Telviren.SDK.Recorder.Networking
{
    internal class ReadBuffer
    {
        private readonly byte[] _buffer;
        public int Position { get; private set; }
        public Stream Stream { get; private set; }
        /// <summary>
        /// With a length of 10 and a Position of 4, 6 bytes remain. Complete becomes true once
        /// increments total 10.
        /// </summary>
        public int BytesRemaining { get { return _buffer.Length - Position; } }
        public bool Complete { get { return _buffer.Length == Position; } } 

        internal ReadBuffer(int targetLength, Stream stream)
        {
            _buffer = new byte[targetLength];
            Stream = stream;
        }

        /// <summary>
        /// Hands out the internal array itself, so writes into it land in this buffer.
        /// </summary>
        public static implicit operator byte[](ReadBuffer buffer)
        {
            return buffer._buffer;
        }

        internal void IncrementPointer(int n)
        {
            Position = n + Position;
        }
    }
}
