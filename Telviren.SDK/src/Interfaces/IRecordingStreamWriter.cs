using System;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Writes messages to one stream of a recording.
    /// </summary>
    public interface IRecordingStreamWriter : IDisposable
    {
        /// <summary>
        /// Appends the message; false when it could not be written.
        /// </summary>
        bool Write(IMessage message);

        void Flush();
    }
}
