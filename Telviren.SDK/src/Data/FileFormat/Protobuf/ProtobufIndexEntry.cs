/*
 * Holds one indexed message of one device together with its time and geographic coordinates, and
 * orders entries by a selectable (time source, time format) pair. A comparison uses the selected
 * pair when both entries carry it with different stamps. Otherwise it falls back through device
 * count, device PTS, device UTC and grabber time, and ends on GrabberStamp ticks.
 * ProtobufIndexEntryFactory works the other way, building a protobuf IndexEntry from a message by
 * copying its coordinates and each data block's descriptive fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Messages;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using static Telviren.SDK.ProtocolBuffers.Coordinates.Time;
using Telviren.SDK.ProtocolBuffers;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    public class ProtobufIndexEntry
        : IIndexFileEntry
        , IComparable<ProtobufIndexEntry>
    {
        /// <summary>
        /// The pair used by CompareTo and by the parameterless GetValue; it is Grabber/UtcEpoch
        /// unless SetSortMethod selected another pair.
        /// </summary>
        private IPair<TimeSource, TimeFormat> _currentCoordinate;

        public string Device { get; set; }
        public DateTime GrabberStamp { get; set; }
        public long Offset { get; set; }
        /// <summary>
        /// Must be set before any lookup, because Contains, GetValue and CompareTo all query it and
        /// the constructor leaves it null.
        /// </summary>
        public IList<KeyValuePair<Coordinate, Time>> Times { get; internal set; }
        public IList<KeyValuePair<Coordinate, Geographic>> Geographic { get; internal set; }
        public IMessage Message { get; internal set; }

        public ProtobufIndexEntry()
        {
            DefaultSort();
        }

        public void DefaultSort()
        {
            _currentCoordinate = new Pair<TimeSource, TimeFormat>(TimeSource.Grabber, TimeFormat.UtcEpoch);
        }

        /// <summary>
        /// Switches only when this entry has a time for the pair. Otherwise it falls back to
        /// Grabber/UtcEpoch and returns false, so a failed call also discards any pair set earlier.
        /// </summary>
        public bool SetSortMethod(IPair<TimeSource, TimeFormat> coordinate)
        {
            if(Contains(coordinate))
            {
                _currentCoordinate = coordinate;

                return true;
            }

            DefaultSort();

            return false;
        }

        public bool Contains(IPair<TimeSource, TimeFormat> coordinate)
        {
            return Times.Any(x => x.Value.Source == coordinate.First && x.Value.Format == coordinate.Second);
        }

        public bool ContainsSelectedTime()
        {
            return Contains(_currentCoordinate);
        }
        public bool hasTrigger()
        {
            return Contains(new Pair < TimeSource, TimeFormat > (TimeSource.Device, TimeFormat.Count));
        }

        public bool hasPTS()
        {
            return Contains(new Pair<TimeSource, TimeFormat>(TimeSource.Device, TimeFormat.Pts));
        }

        public bool hasUtc()
        {
            return Contains(new Pair<TimeSource, TimeFormat>(TimeSource.Device, TimeFormat.UtcEpoch));
        }

        /// <summary>
        /// A null other sorts after this entry (-1), the same instance compares equal, and anything
        /// else goes through the fallback chain.
        /// </summary>
        public int CompareTo(ProtobufIndexEntry other)
        {
            if(other != null)
            {
                if(this != other)
                {
                    return InteralCompareTo(other,  _currentCoordinate);
                }

                return 0;
            }

            return -1;
        }

        public ulong GetValue()
        {
            return GetValue(_currentCoordinate);
        }

        /// <summary>
        /// First throws InvalidOperationException when no time matches, so callers check Contains
        /// beforehand; with duplicate pairs, the first match wins.
        /// </summary>
        private ulong GetValue(IPair<TimeSource, TimeFormat> coordinate)
        {
            return Times.Select(x => x.Value).First(x => x.Source == coordinate.First && x.Format == coordinate.Second).Stamp;
        }

        /// <summary>
        /// Returns directly only when both entries hold the pair and their stamps differ; equal
        /// stamps, or a pair missing on either side, move on to the next pair. Example: two entries
        /// of device "A" sorted by Device/Count with the same count try Device/Pts, then
        /// Device/UtcEpoch, then Grabber/Count. A Grabber pair never recurses, so the chain is at
        /// most four calls deep. Device must be non-null for the Equals calls.
        /// </summary>
        private int InteralCompareTo(ProtobufIndexEntry other, IPair<TimeSource, TimeFormat> coordinate)
        {
            if(Contains(coordinate) && other.Contains(coordinate))
            {
                if(GetValue(coordinate) < other.GetValue(coordinate))
                {
                    return -1;
                }
                else if(GetValue(coordinate) > other.GetValue(coordinate))
                {
                    return 1;
                }
            }

            if(coordinate.First.Equals(TimeSource.Device))
            {
                if(coordinate.Second.Equals(TimeFormat.Count))
                {
                    // Only entries of the same device compare PTS; across devices, Count falls
                    // through directly to Device/UtcEpoch.
                    if(Device.Equals(other.Device))
                    {
                        return InteralCompareTo(other, new Pair<TimeSource, TimeFormat>(TimeSource.Device, TimeFormat.Pts));
                    }

                    return InteralCompareTo(other, new Pair<TimeSource, TimeFormat>(TimeSource.Device, TimeFormat.UtcEpoch));
                }
                else if(coordinate.Second.Equals(TimeFormat.Pts))
                {
                    return InteralCompareTo(other, new Pair<TimeSource, TimeFormat>(TimeSource.Device, TimeFormat.UtcEpoch));
                }
                else
                {
                    // Reached for Device/UtcEpoch and any other device format; a grabber count is
                    // compared only within one device.
                    if(Device.Equals(other.Device))
                    {
                        return InteralCompareTo(other, new Pair<TimeSource, TimeFormat>(TimeSource.Grabber, TimeFormat.Count));
                    }

                    return InteralCompareTo(other, new Pair<TimeSource, TimeFormat>(TimeSource.Grabber, TimeFormat.UtcEpoch));
                }
            }

            // Every Grabber pair ends here, so GrabberStamp ticks are the final tie-break.
            return this.GrabberStamp.Ticks.CompareTo(other.GrabberStamp.Ticks);
        }

        public override string ToString()
        {
            var result = "[Device[" + Device + "][Stamp[" + GrabberStamp.TimeOfDay + "]\n";
            foreach (var time in Times.Select(x => x.Value))
            {
                result += $"[[{time.Source},{time.Format}][{GetValue(new Pair<TimeSource, TimeFormat>(time.Source, time.Format))}]]\n";
            }

            result += "]]\n";

            return result;
        }
    }

    internal static class ProtobufIndexEntryFactory
    {
        public static IndexEntry GetIndexEntry(BaseType message, UInt64 offset, UInt32 length)
        {
        // Data and DataCoordinates are filled in step, so the i-th coordinates entry belongs to
        // the i-th data block.
        var protoEntry = new IndexEntry(){ Offset = offset, Length = length };
            protoEntry.Coordinates.AddRange(message.Coordinates);
            foreach (var dataBlock in message.Data)
            {
                var coordinates = new IndexEntryDataCoordinates();
                coordinates.Coordinates.AddRange(dataBlock.Coordinates);
                protoEntry.DataCoordinates.Add(coordinates);
                protoEntry.Data.Add(CopyDataBlockExceptBuffer(dataBlock));
            }
            return protoEntry;
        }

        /// <summary>
        /// The copy takes DataId, Metadata, attributes, coordinates and stream indices; every other
        /// member of the new block keeps its default.
        /// </summary>
        private static ProtocolBuffers.Data.Data CopyDataBlockExceptBuffer(ProtocolBuffers.Data.Data data)
        {
        var newData = new ProtocolBuffers.Data.Data { 
                DataId = data.DataId,
                Metadata = data.Metadata
            };

            ProtoBuf.Extensible.GetValue<Telviren.SDK.ProtocolBuffers.Data.CodecProperties>(newData.Metadata.Codec, 30);

            newData.Attributes.AddRange(data.Attributes);
            newData.Coordinates.AddRange(data.Coordinates);
            newData.StreamIndices.AddRange(data.StreamIndices);

            return newData;
        }
    }
}
