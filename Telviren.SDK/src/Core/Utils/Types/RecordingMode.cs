namespace Core.Utils.Types
{
    /// <summary>
    /// Whether a storage command starts or stops recording.
    /// </summary>
    internal enum RecordingMode
    {
        Stop = 0,
        Start = 1,
    }
}
