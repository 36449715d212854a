using System.Collections.Generic;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Ordered set of layers, as a window draws them.
    /// </summary>
    public interface ILayerCollection : IEnumerable<ILayer>
    {
        int Count { get; }

        void Add(ILayer layer);

        /// <summary>
        /// Makes a new empty layer, adds it and returns it.
        /// </summary>
        ILayer CreateLayer(string name);

        void Remove(ILayer layer);

        /// <summary>
        /// Raised after a layer that was not in the collection is added.
        /// </summary>
        event LayerAddedEventHandler LayerAdded;

        /// <summary>
        /// Raised after a layer is taken out of the collection.
        /// </summary>
        event LayerRemovedEventHandler LayerRemoved;
    }
}
