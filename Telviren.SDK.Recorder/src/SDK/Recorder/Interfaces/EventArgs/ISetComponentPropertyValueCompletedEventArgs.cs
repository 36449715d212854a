/*
 * Completion of SetComponentPropertyValueAsync, with only the shared completion fields.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface ISetComponentPropertyValueCompletedEventArgs : IAsyncCompletedEventArgs
	{
	}
}
