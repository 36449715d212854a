using System;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.ProtocolBuffers
{
    /// <summary>
    /// Reads a Time coordinate as a date.
    /// </summary>
    public static class TimeExtensions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A UtcEpoch stamp counts microseconds since 1970-01-01 UTC, as BaseTypeFactory writes
        /// it; it is read as CoordinateFactory reads it, to the millisecond. Stamps of the other
        /// formats are counts, not dates, and throw.
        /// </summary>
        public static DateTime ToDateTime(this Time time)
        {
            if (time.Format != Time.TimeFormat.UtcEpoch)
                throw new InvalidOperationException(string.Format("A {0} time stamp is not a date", time.Format));

            return Epoch.AddSeconds(time.Stamp / 1000000d);
        }
    }
}
