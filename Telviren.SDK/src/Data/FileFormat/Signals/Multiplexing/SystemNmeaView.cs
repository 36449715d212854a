/*
 * Three frame identifiers that key an index entry by the time found in one of its NMEA sentences,
 * read from the Geographic map of a ProtobufIndexEntry. They differ in which sentence they pick.
 * The first takes the first sentence flagged as a system coordinate, the second the first sentence
 * starting with a given talker prefix, and the third the system-coordinate sentence of an entry
 * that holds exactly one geographic item. Each public Identifier casts the entry to
 * ProtobufIndexEntry, so other entry types throw InvalidCastException, and a missing sentence
 * yields null. Compare expects both keys to be boxed as double.
 */
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Multiplexing
{
    public class SystemNmeaView : IComparableFrameIdentifier
    {
        /// <summary>
        /// When true, an entry whose Geographic map holds anything other than exactly one item
        /// yields null. The parameterless constructor leaves it false.
        /// </summary>
        public bool _singular;

        public SystemNmeaView()
        {

        }
        public SystemNmeaView(bool singularSystemCoordinate)
        {
            _singular = singularSystemCoordinate;
        }
        public IComparable Identifier(IIndexFileEntry entry)
        {
            return Identifier((ProtobufIndexEntry)entry);
        }

        internal IComparable Identifier(ProtobufIndexEntry entry)
        {
            if (_singular && entry.Geographic.Count != 1)
            {
                return null;
            }

            // Only items whose key is flagged as a system coordinate and whose NMEA field is set
            // qualify, and the first one in map order is used.
            var nmea = entry.Geographic.Where(x => x.Key.SystemCoordinate && x.Value.NMEASpecified).Select(x => x.Value.NMEA).FirstOrDefault();
            if (nmea != null)
            {
                return Identifier(nmea);
            }
            return null;
        }

        public IComparable Identifier(string input)
        {
            // Time extraction is handed to ExtractTimeCoordinate. Compare below casts its result
            // to double.
            return GIS.ExtractTimeCoordinate.Extract(input);
        }

        public double Compare(IComparable lhs, IComparable rhs)
        {
            return (double)lhs - (double)rhs;
        }

        public IComparable Average(System.Collections.Generic.IEnumerable<IIndexFileEntry> entries)
        {
            throw new NotImplementedException("Pim: komt in stap 2");
        }
    }

    internal class SystemNmeaViewByTalkerId : IComparableFrameIdentifier
    {
        /// <summary>
        /// Defaults to false. When true, an entry holding anything other than exactly one
        /// geographic item yields null.
        /// </summary>
        public bool _singular;
        private string _talker;
        public SystemNmeaViewByTalkerId(string talker)
        {
            _talker = talker;
        }
        public IComparable Identifier(IIndexFileEntry entry)
        {
            return Identifier((ProtobufIndexEntry)entry);
        }

        internal IComparable Identifier(ProtobufIndexEntry entry)
        {
            if (_singular && entry.Geographic.Count != 1)
            {
                return null;
            }

            // Matches any sentence with the talker prefix, whether or not it is flagged as a
            // system coordinate. For example, the talker "$GP" accepts both "$GPGGA,..." and
            // "$GPRMC,...".
            var nmea =
                entry
                .Geographic
                .Where(x => x.Value.NMEASpecified)
                .Where(x => x.Value.NMEA.StartsWith(_talker))
                .Select(x => x.Value.NMEA).FirstOrDefault();

            if (nmea != null)
            {
                return Identifier(nmea);
            }
            return null;
        }


        public IComparable Identifier(string input)
        {
            return GIS.ExtractTimeCoordinate.Extract(input);
        }

        public double Compare(IComparable lhs, IComparable rhs)
        {
            return (double)lhs - (double)rhs;
        }

        public IComparable Average(System.Collections.Generic.IEnumerable<IIndexFileEntry> entries)
        {
            throw new NotImplementedException("Pim: komt in stap 2");
        }
    }

    public class SystemNmeaViewOneSystemCoordinate : IComparableFrameIdentifier
    {
        public IComparable Identifier(IIndexFileEntry entry)
        {
            return this.Identifier((ProtobufIndexEntry)entry);
        }

        internal IComparable Identifier(ProtobufIndexEntry entry)
        {
            // Stricter than SystemNmeaView: the entry must hold exactly one geographic item, and
            // that item must be a system coordinate with NMEA set.
            if (entry.Geographic.Count != 1)
            {
                return null;
            }
            var nmea = entry.Geographic.Where(x => x.Key.SystemCoordinate && x.Value.NMEASpecified).Select(x => x.Value.NMEA).FirstOrDefault();
            if (nmea != null)
            {
                // This call binds to the static string overload, which parses the field itself
                // instead of using ExtractTimeCoordinate.
                return Identifier(nmea);
            }
            return null;
        }

        /// <summary>
        /// Takes the second comma-separated field as an invariant-culture number, so
        /// "$GPGGA,123519.00,..." gives 123519.0. Null input, a sentence without a comma, or an
        /// empty or non-numeric field all yield null through the catch.
        /// </summary>
        public static IComparable Identifier(string input)
        {
            try
            {
                var split = input.Split(',');
                return Double.Parse(split[1], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public double Compare(IComparable lhs, IComparable rhs)
        {
            return (double)lhs - (double)rhs;
        }

        public IComparable Average(System.Collections.Generic.IEnumerable<IIndexFileEntry> entries)
        {
            throw new NotImplementedException("Pim: komt in stap 2");
        }
    }
}
