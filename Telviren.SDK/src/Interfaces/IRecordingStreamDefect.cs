namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A problem found in one stream of a recording.
    /// </summary>
    public interface IRecordingStreamDefect
    {
        IRecordingInfo Recording { get; }

        string StreamName { get; }

        string Description { get; }
    }
}
