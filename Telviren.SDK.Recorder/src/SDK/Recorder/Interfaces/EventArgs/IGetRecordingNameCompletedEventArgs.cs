/*
 * Completion of GetRecordingNameAsync, with the name the recorder reported.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IGetRecordingNameCompletedEventArgs : IAsyncCompletedEventArgs
	{
		string RecordingName { get; }
	}
}
