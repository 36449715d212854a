/*
 * Completion of ListComponentInstancesAsync, listing the running pipeline's components.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IListComponentInstancesCompletedEventArgs : IAsyncCompletedEventArgs
	{
		IEnumerable<IPipelineComponentInstance> Result { get; }
	}
}
