/*
 * Completion of CreateDirectoryAsync, with only the shared completion fields.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface ICreateDirectoryCompletedEventArgs : IAsyncCompletedEventArgs
	{
	}
}
