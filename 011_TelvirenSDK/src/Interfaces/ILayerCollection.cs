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
    }
}
