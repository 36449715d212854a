/*
 * Completion of a pause-recording request, with only the shared completion fields.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IPauseRecordingCompletedEventArgs : IAsyncCompletedEventArgs
	{
	}
}
