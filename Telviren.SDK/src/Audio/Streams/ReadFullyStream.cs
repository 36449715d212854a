using System;
using System.IO;

namespace Telviren.SDK.Audio.Streams
{
    /// <summary>
    /// Read-only wrapper that keeps reading the source until the asked count has come or the
    /// source returns nothing, so an MP3 frame arriving in pieces is read whole. Position counts
    /// the bytes read so far (Mp3Frame.LoadFromStream reads it as the frame offset).
    /// </summary>
    public class ReadFullyStream : Stream
    {
        private readonly Stream _source;
        private long _position;

        public ReadFullyStream(Stream source)
        {
            _source = source;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = _source.Read(buffer, offset + read, count - read);
                if (n == 0)
                {
                    break;
                }
                read += n;
            }
            _position += read;
            return read;
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return false; } }

        public override long Length
        {
            get { return _position; }
        }

        public override long Position
        {
            get { return _position; }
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

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
