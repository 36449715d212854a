/*
 * Completion of StopRecordingAsync, with only the shared completion fields.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IStopRecordingCompletedEventArgs : IAsyncCompletedEventArgs
	{
	}
}
