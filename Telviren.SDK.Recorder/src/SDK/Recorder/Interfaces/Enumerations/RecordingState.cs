namespace Telviren.SDK.Recorder.Interfaces.Enumerations
{
	/// <summary>
	/// Recording state of the recorder; the values are those of the recorder's RecordingStateEnum,
	/// which is cast to this.
	/// </summary>
	public enum RecordingState
	{
		NoPipeline = 0,
		Recording = 1,
		Paused = 2,
		Stopped = 3
	}
}
