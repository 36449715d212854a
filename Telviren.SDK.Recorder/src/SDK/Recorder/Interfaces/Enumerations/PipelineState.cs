namespace Telviren.SDK.Recorder.Interfaces.Enumerations
{
	/// <summary>
	/// Running state of the recorder's pipeline; the values are those of the recorder's
	/// RunningState, which is cast to this.
	/// </summary>
	public enum PipelineState
	{
		NoPipeline = 0,
		Playing = 1,
		Initialized = 2,
		Stopped = 3
	}
}
