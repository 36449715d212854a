/*
 * Completion of SetRecordingNameAsync, giving the name the request set.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface ISetRecordingNameCompletedEventArgs : IAsyncCompletedEventArgs
	{
		string NewRecordingName { get; }
	}
}
