/*
 * Completion of GetComponentPropertyValuesAsync: values listed per property name for the named
 * component.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IGetComponentPropertyValuesCompletedEventArgs : IAsyncCompletedEventArgs
	{
		Dictionary<string, List<object>> PropertyValues { get; }

		string ComponentName { get; }
	}
}
