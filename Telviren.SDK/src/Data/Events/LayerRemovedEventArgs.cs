/*
 * Internal payload naming the removed layer, fixed by the constructor and read-only afterwards.
 */
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Events
{
    internal class LayerRemovedEventArgs : ILayerRemovedEventArgs
    {
        public ILayer Layer { get; private set; }

        public LayerRemovedEventArgs(ILayer layer)
        {
            this.Layer = layer;
        }
    }
}
