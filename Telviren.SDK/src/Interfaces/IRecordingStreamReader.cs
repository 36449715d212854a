using System;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Reads the messages of one stream of a recording.
    /// </summary>
    public interface IRecordingStreamReader : IDisposable
    {
        /// <summary>
        /// Reads the message at the current position; null at the end of the stream.
        /// </summary>
        IMessage ReadNext();

        /// <summary>
        /// Reads the message that the index entry points to.
        /// </summary>
        IMessage Read(IIndexFileEntry indexEntry);
    }
}
