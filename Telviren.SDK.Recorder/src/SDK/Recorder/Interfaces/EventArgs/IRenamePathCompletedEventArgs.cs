/*
 * Completion of a rename, giving the path before and after.
 */
namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IRenamePathCompletedEventArgs : IAsyncCompletedEventArgs
	{
		string OldPath { get; }

		string NewPath { get; }
	}
}
