/*
 * Pairs an event with a geographic coordinate, as listed by IMapService.Events.
 */
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Events;

namespace Telviren.Recorder.Frontend.Interfaces
{
    public interface ILocalizedEvent
    {
        IEvent Event { get; set; }
        IGeographicCoordinate Coordinate { get; set; }
    }
}
