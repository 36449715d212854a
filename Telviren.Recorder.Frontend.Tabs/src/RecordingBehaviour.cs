namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// What a recording area on the map does: an include area records only inside it (recording
    /// starts on entry and stops on exit), an exclude area stops recording inside it.
    /// </summary>
    public enum RecordingBehaviour
    {
        IncludeArea,
        ExcludeArea
    }
}
