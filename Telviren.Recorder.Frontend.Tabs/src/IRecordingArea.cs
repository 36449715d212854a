namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// An area on the map that sets the recording name and starts or stops recording when the
    /// position enters or leaves it.
    /// </summary>
    public interface IRecordingArea
    {
        string RecordingName { get; }

        RecordingBehaviour Behaviour { get; }

        bool ContainsPoint(double longitude, double latitude);
    }
}
