/*
 * Completion of SetGrabberPropertyValueAsync, with only the shared completion fields.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface ISetGrabberPropertyValueCompletedEventArgs : IAsyncCompletedEventArgs
	{
	}
}
