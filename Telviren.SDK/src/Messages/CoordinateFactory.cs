/*
 * Turns protocol-buffer Coordinate messages into SDK coordinate objects. Transform reads the
 * geographic or time payload, which is stored as a protobuf-net extension field, and hands it on.
 * Geographic payloads go to GeographicCoordinateFactory. Time payloads go to GetTimeCoordinate,
 * which picks a concrete time-coordinate class from the time format.
 */
using System;
using ProtoBuf;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Messages.Coordinates;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Coordinate = Telviren.SDK.ProtocolBuffers.Coordinates.Coordinate;

namespace Telviren.SDK.Messages
{
    /// <summary>
    /// Creates Coordinates.
    /// </summary>
    internal static class CoordinateFactory
    {
        /// <summary>
        /// Unix epoch in UTC; UtcEpoch stamps are offsets from this instant.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal static ICoordinate Transform(Coordinate baseCoordinate)
        {
            ICoordinate retval = null;
            // The coordinate's type selects both the payload class and the extension field number,
            // which equals the enum value; types other than Geographic and Time return null.
            switch (baseCoordinate.MyType)
            {
                case Coordinate.Type.Geographic:
                  retval = GeographicCoordinateFactory.Transform(baseCoordinate.SystemCoordinate, Extensible.GetValue<Geographic>(baseCoordinate, (int)baseCoordinate.MyType));
                  break;
                case Coordinate.Type.Time:
                  retval = GetTimeCoordinate(baseCoordinate.SystemCoordinate, Extensible.GetValue<Time>(baseCoordinate, (int)baseCoordinate.MyType));
                  break;
            }
            return retval;
        }

        internal static ITimeCoordinate GetTimeCoordinate(bool systemCoordinate, Time time)
        {
            switch (time.Format)
            {
                case Time.TimeFormat.UtcEpoch:
                    // Stamp counts microseconds: a Stamp of 1500000 becomes 1.5 seconds after
                    // Epoch, and AddSeconds keeps the Utc kind of Epoch.
                    return new UTCTimeCoordinate(Epoch.AddSeconds(time.Stamp / 1000000d),systemCoordinate);
                case Time.TimeFormat.LadybugCycles:
                    return new LadybugCyclesTimeCoordinate(systemCoordinate, time.Stamp);
                case Time.TimeFormat.Pts:
                    // Source is cast numerically into TimeSource, so both enumerations must share
                    // their numbering.
                    return new PtsTimeCoordinate(systemCoordinate, time.Stamp, (TimeSource)time.Source);
                case Time.TimeFormat.Count:
                    return new TriggerTimeCoordinate(systemCoordinate, time.Stamp, (TimeSource)time.Source);
                case Time.TimeFormat.Cycle:
                    return new CycleTimeCoordinate(systemCoordinate, time.Stamp, time.CycleLength);
                default:
                    // An unknown format gives null, which DataFactory.Transform skips when it
                    // attaches coordinates.
                    return null;
            }
        }
    }
}
