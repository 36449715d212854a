/*
 * Event data for IStreamsManager.CatalogEntryAdded, carrying the one entry that was added.
 */
using Telviren.SDK.Interfaces.Events;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Interfaces.EventArgs
{
	public interface ICatalogEntryAddedEventArgs : IEventArgs
	{
		ICatalogEntry Entry { get; }
	}
}
