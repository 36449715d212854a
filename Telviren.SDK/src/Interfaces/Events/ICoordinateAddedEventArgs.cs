/*
 * Event arguments naming an added coordinate through a settable property.
 */
using Telviren.SDK.Interfaces.Geometries;


namespace Telviren.SDK.Interfaces.Events
{
    public interface ICoordinateAddedEventArgs : IEventArgs
    {
        ICoordinate Coordinate { get; set; }
    }
}
