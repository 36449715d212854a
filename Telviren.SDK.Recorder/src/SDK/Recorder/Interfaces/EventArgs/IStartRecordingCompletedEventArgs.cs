/*
 * Completion of StartRecordingAsync, with only the shared completion fields.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IStartRecordingCompletedEventArgs : IAsyncCompletedEventArgs
	{
	}
}
