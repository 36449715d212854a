/*
 * Internal time coordinate holding a count stamp and a time source; CoordinateFactory creates it
 * for the Count time format.
 */
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace Telviren.SDK.Messages.Coordinates {
    class TriggerTimeCoordinate  : TimeCoordinate, ITriggerTimeCoordinate {
        public ulong Stamp { get; set; }
        public TimeSource Source { get; set; }

        public TriggerTimeCoordinate (bool systemCoordinate, ulong stamp, TimeSource timeSource)
            : base(systemCoordinate)
        {
            this.Stamp = stamp;
            this.Source = timeSource;
        }

        /// <summary>
        /// When no source is given, UNKNOWN_TIMESOURCE is used.
        /// </summary>
        public TriggerTimeCoordinate (bool systemCoordinate, ulong stamp)
            : this(systemCoordinate, stamp, TimeSource.UNKNOWN_TIMESOURCE)
        {
        }
    }
}
