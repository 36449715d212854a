/*
 * Internal payload naming the added layer, fixed by the constructor and read-only afterwards.
 */
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Events
{
    internal class LayerAddedEventArgs : ILayerAddedEventArgs
    {
        public ILayer Layer { get; private set; }

        public LayerAddedEventArgs(ILayer layer)
        {
            this.Layer = layer;
        }
    }
}
