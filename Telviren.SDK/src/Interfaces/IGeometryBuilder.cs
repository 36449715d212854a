using System;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Builds a feature from the coordinates of its provider into a layer.
    /// </summary>
    public interface IGeometryBuilder : IHasActiveState
    {
        ILayer Layer { get; set; }

        event EventHandler<GeometryCompletedEventArgs> GeometryCompleted;

        /// <summary>
        /// Finishes the geometry being built.
        /// </summary>
        void GeometryComplete();

        /// <summary>
        /// Detaches from the coordinate provider.
        /// </summary>
        void Unload();
    }
}
