/*
 * Internal time coordinate holding a single unsigned 64-bit stamp; CoordinateFactory creates it
 * for the LadybugCycles time format.
 */
namespace Telviren.SDK.Messages.Coordinates {
    using Interfaces.Messages.Coordinates;

    class LadybugCyclesTimeCoordinate: TimeCoordinate, ILadybugCyclesTimeCoordinate {
        public ulong Stamp { get; set; }

        public LadybugCyclesTimeCoordinate (bool systemCoordinate, ulong stamp)
            : base(systemCoordinate)
        {
            this.Stamp = stamp;
        }
    }
}
