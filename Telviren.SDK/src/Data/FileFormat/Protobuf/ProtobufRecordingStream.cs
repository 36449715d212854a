/*
 * Presents one .dat file as a named recording stream: the name is the file name without its
 * extension, and CreateReader opens a reader on the file's full path.
 */
using System.IO;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    internal class ProtobufRecordingStream : IRecordingStream
    {
        private FileInfo _dataFile;
        /// <inheritDoc />
        public string Name
        {
            get { return System.IO.Path.GetFileNameWithoutExtension(_dataFile.Name); }
        }

        public string Path
        {
            get { return _dataFile.FullName; }
        }

        public ProtobufRecordingStream(FileInfo dataFile)
        {
            _dataFile = dataFile;
        }

        /// <inheritDoc />
        public IRecordingStreamReader CreateReader()
        {
            // Each call opens its own file handle, which the caller must dispose.
            return new ProtobufRecordingStreamReader(this.Path);
        }
    }
}
