/*
 * Computes and caches timing statistics for one named series of protobuf index entries, keyed by a
 * time source and time format pair. Every getter first checks the per-pair cache and otherwise
 * calls DoCalculate. DoCalculate asks SetSortMethod to switch the signal and all its entries to
 * that pair, then sorts the entries and derives a median spacing, a spread, a rate and the entries
 * followed by large gaps. The current pair is shared state: asking for any pair changes what the
 * parameterless properties report, and a failed switch puts everything back on Grabber with
 * UtcEpoch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Signals;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using static Telviren.SDK.ProtocolBuffers.Coordinates.Time;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    internal class ProtobufIndexSignal : IndexSignal<ProtobufIndexEntry>
    {
        /// <summary>
        /// Group size for large signals: each stored spacing is a difference across one group
        /// divided by this count.
        /// </summary>
        private const ulong SAMPLECOUNT = 10;
        /// <summary>
        /// Pair that the parameterless properties read and that the entries were last told to sort
        /// by; SetSortMethod changes it, including as a side effect of any per-pair getter.
        /// </summary>
        private IPair<TimeSource, TimeFormat> _currentCoordinate;

        /// <summary>
        /// Finished results per pair; a pair is added only once its calculation succeeded, so a
        /// failing pair is recomputed on every request.
        /// </summary>
        private Dictionary<IPair<TimeSource, TimeFormat>, IndexSignalInfo>
            _info;

        public void DefaultSort()
        {
            _currentCoordinate =
                new Pair<TimeSource, TimeFormat>(TimeSource.Grabber,
                    TimeFormat.UtcEpoch);
        }

        public ProtobufIndexSignal(string name,
            IEnumerable<ProtobufIndexEntry> entries)
            : base(name, entries)
        {
            DefaultSort();
            _info =
                new Dictionary<IPair<TimeSource, TimeFormat>, IndexSignalInfo>();
        }

        /// <summary>
        /// variance holds the square root of the mean squared deviation; error holds the entries
        /// that come just before a gap of at least 1.5 times the median.
        /// </summary>
        private struct IndexSignalInfo
        {
            public long median;
            public long variance;
            public double Hz;
            public IEnumerable<ProtobufIndexEntry> error;
        }

        /// <summary>
        /// Returns 0 when the pair cannot be calculated, as GetVariance and GetHz also do.
        /// </summary>
        public long GetMedian(IPair<TimeSource, TimeFormat> coordinate)
        {
            long result = 0;

            if (!_info.ContainsKey(coordinate))
            {
                if (DoCalculate(coordinate))
                {
                    result = _info[coordinate].median;
                }
            }
            else
            {
                result = _info[coordinate].median;
            }

            return result;
        }

        public long Median
        {
            get { return GetMedian(_currentCoordinate); }
        }

        public long GetVariance(IPair<TimeSource, TimeFormat> coordinate)
        {
            if (!_info.ContainsKey(coordinate))
            {
                if (DoCalculate(coordinate))
                {
                    return _info[coordinate].variance;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return _info[coordinate].variance;
            }
        }

        public long Variance
        {
            get { return GetVariance(_currentCoordinate); }
        }

        public double Hz
        {
            get { return GetHz(_currentCoordinate); }
        }

        public double GetHz(IPair<TimeSource, TimeFormat> coordinate)
        {
            if (!_info.ContainsKey(coordinate))
            {
                if (DoCalculate(coordinate))
                {
                    return _info[coordinate].Hz;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return _info[coordinate].Hz;
            }
        }

        /// <summary>
        /// Returns false when not every entry carries the pair or fewer than two spacings come out,
        /// and caches nothing in that case.
        /// </summary>
        public bool DoCalculate(IPair<TimeSource, TimeFormat> coordinate)
        {
            if (_info.ContainsKey(coordinate))
            {
                return true;
            }

            if (!SetSortMethod(coordinate))
                return false;

            TypedEntries =
                TypedEntries.OrderBy(x =>
                    x); //This actually sorts the entries

            List<ulong> values = new List<ulong>();
            ProtobufIndexEntry lastEntry = null;

            ulong inside = 0;

            // With 20 or more entries the spacings are sampled: the counter starts at the first
            // entry, and each time it reaches 10 the value difference from the last sampled entry
            // is divided by 10 and the sampled entry moves on, so 100 entries give 10 spacings.
            if (TypedEntries.Count() >= 20)
            {
                foreach (var entry in TypedEntries)
                {
                    if (lastEntry == null)
                    {
                        lastEntry = entry;
                    }

                    inside++;


                    if (inside == SAMPLECOUNT)
                    {
                        values.Add((entry.GetValue() - lastEntry.GetValue()) /
                                   SAMPLECOUNT);
                        lastEntry = entry;

                        inside = 0;
                    }
                }
            }
            else
            {
                // Smaller signals use each neighbour difference directly; two neighbours with
                // equal values give a zero difference, which is left out.
                foreach (var entry in TypedEntries)
                {
                    if (lastEntry == null)
                    {
                        lastEntry = entry;
                    }
                    else
                    {
                        if (entry.GetValue() - lastEntry.GetValue() > 0)
                        {
                            values.Add(entry.GetValue() - lastEntry.GetValue());
                        }

                        lastEntry = entry;
                    }
                }
            }


            values.Sort();
            if (values.Count() > 1)
            {
                // Upper middle element of the sorted spacings: for [3, 4, 5, 9] the index is 4 / 2
                // = 2, so the median is 5.
                var median = values.ElementAt(values.Count()/2);
                // Spacings above twice the median (10 in the example) are left out of the spread.
                var shortValues =
                    values.Where(x =>
                        x <=
                        2*
                        median).ToList(); //Because if packages are lost it raises the variance

                // Mean squared deviation from the median; for [3, 4, 5, 9] that is (4 + 1 + 0 +
                // 16) / 4 = 5.25, which is stored below as its truncated square root, 2.
                var variance =
                    shortValues.Select(
                        x => (median - (double)x)*(median - (double)x)).Sum()/
                    shortValues.LongCount();

                shortValues = values.Where(x => x <= 2 * median).ToList();
                var errorPackets = new List<ProtobufIndexEntry>();

                // errorPackets is filled only after this struct is built, but the struct holds the
                // same list object, so the cached result sees every entry added below.
                IndexSignalInfo result = new IndexSignalInfo()
                {
                    median = (long)median,
                    variance = (long)System.Math.Sqrt(variance),
                    Hz = CalculateHz(coordinate.Second, (long)median),
                    error = errorPackets
                };

                lastEntry = null;
                foreach (var Entry in TypedEntries)
                {
                    if (lastEntry == null)
                    {
                        lastEntry = Entry;
                    }
                    else
                    {
                        // A gap of at least 1.5 times the median flags the entry before it; with a
                        // median of 5, a jump of 8 counts and a jump of 7 does not.
                        if ((Entry.GetValue() - lastEntry.GetValue()) >=
                            median*1.5)
                        {
                            errorPackets.Add(lastEntry);
                        }

                        lastEntry = Entry;
                    }
                }

                _info[coordinate] = result;

                return true;
            }

            return false;
        }

        public bool SetSortMethod(IPair<TimeSource, TimeFormat> coordinate)
        {
            // The parameter is an interface type, so this compares references; an equal pair held
            // in another object goes through the full check below.
            if (_currentCoordinate == coordinate)
                return true;

            // The switch happens only if every entry holds values for the pair; each entry is then
            // switched as well before DoCalculate sorts and reads the values.
            if (TypedEntries.All(x => x.Contains(coordinate)))
            {
                _currentCoordinate = coordinate;
                foreach (var entry in TypedEntries)
                {
                    entry.SetSortMethod(_currentCoordinate);
                }

                return true;
            }

            // The entries fall back with the signal, so a later request for the default
            // coordinate does not read the values of the one tried before.
            DefaultSort();
            foreach (var entry in TypedEntries)
            {
                entry.DefaultSort();
            }
            return false;
        }

        public bool IsCorrectSignal()
        {
            return IsCorrectSignal(_currentCoordinate);
        }

        public bool IsCorrectSignal(IPair<TimeSource, TimeFormat> coordinate)
        {
            // False both when the pair cannot be calculated (null list) and when any entry was
            // flagged.
            var erroneousrecords = GetErrorPackets(coordinate);

            return erroneousrecords != null &&
                   erroneousrecords.Count().Equals(0);
        }

        public IEnumerable<ProtobufIndexEntry> GetErrorPackets()
        {
            return GetErrorPackets(_currentCoordinate);
        }

        /// <summary>
        /// Returns null rather than an empty list when the pair cannot be calculated.
        /// </summary>
        public IEnumerable<ProtobufIndexEntry> GetErrorPackets(
            IPair<TimeSource, TimeFormat> coordinate)
        {
            IEnumerable<ProtobufIndexEntry> erroneousrecords = null;

            if (!_info.ContainsKey(coordinate))
            {
                if (DoCalculate(coordinate))
                {
                    erroneousrecords = _info[coordinate].error;
                }
            }
            else
            {
                erroneousrecords = _info[coordinate].error;
            }

            return erroneousrecords;
        }

        public override String ToString()
        {
            String Result = "[[Count[" + TypedEntries.Count() + "]]";
            Result += "[first[" + TypedEntries.FirstOrDefault() + "]\n";
            Result += "[last[" + TypedEntries.LastOrDefault() + "]\n";

            // Only pairs that were already calculated appear here; building the string triggers no
            // calculation.
            foreach (var info in _info.Values)
            {
                Result += "[[median[" + info.median + "][variance[" +
                          info.variance + "]][framerate[" + info.Hz +
                          "fps]][error[[Count[" + info.error.Count() +
                          "]]\n";
                foreach (var Entry in info.error)
                {
                    Result += Entry.ToString() + "\n";
                }

                Result += "]";
            }


            Result += "]";
            return Result;
        }

        /// <summary>
        /// Turns a median spacing into a rate. Only UtcEpoch is converted, as 1000 / (value /
        /// 1000), so a median of 40000 gives 1000 / 40 = 25; every other format yields 0.
        /// </summary>
        private double CalculateHz(TimeFormat format, long value)
        {
            switch (format)
            {
                case TimeFormat.UtcEpoch:
                    return 1000d/(value / 1000d);
                default:
                    return 0;
            }
        }
    }
}
