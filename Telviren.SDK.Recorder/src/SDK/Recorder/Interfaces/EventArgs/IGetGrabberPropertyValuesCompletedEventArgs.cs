/*
 * Completion of GetGrabberPropertyValuesAsync: values listed per property name for the named
 * grabber.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IGetGrabberPropertyValuesCompletedEventArgs : IAsyncCompletedEventArgs
	{
		Dictionary<string, List<object>> PropertyValues { get; }

		string GrabberName { get; }
	}
}
