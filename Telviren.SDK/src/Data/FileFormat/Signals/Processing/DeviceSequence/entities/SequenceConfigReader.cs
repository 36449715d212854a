/*
 * Parses frame-builder configuration lines into per-signal sequence settings once, in the
 * constructor, and then answers lookups from the parsed maps. Each setting is recognised by its
 * keyword, either at the start of the line or anywhere in it, and for most settings the second
 * token is the signal key. Fragments, RemovedEntries and Addentries index their maps directly and
 * throw KeyNotFoundException for an unknown key, so the matching Has method must be checked first.
 * Missing configuration leaves every setting at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities
{
    public class SequenceConfigReader
    {
        /// <summary>
        /// Filled lazily by Reporting on first read.
        /// </summary>
        private bool? _reporting = null;
        private string _leading = null;
        private List<string> _contents = new List<string>();

        private readonly string REPORTING = "reporting";
        private readonly string SEQUENCE_STRUCTURE = "sequence-structure";
        private readonly string SEQUENCE_SHIFT = "sequence-shift";
        private readonly string SEQUENCE_WINDOW = "sequence-window";
        private readonly string SEQUENCE_REPAIR = "sequence-repair";
        private readonly string LEADING_SIGNAL = "sequence-leading";
        private readonly string NO_MUX_TYPE_ADJUST = "sequence-no-muxingtype-adjust";
        private readonly string REMOVE_ENTRIES = "sequence-remove-entry";
        private readonly string ADD_ENTRIES = "sequence-add-entry";
        private readonly string TRIM_SPARSE_SEQUENCE = "sequence-trim-sparse";
        private readonly string SEQUENCE_FRAGMENTED = "sequence-fragmented";
   
        /// <summary>
        /// Used when no usable sequence-window line exists.
        /// </summary>
        private int _sequenceWindow = 10;
        private HashSet<string> _noMuxingAdjust = new HashSet<string>();
        private HashSet<string> _trimSparseSequence = new HashSet<string>();
        private Dictionary<string, int> _shifts = new Dictionary<string, int>();
        private Dictionary<string, SequenceRepair> _repairs = new Dictionary<string, SequenceRepair>();
        private Dictionary<string, HashSet<int>> _removeEntry = new Dictionary<string, HashSet<int>>();
        private Dictionary<string, HashSet<int>> _addEntry = new Dictionary<string, HashSet<int>>();
        private Dictionary<string, string> _fragments = new Dictionary<string, string>();

        public SequenceConfigReader(SDK.Interfaces.Signals.ITelvirenRawSignal signal)
        {
            // Any null along the chain leaves _contents empty, and every later search then finds
            // nothing.
            if (signal != null && signal.FrameBuilderConfiguration != null && signal.FrameBuilderConfiguration.ConfigurationContents != null)
            {
                _contents.AddRange(signal.FrameBuilderConfiguration.ConfigurationContents);
            }

            // Only the first line containing the keyword counts, and it must split into exactly
            // two tokens, otherwise no leading signal is set.
            var leading = _contents.Where(x => x.Contains(LEADING_SIGNAL)).FirstOrDefault();
            if (!string.IsNullOrEmpty(leading))
            {
                var leadingSplit = (from x in Regex.Split(leading, @"\s+") where (!string.IsNullOrEmpty(x)) select x).ToArray();

                if (leadingSplit.Count() == 2)
                {
                    _leading = leadingSplit[1];
                }
            }

            var window = _contents.Where(x => x.Contains(SEQUENCE_WINDOW)).FirstOrDefault();
            if (!string.IsNullOrEmpty(window))
            {
                var windows = (from x in Regex.Split(window, @"\s+") where !string.IsNullOrEmpty(x) select x).ToArray();
                if (windows.Count() == 2)
                {
                    // int.Parse throws FormatException for a non-integer value, so a bad window
                    // aborts the constructor.
                    _sequenceWindow = int.Parse(windows[1]);
                }
            }       

            // Tokens are split on the space character only; every token after the first, from all
            // matching lines, is a signal excluded from muxing-type adjustment.
            foreach (var line in _contents.Where(x => x.Contains(NO_MUX_TYPE_ADJUST)))
            {
                var split_line = line.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (var skip in split_line.Skip(1))
                {
                    _noMuxingAdjust.Add(skip);
                }
            }

            // Same parsing as above, collecting the signals for HasTrimSparseSequence.
            foreach(var line in _contents.Where(x => x.Contains(TRIM_SPARSE_SEQUENCE)))
            {
                var split_line = line.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach(var skip in split_line.Skip(1))
                {
                    _trimSparseSequence.Add(skip);
                }
            }

            foreach (var line in _contents.Where(x => x.StartsWith(SEQUENCE_SHIFT)))
            {
                var split = (from x in Regex.Split(line, @"\s+") where (!string.IsNullOrEmpty(x)) select x).ToArray();

                int shift;
                // A line needs exactly the keyword, a key and an integer, for example
                // "sequence-shift gps -3" stores -3 for gps; other lines are ignored. Add throws
                // ArgumentException if a second valid line repeats a key.
                if (split.Count() == 3 && int.TryParse(split[2], out shift))
                {
                    _shifts.Add(split[1], shift);
                }
            }

            foreach (var line in _contents.Where(x => x.StartsWith(SEQUENCE_REPAIR)))
            {
                var split = (from x in Regex.Split(line, @"\s+") where (!string.IsNullOrEmpty(x)) select x).ToArray();
 
                // The first valid line for a signal wins and later ones are skipped. The type is
                // matched case-insensitively, so "missing_frames" gives MISSING_FRAMES, and an
                // unknown name is dropped.
                if (split.Count() == 3 && !_repairs.ContainsKey(split[1]))
                {
                    var repair_type = SequenceRepair.NO_REPAIR;

                    if (Enum.TryParse<SequenceRepair>(split[2], true, out repair_type))
                    {
                        _repairs.Add(split[1], repair_type);
                    }
                }
            }

            // hash_int_sequence_from_config_line returns null for a line without usable entries,
            // and such lines are skipped.
            foreach (var tuple in _contents.Where(x => x.StartsWith(REMOVE_ENTRIES)).Select(x => this.hash_int_sequence_from_config_line(x)).Where(t => t != null))
            {
                if (!_removeEntry.ContainsKey(tuple.Item1))
                {
                    _removeEntry.Add(tuple.Item1, tuple.Item2);
                }
                else
                {
                    // A repeated key shifts the new indexes up by the set's current size. After
                    // "sequence-remove-entry a 5 6" the set is {5,6}, and a later
                    // "sequence-remove-entry a 10" adds 12.
                    var entryCount = _removeEntry[tuple.Item1].Count();

                    var task = (from x in tuple.Item2 select x + entryCount).ToList();
                    var hash = _removeEntry[tuple.Item1];
                    foreach(var t in task)
                    {
                        hash.Add(t);
                    }
                }
            }

            foreach (var tuple in _contents.Where(x => x.StartsWith(ADD_ENTRIES)).Select(x => this.hash_int_sequence_from_config_line(x)).Where(t => t != null))
            {
                if (!_addEntry.ContainsKey(tuple.Item1))
                {
                    _addEntry.Add(tuple.Item1, tuple.Item2);
                }
                else
                {
                    // Here the shift goes the other way: with {5,6} already stored, a later index
                    // 10 is added as 8.
                    var entryCount = _addEntry[tuple.Item1].Count();

                    var task = (from x in tuple.Item2 select x - entryCount).ToList();
                    var hash = _addEntry[tuple.Item1];
                    foreach (var t in task)
                    {
                        hash.Add(t);
                    }
                }
            }

            foreach (var line in _contents.Where(x => x.Contains(SEQUENCE_FRAGMENTED)).ToList())
            {
                // Empty tokens are not filtered here, so leading whitespace changes the token
                // count and the line may match neither case. Two tokens store an empty fragment
                // string and three store the third token; a later line for the same key overwrites
                // the earlier one.
                var split = Regex.Split(line, @"\s+");
                if (split.Count() == 2)
                {
                    _fragments[split[1]] = string.Empty;
                }
                if (split.Count() == 3)
                {
                    _fragments[split[1]] = split[2];
                }
            }
        }

        /// <summary>
        /// Turns "keyword key i j ..." into the key and a set of indexes, where each item is an
        /// integer or an inclusive range such as 3-5 (giving 3, 4, 5). Items that parse as neither
        /// are dropped, and null is returned when there are fewer than three tokens or no index
        /// survives.
        /// </summary>
        private Tuple<string, HashSet<int>> hash_int_sequence_from_config_line(string line)
        {
            var tokens = (from x in Regex.Split(line, @"\s+") where (!string.IsNullOrEmpty(x)) select x).ToArray();

            if (tokens.Count() > 2)
            {
                var entries = new HashSet<int>();
                for (int i = 2; i != tokens.Count(); i++)
                {
                    int val;

                    if (int.TryParse(tokens[i], out val))
                    {
                        entries.Add(val);
                    }
                    else
                    {
                        var range = this.range_from_config_entry(tokens[i]);
                        if (range != null)
                        {
                            for (int r = range.Item1; r <= range.Item2; r++)
                            {
                                entries.Add(r);
                            }
                        }
                    }
                }

                if (entries.Any())
                {
                    return new Tuple<string, HashSet<int>>(tokens[1], entries);
                }
            }

            return null;
        }

        /// <summary>
        /// Parses "f-l" into (f,l) only when f &lt; l, so "5-5" and "7-3" give null. Any parse or
        /// index failure, such as a missing second part, also yields null.
        /// </summary>
        private Tuple<int, int> range_from_config_entry(string entry)
        {
            Tuple<int,int> ret = null;

            try
            {
                var line = entry.Split(new Char[] { '-' });
                var f = int.Parse(line[0]);
                var l = int.Parse(line[1]);
                if (f < l)
                {
                    ret = new Tuple<int, int>(f, l);
                }
            }
            catch (Exception)
            {
                return null;
            }

            return ret;
        }

        public SequenceRepair RepairType(String signal)
        {
            SequenceRepair ret;
            if (_repairs.TryGetValue(signal, out ret))
            {
                return ret;
            }

            return SequenceRepair.NO_REPAIR;
        }

        public Boolean HasLeadingSignal { get { return _leading != null; } }

        public String LeadingSignalName { get { return _leading; } }

        /// <summary>
        /// The value is computed once, from a line exactly equal to "reporting"; List.Contains
        /// compares whole lines, so any text around the keyword prevents a match.
        /// </summary>
        public Boolean Reporting
        {
            get
            {
                if (_reporting == null)
                {
                    _reporting = _contents.Contains(REPORTING);
                }

                return _reporting.Value;
            }
        }

        /// <summary>
        /// Returns the raw lines for SequenceStructure to parse; the query is lazy and reruns over
        /// _contents on each enumeration.
        /// </summary>
        public IEnumerable<String> SequenceStructures
        {
            get { return _contents.Where(x => x.StartsWith(SEQUENCE_STRUCTURE)); }
        }

        public IEnumerable<string> NoMuxingTypeAdjustment
        {
            get
            {
                return _noMuxingAdjust.Select(x => x);
            }
        }

        /// <summary>
        /// True unless the key was listed on a muxing-type adjustment exclusion line.
        /// </summary>
        public bool AdjustMuxingType(string key)
        {
            return !_noMuxingAdjust.Contains(key);
        }

        /// <summary>
        /// Null means no shift was configured for the key.
        /// </summary>
        public int? FetchShift(string key)
        {
            int? ret = null;

            int shift;
            if (_shifts.TryGetValue(key, out shift))
            {
                ret = shift;
            }

            return ret;
        }

        public int Window()
        {
            return _sequenceWindow;
        }

        /// <summary>
        /// Throws KeyNotFoundException when HasFragments(key) is false; an empty string means the
        /// key came from the two-token form.
        /// </summary>
        public string Fragments(string key)
        {
            return _fragments[key];
        }

        public bool HasRemoveEntries(string key)
        {
            return _removeEntry.ContainsKey(key);
        }

        public HashSet<int> RemovedEntries(string key)
        {
            return _removeEntry[key];
        }

        public bool HasAddentries(string key)
        {
            return _addEntry.ContainsKey(key);
        }

        public HashSet<int> Addentries(string key)
        {
            return _addEntry[key];
        }

        public bool HasTrimSparseSequence(string key)
        {
            return _trimSparseSequence.Contains(key);
        }

        public bool HasFragments(string key)
        {
            return _fragments.Keys.Contains(key);
        }

        public enum SequenceRepair
        {
            NO_REPAIR,
            MISSING_FRAMES
        }
    }
}
