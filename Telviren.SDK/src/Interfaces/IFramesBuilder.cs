namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Builds the frames of a recording from its streams.
    /// </summary>
    public interface IFramesBuilder
    {
        event CompletedEventHandler Completed;

        event ProgressEventHandler Progress;

        IFramesDataSet BuildFrames();
    }
}
