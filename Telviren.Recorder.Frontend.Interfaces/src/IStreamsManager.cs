/*
 * Manages the stream catalog and subscriptions, raising events as the catalog grows or changes. It
 * hands out incoming message or image subscriptions keyed by a subscriber object and catalog
 * entry, and opens outgoing subscriptions for sending. Subscribers can be removed per entry or
 * entirely, and blocked or unblocked.
 */
using System;
using System.Collections.ObjectModel;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface IStreamsManager : IDisposable
	{
		event GenericEventHandler<ICatalogEntryAddedEventArgs> CatalogEntryAdded;
		event EventHandler CatalogChanged;
		ReadOnlyCollection<ICatalogEntry> Catalog { get; }
		void RefreshCatalog();
		IStreamSubscription Subscribe(object subscriber, ICatalogEntry entry);
		IImageStreamSubscription SubscribeToImages(object subscriber, ICatalogEntry entry);
		void Unsubscribe(object subscriber, ICatalogEntry entry);
		void UnsubscribeAll(object subscriber);
		void Block(object subscriber);
		void Unblock(object subscriber);
		IOutgoingStreamSubscription Connect(ICatalogEntry entry);
	}
}
