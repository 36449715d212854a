/*
 * Completion of GetPipelineStateAsync, giving the running state and recording state together.
 */
using Telviren.SDK.Recorder.Interfaces.Enumerations;

namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IGetPipelineStateCompletedEventArgs : IAsyncCompletedEventArgs
	{
		PipelineState State { get; }

		RecordingState RecordingState { get; }
	}
}
