/*
 * Base class shared by all time coordinates; it adds no members, and its protected constructor
 * allows only subclasses to create instances.
 */
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace Telviren.SDK.Messages.Coordinates
{
    /// <summary>
    /// Generic TimeCoordinate.
    /// </summary>
    public class TimeCoordinate : Coordinate, ITimeCoordinate
    {
        protected TimeCoordinate(bool systemCoordinate) : base(systemCoordinate) { }
    }
}
