using Telviren.SDK.Recorder.Interfaces.Enumerations;

namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	/// <summary>Raised when the recorder publishes a new pipeline and recording state.</summary>
	public interface INewPipelineStateEventArgs
	{
		PipelineState State { get; }

		RecordingState RecordingState { get; }
	}
}
