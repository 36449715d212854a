namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// One stream of a recording.
    /// </summary>
    public interface IRecordingStream
    {
        string Name { get; }

        /// <summary>
        /// Opens a new reader on the stream; the caller disposes it.
        /// </summary>
        IRecordingStreamReader CreateReader();
    }
}
