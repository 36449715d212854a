/*
 * Event data that carries the catalog entry StreamsManager has just added to its catalog.
 */
using Telviren.SDK.Recorder.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.EventArgs;

namespace Telviren.Recorder.Frontend.Core.Streams
{
    class CatalogEntryAddedEventArgs : ICatalogEntryAddedEventArgs
    {
        public ICatalogEntry Entry { get; private set; }

        internal CatalogEntryAddedEventArgs(ICatalogEntry entry)
        {
            Entry = entry;
        }
    }
}
