/*
 * Internal time coordinate holding a stamp and its time source; CoordinateFactory creates it for
 * the Pts time format.
 */
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace Telviren.SDK.Messages.Coordinates {
    class PtsTimeCoordinate  : TimeCoordinate, IPtsTimeCoordinate {
        public ulong Stamp { get; set; }
        public TimeSource Source { get; set; }

        public PtsTimeCoordinate (bool systemCoordinate, ulong stamp, TimeSource source)
            : base(systemCoordinate)
        {
            this.Stamp = stamp;
            this.Source = source;
        }

        /// <summary>
        /// When no source is given, Source defaults to UNKNOWN_TIMESOURCE.
        /// </summary>
        public PtsTimeCoordinate (bool systemCoordinate, ulong stamp)
            : this(systemCoordinate, stamp, TimeSource.UNKNOWN_TIMESOURCE)
        {
        }
    }
}
