using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Interfaces
{
    public delegate void CoordinateChangedEventHandler(object sender, ICoordinateChangedEventArgs args);

    public delegate void CoordinateChangedAddedHandler(object sender, ICoordinateAddedEventArgs args);

    public delegate void GeometryReadyHandler(object sender, IGeometryReadyEventArgs args);

    /// <summary>
    /// Source of coordinates, e.g. the mouse over a view: a click adds one, a move changes the
    /// current one, and the geometry being drawn can be declared ready.
    /// </summary>
    public interface ICoordinateProvider
    {
        event CoordinateChangedEventHandler CoordinateChangedEvent;

        event CoordinateChangedAddedHandler CoordinateAddedEvent;

        event MouseScrollDownHandler MouseScrollDownEvent;

        event GeometryReadyHandler GeometryReadyEvent;
    }

    /// <summary>
    /// Takes its coordinates from the provider it is given.
    /// </summary>
    public interface ICoordinateProviderObserver
    {
        ICoordinateProvider CoordinateProvider { get; set; }
    }

    /// <summary>
    /// Hands its coordinate provider to observers.
    /// </summary>
    public interface ICoordinateProviderObservable
    {
        void AddObserver(ICoordinateProviderObserver observer);
    }
}
