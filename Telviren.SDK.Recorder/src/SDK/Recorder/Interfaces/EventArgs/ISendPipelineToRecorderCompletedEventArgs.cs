/*
 * Completion of SendPipelineToRecorder, with only the shared completion fields.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface ISendPipelineToRecorderCompletedEventArgs : IAsyncCompletedEventArgs
	{
	}
}
