/*
 * Appends messages to a stream's .dat file and a matching entry to its .idx file, each file under
 * its own lock. Write serializes the message with a Fixed32 length prefix, notes its start offset
 * and byte size, then writes an index entry with a Base128 prefix and flushes the index. Dispose
 * sets both streams to null under their locks, so any later Write returns false, and the _disposed
 * flag makes Flush and Write return early.
 */
using System.IO;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;
using Telviren.SDK.ProtocolBuffers;
using ProtoBuf;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    /// <summary>
    /// Thread-safe stream writer for many writers to the same stream.
    /// </summary>
    public class ProtobufRecordingStreamWriter : IRecordingStreamWriter
    {
        private bool _disposed;
        /// <summary>
        /// Gets the name of the stream
        /// </summary>
        public string Name { get; private set; }

        private Stream _dataStream;
        private Stream _indexStream;

        private readonly object _dataStreamLock = new object();
        private readonly object _indexStreamLock = new object();

        /// <summary>
        /// Create a new stream writer
        /// </summary>
        /// <param name="recordingDirectoryPath"> </param>
        /// <param name="name">The name of the stream</param>
        public ProtobufRecordingStreamWriter(string recordingDirectoryPath, string name)
        {
            Name = name;

            // FileMode.Create truncates existing files of the same name, so a writer opened for an
            // existing stream starts both files empty.
            _dataStream = File.Open(Path.Combine(recordingDirectoryPath, name + ".dat"), FileMode.Create);
            _indexStream = File.Open(Path.Combine(recordingDirectoryPath, name + ".idx"), FileMode.Create);
        }

        public bool Write(IMessage message)
        {
            // When the transform yields null, the message is dropped and the call returns false.
            var protobufMessage = BaseTypeFactory.Transform(message);
            if (protobufMessage != null)
            {
                return Write(protobufMessage);
            }
            return false;
        }

        public void Flush()
        {
            if (_disposed) return;

            lock (_dataStreamLock)
            {
                if (_dataStream != null)
                {
                    _dataStream.Flush();
                }
            }

            lock (_indexStreamLock)
            {
                if (_indexStream != null)
                {
                    _indexStream.Flush();
                }
            }
        }

        /// <summary>
        /// Write an protobuf message to stream
        /// </summary>
        /// <param name="message">Protobuf message to write</param>
        public bool Write(BaseType message)
        {
            if (_disposed) return false;

            long begin;
            long size;

            // The data lock covers both the position read and the serialization, so concurrent
            // writers get non-overlapping begin/size pairs. For example, a 4-byte prefix plus a
            // 20-byte body at position 0 gives begin 0 and size 24.
            lock (_dataStreamLock)
            {
                if (_dataStream != null)
                {
                    begin = _dataStream.Position;

                    Serializer.SerializeWithLengthPrefix(_dataStream, message, PrefixStyle.Fixed32);
                    size = _dataStream.Position - begin;
                }
                else
                {
                    return false;
                }
            }

            // The index lock is taken only after the data lock is released, so with several
            // writers the order of index entries can differ from the order of the messages in the
            // data file.
            lock (_indexStreamLock)
            {
                if (_indexStream != null)
                {
                    var indexEntry = ProtobufIndexEntryFactory.GetIndexEntry(message, (ulong)begin, (uint)size);

                    Serializer.SerializeWithLengthPrefix(_indexStream, indexEntry, PrefixStyle.Base128);
                    // Flushing after every entry pushes each index record to the file as soon as
                    // its message is written.
                    _indexStream.Flush();
                }
            }

            return true;
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            lock (_dataStreamLock)
            {
                if (_dataStream != null)
                {
                    _dataStream.Dispose();
                }
                _dataStream = null;
            }
            lock (_indexStreamLock)
            {
                if (_indexStream != null)
                {
                    _indexStream.Dispose();
                }
                _indexStream = null;
            }
        }
    }
}
