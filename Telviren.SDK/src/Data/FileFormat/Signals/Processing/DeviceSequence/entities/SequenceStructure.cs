/*
 * Describes how to pull a sequence number and a time stamp out of NMEA sentences stored in index
 * entries, and builds a Signal keyed by sequence number with times in milliseconds. The
 * constructor parses one configuration line. Read then scans each index entry's geographic values,
 * takes the first sentence whose first field equals Token, and appends each matched entry to the
 * caller's list in proto order.
 */
using System.Collections.Generic;
using System.Linq;

using System.Globalization;

using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities
{
    public class SequenceStructure
    {
        public string Token
        {
            get;set;
        }

        public int SequenceIdx
        {
            get;set;
        }

        public int TimeIdx
        {
            get;set;
        }

        public TimeUnits Units
        {
            get;set;
        }

        public bool Error
        {
            get;set;
        }

        public string ErrorString
        {
            get;set;
        }

        public string Name
        {
            get;set;
        }

        public string Seperator
        {
            get; set;
        }

        /// <summary>
        /// Expects seven space-separated tokens: keyword, Name, Seperator, units, TimeIdx,
        /// SequenceIdx and Token. Any other count leaves Error true with ErrorString null, and a
        /// parse failure sets Error and stores the exception text.
        /// </summary>
        public SequenceStructure(string line)
        {
            var split = line.Split(" ".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            Error = true;

            if (split.Count() == 7)
            {
                try
                {
                    Error = false;
                    Name = split[1];
                    Seperator = split[2];
                    // Case-insensitive, so "us" selects US.
                    Units = (TimeUnits)System.Enum.Parse(typeof(TimeUnits), split[3], true);
                    TimeIdx = int.Parse(split[4]);
                    SequenceIdx = int.Parse(split[5]);
                    Token = split[6];
                }
                catch (System.Exception ex)
                {
                    ErrorString = ex.ToString();
                    Error = true;
                }
            }
        }

        public Signal Read(IIndexSignal proto, List<IIndexFileEntry> entries)
        {
            Dictionary<int, double> elements = new Dictionary<int, double>();

            foreach (var entry in proto)
            {
                // The cast throws InvalidCastException if an entry is not a ProtobufIndexEntry,
                // and it sits outside the try.
                var real = (ProtobufIndexEntry)entry;
                bool found = false;
                foreach (var val in real.Geographic)
                {
                    if (!found  && val.Value.NMEASpecified)
                    {
                        // Each character of Seperator is a separate delimiter.
                        var tokens = val.Value.NMEA.Split(Seperator.ToArray());
                        try
                        {
                            // A bad index, an unparsable number or a duplicate sequence number is
                            // swallowed by the catch and found stays false, so a later geographic
                            // value of the same entry may still match.
                            if (tokens[0].Equals(Token))
                            {
                                var seq = int.Parse(tokens[SequenceIdx]);
                                var time = double.Parse(tokens[TimeIdx], CultureInfo.InvariantCulture);

                                // Times are normalised to milliseconds: with Units S a field of
                                // "1.5" becomes 1500, and with US a field of "2500" becomes 2.5.
                                switch (Units)
                                {
                                    case TimeUnits.S:
                                        time *= 1000.0;
                                        break;
                                    case TimeUnits.US:
                                        time /= 1000.0;
                                        break;
                                    default:
                                    case TimeUnits.MS:
                                        break;
                                }

                                // This Add runs before entries.Add, so a duplicate sequence number
                                // throws first and the entry is not listed, which keeps entries
                                // and elements the same size.
                                elements.Add(seq, time);
                                entries.Add(entry);

                                found = true;
                            }
                        }
                        catch(System.Exception)
                        {

                        }
                    }
                }
            }

            return new Signal(elements);
        }

        public enum TimeUnits : int
        {
            MS,
            US,
            S
        }
    }
}
