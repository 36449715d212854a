namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// How a recording is to be repaired.
    /// </summary>
    public interface IRecordingRepairerOptions
    {
        /// <summary>
        /// True to re-scan every stream from its start to its end.
        /// </summary>
        bool ProcessEntireStreams { get; set; }
    }
}
