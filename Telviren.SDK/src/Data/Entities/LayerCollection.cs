using System.Collections;
using System.Collections.Generic;
using Telviren.SDK.Data.Events;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    /// Layers in drawing order; a layer can be added once only.
    /// </summary>
    public class LayerCollection : ILayerCollection
    {
        private readonly List<ILayer> _layers = new List<ILayer>();
        private readonly object _lock = new object();

        public int Count
        {
            get { lock (_lock) return _layers.Count; }
        }

        public event LayerAddedEventHandler LayerAdded;

        public event LayerRemovedEventHandler LayerRemoved;

        /// <summary>
        /// The events are raised outside the lock, so a handler may use the collection.
        /// </summary>
        public void Add(ILayer layer)
        {
            bool added = false;
            lock (_lock)
            {
                if (!_layers.Contains(layer))
                {
                    _layers.Add(layer);
                    added = true;
                }
            }
            if (added)
                LayerAdded?.Invoke(this, new LayerAddedEventArgs(layer));
        }

        public ILayer CreateLayer(string name)
        {
            var layer = new LayerFactory().Layer(name);
            Add(layer);
            return layer;
        }

        public void Remove(ILayer layer)
        {
            bool removed;
            lock (_lock) removed = _layers.Remove(layer);
            if (removed)
                LayerRemoved?.Invoke(this, new LayerRemovedEventArgs(layer));
        }

        /// <summary>
        /// Enumerates a copy, so layers can be added or removed while enumerating.
        /// </summary>
        public IEnumerator<ILayer> GetEnumerator()
        {
            lock (_lock) return new List<ILayer>(_layers).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
