/*
 * Completion of ListGrabberInstancesAsync, giving the pipeline's grabbers as a read-only
 * collection.
 */
using System.Collections.ObjectModel;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
	public interface IListGrabberInstancesCompletedEventArgs : IAsyncCompletedEventArgs
	{
		ReadOnlyCollection<GrabberInstance> GrabberInstances { get; }
	}
}
