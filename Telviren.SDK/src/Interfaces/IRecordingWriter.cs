using System;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Writes messages into the streams of one recording folder.
    /// </summary>
    public interface IRecordingWriter : IDisposable
    {
        /// <summary>
        /// Folder that holds the recording folder.
        /// </summary>
        string ParentDirectory { get; }

        /// <summary>
        /// Name of the recording, which is also the name of its folder.
        /// </summary>
        string RecordingName { get; }

        /// <summary>
        /// Appends the message to the named stream; false when it could not be written.
        /// </summary>
        bool Write(string stream, IMessage message);

        /// <summary>
        /// Flushes every stream to disk.
        /// </summary>
        void Flush();
    }
}
