/*
 * Completion of ListGrabberPluginsAsync, with the grabber plug-ins the recorder offers.
 */
using System.Collections.Generic;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.SDK.Recorder.Networking.EventArgs
{
	public interface IListGrabberPluginsCompletedEventArgs : IAsyncCompletedEventArgs
	{
		IEnumerable<IGrabberPlugin> Result { get; }
	}
}
