/*
 * Event payload holding the added coordinate, settable after construction.
 */
using Telviren.SDK.Interfaces.Events;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Events
{
    public class CoordinateAddedEvent : ICoordinateAddedEventArgs
    {
        public ICoordinate Coordinate { get; set; }
    }
}
