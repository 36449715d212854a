/*
 * Reads Fixed32 length-prefixed protobuf messages from a .dat file and converts each into an
 * IMessage. ReadNext reads them one after another, and Read jumps to an index entry's offset
 * first.
 */
using System.IO;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;
using Telviren.SDK.ProtocolBuffers;
using ProtoBuf;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    internal class ProtobufRecordingStreamReader : IRecordingStreamReader
    {
        private readonly Stream _stream;

        public ProtobufRecordingStreamReader(string path)
        {
            // FileShare.ReadWrite allows reading a file that a writer still has open.
            _stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        /// <inheritDoc />
        public IMessage ReadNext()
        {
            var message = Serializer.DeserializeWithLengthPrefix<BaseType>(_stream, PrefixStyle.Fixed32);
            // Null means no message was deserialized, for example at the end of the file.
            if (message == null)
                return null;
            return MessageTransformFactory.TransformMessage(message);
        }

        /// <inheritDoc />
        public IMessage Read(IIndexFileEntry indexEntry)
        {
            _stream.Seek(indexEntry.Offset, SeekOrigin.Begin);
            return ReadNext();
        }

        public void Dispose()
        {
            _stream.Dispose();
        }
    }
}
