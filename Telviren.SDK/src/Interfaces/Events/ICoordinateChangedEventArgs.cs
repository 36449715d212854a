/*
 * Event arguments with the same shape as ICoordinateAddedEventArgs, for a changed coordinate.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Interfaces.Events
{
    public interface ICoordinateChangedEventArgs : IEventArgs
    {
        ICoordinate Coordinate { get; set; }
    }
}
