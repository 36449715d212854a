/*
 * Completion of a path deletion, giving the path it concerned.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IDeletePathCompletedEventArgs : IAsyncCompletedEventArgs
	{
		string Path { get; }
	}
}
