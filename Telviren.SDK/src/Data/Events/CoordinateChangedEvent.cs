/*
 * Event payload holding the changed coordinate, settable after construction.
 */
using Telviren.SDK.Interfaces.Events;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Events
{
    public class CoordinateChangedEvent : ICoordinateChangedEventArgs
    {
        public ICoordinate Coordinate { get; set; }
    }
}
