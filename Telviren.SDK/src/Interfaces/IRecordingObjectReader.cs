using System;
using System.Collections.Generic;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Reads the recorded objects of a recording's devices by their offset, as the index gives it.
    /// </summary>
    public interface IRecordingObjectReader : IDisposable
    {
        /// <summary>
        /// The images stored at the offset, with the message that carried them.
        /// </summary>
        IEnumerable<IEncodedImage> FetchImagesAndMessage(string device, long offset, out IMessage message);

        /// <summary>
        /// The audio stored at the offset, with the message that carried it.
        /// </summary>
        IEnumerable<IEncodedAudio> FetchAudioAndMessage(string device, long offset, out IMessage message);

        /// <summary>
        /// The object stored at the offset as the format keeps it.
        /// </summary>
        IEnumerable<object> FetchRaw(string device, long offset);
    }
}
