/*
 * Internal time coordinate holding a stamp and a cycle length, both unsigned 64-bit;
 * CoordinateFactory.GetTimeCoordinate creates it for the Cycle time format.
 */
namespace Telviren.SDK.Messages.Coordinates {
    using Interfaces.Messages.Coordinates;

    class CycleTimeCoordinate: TimeCoordinate, ICycleTimeCoordinate {
        public ulong Stamp { get; set; }
        public ulong CycleLength { get; set; }

        public CycleTimeCoordinate(bool systemCoordinate, ulong stamp, ulong cycleLength)
            : base(systemCoordinate)
        {
            this.Stamp = stamp;
            this.CycleLength = cycleLength;
        }
    }
}
