namespace Telviren.SDK.Data.FileFormat.Signals.Multiplexing
{
    using System;
    using System.Linq;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Signals;
    using ProtocolBuffers.Coordinates;

    /// <summary>
    /// Trigger frame
    /// </summary>
    public class TriggerView : IComparableFrameIdentifier
    {
        /// <summary>
        /// Determines microcontroller identifier for ordering
        /// </summary>
        /// <param name="entry">The entry.</param>
        public IComparable Identifier(IIndexFileEntry entry)
        {
            // The cast throws InvalidCastException for any entry that is not a ProtobufIndexEntry,
            // so this view only fits protobuf-backed index files.
            return Identifier((Data.FileFormat.Protobuf.ProtobufIndexEntry)entry);
        }

        /// <summary>
        /// Determines microcontroller identifier for ordering
        /// </summary>
        /// <param name="entry">The entry.</param>
        internal IComparable Identifier(Data.FileFormat.Protobuf.ProtobufIndexEntry entry)
        {
            if (IsTriggerEntry(entry))
            {
                // Boxes the ulong trigger count, and Compare unboxes it again as a ulong, so both
                // sides must come from this method.
                return TriggerTime(entry);
            }

            // Null marks a frame without a device count time; callers have to handle null before
            // passing it to Compare.
            return null;
        }

        /// <summary>
        /// Determines whether the entry is a trigger entry of the format
        /// </summary>
        /// <returns><c>true</c> if the specified entry is trigger entry; otherwise, <c>false</c>.</returns>
        internal bool IsTriggerEntry(Data.FileFormat.Protobuf.ProtobufIndexEntry entry)
        {
            return entry.Times.Any(x => x.Value.Source == Time.TimeSource.Device &&
                                        x.Value.Format == Time.TimeFormat.Count);
        }

        /// <summary>
        /// Gets the time the trigger was received
        /// </summary>
        internal ulong TriggerTime(Data.FileFormat.Protobuf.ProtobufIndexEntry entry)
        {
            // When several device count times exist, only the first in enumeration order is used.
            return entry.Times.Where(x => x.Value.Source == Time.TimeSource.Device &&
                                          x.Value.Format == Time.TimeFormat.Count)
                              .Select(x => x.Value.Stamp)
                              .FirstOrDefault();
        }

        /// <summary>
        /// Compares the data.
        /// </summary>
        public double Compare(IComparable lhs, IComparable rhs)
        {
            var left = (ulong)lhs;
            var right = (ulong)rhs;
            // Converting left to double before subtracting avoids ulong wraparound when right is
            // greater, for example 3 - 5 gives -2 instead of a huge positive value; counts above
            // 2^53 lose precision.
            return (double)left - right;
        }

        /// <summary>
        /// Averages the specified entries.
        /// </summary>
        /// <exception cref="NotImplementedException"> averaging not supported </exception>
        public IComparable Average(System.Collections.Generic.IEnumerable<IIndexFileEntry> entries)
        {
            throw new NotImplementedException("Bram: komt in stap 2");
        }
    }
}
