/*
 * Reads and writes typed coordinate payloads kept as protobuf-net extension fields on Coordinate
 * messages. A lookup table links each payload class to the Coordinate.Type tag that marks it and
 * to the extension field number that holds it. The query methods filter a sequence by that tag and
 * decode the matching field. The single-value methods read or append one field directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.ProtocolBuffers
{
    public static class CoordinateExtensions
    {
        private class Pair<T1, T2>
        {
            public T1 first;
            public T1 First
            {
                set { first = value; }
                get { return first; }
            }

            public T2 second;
            public T2 Second
            {
                set { second = value; }
                get { return second; }
            }

            public Pair() { }
            public Pair(T1 f, T2 s) { first = f; second = s; }
        }

        #region MAPPING

        /// <summary>
        /// Maps a payload class to a pair: the value compared with Coordinate.MyType, and the
        /// extension field number. For example, T = Time gives Coordinate.Type.Time and field 101.
        /// If T has no entry, the indexer throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<Type, Pair<Coordinate.Type, int>> MAPPING = new Dictionary
            <Type, Pair<Coordinate.Type, int>>()
      {
         { typeof(Geographic), new Pair<Coordinate.Type, int>(Coordinate.Type.Geographic, 100) },
         { typeof(Time), new Pair<Coordinate.Type, int>(Coordinate.Type.Time, 101) },
      };

        #endregion

        /// <summary>
        /// The table lookup runs at call time. Filtering and decoding are deferred until the result
        /// is enumerated, and they run again on each enumeration.
        /// </summary>
        public static IEnumerable<T> Values<T>(this IEnumerable<Coordinate> values)
        {
            var identifier = MAPPING[typeof(T)];

            var selection = from Coordinate x in values
                            where x.MyType == identifier.First
                            select Extensible.GetValue<T>(x, identifier.Second);

            return selection;
        }

        /// <summary>
        /// Like Values, but pairs each decoded payload with the Coordinate it came from.
        /// </summary>
        public static IEnumerable<KeyValuePair<Coordinate, T>> ValuesWithBase<T>(this IEnumerable<Coordinate> values)
        {
            var identifier = MAPPING[typeof(T)];

            var selection = from Coordinate x in values
                            where x.MyType == identifier.First
                            select new KeyValuePair<Coordinate, T>(x, Extensible.GetValue<T>(x, identifier.Second));

            return selection;
        }

        /// <summary>
        /// The field number here is the numeric value of coor.MyType rather than the table entry,
        /// so MyType must be set before the call.
        /// </summary>
        public static void AppendValue<T>(this Coordinate coor, T subtype)
        {
            Extensible.AppendValue<T>(coor, (int)coor.MyType, subtype);
        }

        /// <summary>
        /// Reads the table's field number without checking coor.MyType.
        /// </summary>
        public static T GetValue<T>(this Coordinate coor)
        {
            return Extensible.GetValue<T>(coor, MAPPING[typeof(T)].second);
        }

    }
}
