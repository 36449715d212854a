/*
 * Base class for all coordinates, holding only the system-coordinate flag; its protected
 * constructor lets only subclasses create instances.
 */
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace Telviren.SDK.Messages.Coordinates
{
    /// <summary>
    /// Generic coordinate.
    /// </summary>
    public class Coordinate : ICoordinate
    {
        public bool SystemCoordinate { get; set; }

		protected Coordinate (bool systemCoordinate) {
            SystemCoordinate = systemCoordinate;
        }
    }
}
