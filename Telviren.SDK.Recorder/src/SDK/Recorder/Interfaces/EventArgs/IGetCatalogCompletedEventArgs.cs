/*
 * Completion of GetCatalogAsync, with the output catalog's entries as Result.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Recorder.Interfaces.EventArgs
{
	public interface IGetCatalogCompletedEventArgs : IAsyncCompletedEventArgs
	{
		IEnumerable<ICatalogEntry> Result { get; }
	}
}
