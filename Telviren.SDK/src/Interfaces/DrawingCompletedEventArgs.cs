using System;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// A feature drawn on a view is finished, in the layer it was drawn into.
    /// </summary>
    public class DrawingCompletedEventArgs : EventArgs
    {
        public IFeature Feature { get; private set; }

        public ILayer Layer { get; private set; }

        public DrawingCompletedEventArgs(IFeature feature, ILayer layer)
        {
            Feature = feature;
            Layer = layer;
        }
    }
}
