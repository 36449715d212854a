/*
 * Turns the per-stream index signals of a raw recording into timing sequences, aligns each one to
 * a configured leading stream, and fills frames keyed by leading-stream index with the matching
 * entries. Process runs a fixed chain: read the config and sequence structures, check the leading
 * stream, find fragment boundaries, build a sequence per stream or per fragment, repair them,
 * create one frame per unmasked leading entry, shift the other sequences by cross-correlating
 * derivatives, then add each unmasked entry to the frame at its index. The dictionaries
 * _sequenceSignals, _fragments and _fragmentStart carry results from one step to the next, so the
 * steps only work in this order. Verbose CSV and Matlab output and the JSON reports come last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.SequenceBuilders;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.SequenceRepairs;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Sensors;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence
{
    /// <summary>
    /// All work starts in Process. _sequenceStructure, _fragments, _fragmentStart and
    /// _sequenceBuilders are created once per instance and are not cleared there; only
    /// _sequenceSignals is replaced on each call.
    /// </summary>
    public class CreateSequences : IVisitorSignalProcessing
    {
        private DirectoryInfo _outdir;
        private ITelvirenRawSignal _signal;
        private string _leadingSignal;

        /// <summary>
        /// Loaded sequence structures by their Name. For a GPS stream, a matching entry is read
        /// instead of parsing its NMEA sentences directly.
        /// </summary>
        private Dictionary<string, SequenceStructure> _sequenceStructure = new Dictionary<string, SequenceStructure>();
        /// <summary>
        /// For each fragmented stream, the boundary stamps: the first grabber stamp, each detected
        /// break, then the last stamp plus one second.
        /// </summary>
        private Dictionary<string, List<DateTime>> _fragments = new Dictionary<string, List<DateTime>>();
        /// <summary>
        /// Start of each fragment sequence (named key_i), in milliseconds after the stream's first
        /// boundary. It sets the centre of the shift search and marks fragments when muxing types
        /// are set.
        /// </summary>
        private Dictionary<string, double> _fragmentStart = new Dictionary<string, double>();
        /// <summary>
        /// Built sequences keyed by stream name, or by key_i for fragments. The entry under
        /// _leadingSignal is the alignment reference.
        /// </summary>
        private Dictionary<string, Signal> _sequenceSignals;
        /// <summary>
        /// Builders are tried in list order, and the first whose Supports accepts a stream builds
        /// it.
        /// </summary>
        private List<ISequenceBuilder> _sequenceBuilders = new List<ISequenceBuilder>();
        /// <summary>
        /// Only created when reporting is configured; otherwise both reports stay null and are
        /// never touched.
        /// </summary>
        private CrossCorrelationReport _crossCorrReport;
        private RelativeTimeReport _relativeTimeReport;
        private bool _verbose;
        private SequenceConfigReader _sequenceConfig;

        public void Process(ITelvirenRawSignal signal)
        {
            // Builders are appended here, so the points-count builder is always tried before the
            // cycle-count builder.
            _sequenceConfig = new SequenceConfigReader(signal);
            _sequenceBuilders.Add(new DevicePtsCountBuilder());
            _sequenceBuilders.Add(new DeviceCycleCountBuilder());
      
            _sequenceSignals = new Dictionary<string, Signal>(); // construct a new sequence signal for each stream. E.g jpg_image

            _signal = signal;
            // Folder checked for stored .seq files and used for CSV and Matlab output.
            _outdir = new DirectoryInfo(signal.RecordingInfo.Path + "\\sequence");
            _verbose = _signal.FrameBuilderConfiguration.Verbose;

            if (_verbose)
            {
                _signal.LogWriter.WriteLine("Running: CreateSequences");
            }

            if (_sequenceConfig.Reporting)
            {
                _crossCorrReport = new CrossCorrelationReport();
                _relativeTimeReport = new RelativeTimeReport();
            }

            // Structures must be loaded before BuildSequence, which looks them up for GPS streams.
            ReadSequenceStructures();

            if (!findLeadingSignal())
            {
                if (_verbose)
                {
                    _signal.LogWriter.WriteLine("[ERROR] No leading signal found aborting.");
                }

                // Both abort paths leave an empty frame list, so later stages see no frames rather
                // than stale ones.
                _signal.Frames = new List<ICompareableFrame>();
                return;
            }

            // Boundaries must exist before BuildSequence, which splits any stream listed in
            // _fragments.
            GetFragments(signal);

            foreach (string key in signal.SignalProperties.Keys)
            {
                BuildSequence(key);
            }

            // A fragmented leading stream is stored only under its key_i names, so this check also
            // fails in that case.
            if (!_sequenceSignals.ContainsKey(_leadingSignal))
            {
                if (_verbose)
                {
                    _signal.LogWriter.WriteLine("[ERROR] No sequence built for leading signal " + _leadingSignal + " aborting.");
                }

                _signal.Frames = new List<ICompareableFrame>();
                return;
            }

            // Repairs change sequence entries before they are counted, correlated and multiplexed.
            // GenerateBaseSignal must run before MultiplexSignals because the lookup is built from
            // the frames it creates.
            RepairSignals();
            GenerateBaseSignal();
            CrossCorrelateSignals();
            MultiplexSignals();
            SetSequenceMuxingType(signal);

            if (_signal.FrameBuilderConfiguration.Verbose)
            {
                WriteSignalResult();
            }
            if (_sequenceConfig.Reporting)
            {
                WriteReport();
            }
        }

        /// <summary>
        /// Files whose structure reports Error are skipped. A second structure with the same Name
        /// makes Dictionary.Add throw.
        /// </summary>
        private void ReadSequenceStructures()
        {

            foreach(string file in _sequenceConfig.SequenceStructures)
            {

                SequenceStructure s = new SequenceStructure(file);
                if (!s.Error)
                {
                    _sequenceStructure.Add(s.Name,s);
                    if (_verbose)
                    {
                        _signal.LogWriter.WriteLine("Created a Sequence-Structure  for " + s.Name);
                    }
                }
            }
        
        }

        /// <summary>
        /// Returns true only when a leading name is configured and a stream of exactly that name
        /// exists in SignalCollection. _leadingSignal is left unset when nothing is configured.
        /// </summary>
        private bool findLeadingSignal()
        {
            bool found = false;
            if (_sequenceConfig.HasLeadingSignal)
            {
                _leadingSignal = _sequenceConfig.LeadingSignalName;
                found = _signal.SignalCollection.Any(x => x.Name.Equals(_leadingSignal));
                if (_verbose)
                {
                    _signal.LogWriter.WriteLine("Found leading sequence-signal  " + _leadingSignal);
                    if (!found)
                    {
                        _signal.LogWriter.WriteLine("The leading sequence-signal  " + _leadingSignal + " is not a valid stream name");
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Sources in order of precedence: a stored key.seq file, then for GPS streams the NMEA
        /// data, then the first supporting builder. When none applies, no sequence is added for the
        /// stream.
        /// </summary>
        private void BuildSequence(string key)
        {
            // Null when no stream has this name. The .seq and builder paths pass it on as is.
            IIndexSignal signal = _signal.SignalCollection.Where(x => x.Name.Equals(key)).FirstOrDefault();

            var file = new FileInfo(Path.Combine(_outdir.FullName, key + ".seq"));
            if (file.Exists)
            {
                if (_verbose)
                {
                    _signal.LogWriter.WriteLine("Found sequence file for " + key);
                }
                // A stored sequence file is reused unchanged, and index entries are attached to it
                // from the stream.
                _sequenceSignals.Add(key, SignalFromSequenceFile.Read(file));
                AssignIndexEntryToSignal.assign(signal, _sequenceSignals[key]);
                return;
            }

            if (_signal.SignalProperties[key].Type.Contains(SignalType.GPS))
            {
                // if a seuqnce structure exists use that.      
                IIndexSignal nmea_signal = _signal.NMEA.Where(x => x.Name.Equals(key)).First();
                // Read fills this list with the index entries it used. An empty list means nothing
                // was usable, and the stream gets no sequence.
                List<IIndexFileEntry> entries = new List<IIndexFileEntry>();
                Signal sig = null;
                if (_sequenceStructure.ContainsKey(key))
                {
                    sig = _sequenceStructure[key].Read(nmea_signal, entries);
                }
                else
                {
                    sig = SignalFromNmeaSentence.Read(nmea_signal, entries);
                }
                if (entries.Any())
                {
                    _sequenceSignals.Add(key, sig);
                     AssignIndexEntryToSignal.assign(entries, _sequenceSignals[key]);

                }
                else
                {
                    if (_verbose)
                    {
                        _signal.LogWriter.WriteLine("Can not yet fix" + key);

                    }
                }
                return;
            }

            foreach (ISequenceBuilder builder in _sequenceBuilders)
            {
                // Streams listed in ManualBuildingTypes are never built here, whatever the
                // builders support.
                if ((!_signal.FrameBuilderConfiguration.ManualBuildingTypes.ContainsKey(key)) && builder.Supports(signal))
                {
                    if (_fragments.ContainsKey(key))
                    {
                        // One sequence per fragment is added under key_1, key_2 and so on, instead
                        // of one under key. Dictionary.Add throws if a name is already present.
                        Dictionary<string, IndexSignal<ProtobufIndexEntry>> fragments = GetFragmentEntries(key, signal);
                        foreach (KeyValuePair<string, IndexSignal<ProtobufIndexEntry>> f in fragments)
                        {
                            _sequenceSignals.Add(f.Key, builder.Create(f.Value));
                        }
                    }
                    else
                    {
                        _sequenceSignals.Add(key, builder.Create(signal));
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Collects boundary stamps for every stream the config marks as fragmented, in one of two
        /// ways. Without a named companion stream, breaks are found by comparing NMEA field values
        /// with device trigger stamps. With one, breaks are found from disconnect/state sensor
        /// messages read through the recording reader.
        /// </summary>
        private void GetFragments(ITelvirenRawSignal signal)
        {
            ProtobufRecordingObjectReader reader = new ProtobufRecordingObjectReader(signal.RecordingInfo);

            foreach (String key in signal.SignalProperties.Keys)
            {
                if (_sequenceConfig.HasFragments(key))
                {
                    IIndexSignal isig = _signal.SignalCollection.Where(x => x.Name.Equals(key)).FirstOrDefault();
                    // The stream's first grabber stamp is always the opening boundary.
                    _fragments.Add(key, new List<DateTime> { isig.First().GrabberStamp });
                    if (String.IsNullOrEmpty(_sequenceConfig.Fragments(key)))
                    {
                        KeyValuePair<Telviren.SDK.ProtocolBuffers.Coordinates.Coordinate, Telviren.SDK.ProtocolBuffers.Coordinates.Geographic> firstGeographic = ((ProtobufIndexEntry)isig.First()).Geographic.First();
                        // Field 3 of the first entry's NMEA text, split on ',' and '*', is parsed
                        // as an integer. int.Parse throws when that field is not an integer.
                        int start = int.Parse(firstGeographic.Value.NMEA.Split(new Char[] { ',', '*' })[3]);
                        int time = (int)((ProtobufIndexEntry)isig.First()).Message.Data[0].Coordinates.OfType<ITriggerTimeCoordinate>().Where(x => x.Source == TimeSource.Device).First().Stamp;

                        foreach (IIndexFileEntry e in isig)
                        {
                            KeyValuePair<Telviren.SDK.ProtocolBuffers.Coordinates.Coordinate, Telviren.SDK.ProtocolBuffers.Coordinates.Geographic> g = ((ProtobufIndexEntry)e).Geographic.First();
                            int end = int.Parse(g.Value.NMEA.Split(new Char[] { ',', '*' })[3]);
                            int time2 = (int)((ProtobufIndexEntry)e).Message.Data[0].Coordinates.OfType<ITriggerTimeCoordinate>().Where(x => x.Source == TimeSource.Device).First().Stamp;

                            // A break is recorded when the NMEA field grows more than the device
                            // stamp does, plus one. For example, start 100 to end 105 against time
                            // 10 to time2 12 gives 5 > 3, so this entry's grabber stamp becomes a
                            // boundary.
                            if ((end - start) > (time2 - time + 1))
                            {
                                _fragments[key].Add(e.GrabberStamp);
                            }

                            // The next comparison is between this entry and the following one, not
                            // against the first entry.
                            start = end;
                            time = time2;
                        }
                    }
                    else // use the first appearance of a disconnected and afterwards the connected
                    {
                        // The companion stream named in the config is scanned message by message.
                        // If no stream has that name, only the opening and closing boundaries
                        // remain.
                        IIndexSignal sig = _signal.SignalCollection.Where(x => x.Name.Equals(_sequenceConfig.Fragments(key))).FirstOrDefault();
                        bool disconnected = false;
                        if (sig != null)
                        {
                            foreach (IIndexFileEntry e in sig)
                            {
                                IMessage msg = reader.FetchMessage(e.Device, e.Offset);
                                foreach (ISensor s in msg.Sensors)
                                {
                                    // A "state" sensor counts only after a "disconnected" one has
                                    // been seen. For example, disconnected then state adds that
                                    // entry's stamp once, and a later state without a new
                                    // disconnected adds nothing.
                                    if (s.Name == "disconnected")
                                    {
                                        disconnected = true;
                                    }
                                    if (disconnected && s.Name == "state")
                                    {
                                        _fragments[key].Add(e.GrabberStamp);
                                        disconnected = false;
                                    }
                                }
                            }
                        }
                    }
                    // Closing boundary one second past the last entry, so the last entry falls
                    // inside the final half-open interval.
                    _fragments[key].Add(isig.Last().GrabberStamp.AddSeconds(1.0));
                }
            }
            reader.Dispose();
        }

        /// <summary>
        /// Splits the stream into half-open intervals [boundary i-1, boundary i) named key_i. For
        /// example, boundaries t0, t0+5 s and tEnd+1 s give key_1 with _fragmentStart 0 and key_2
        /// with _fragmentStart 5000.
        /// </summary>
        private Dictionary<string, IndexSignal<ProtobufIndexEntry>> GetFragmentEntries(string key, IIndexSignal indexsignal)
        {
            Dictionary<string, IndexSignal<ProtobufIndexEntry>> fragments = new Dictionary<string, IndexSignal<ProtobufIndexEntry>>();
            DateTime watermark = _fragments[key].First();
            for (int i = 1; i < _fragments[key].Count(); i++)
            {
                List<ProtobufIndexEntry> pents = new List<ProtobufIndexEntry>();
                // The whole stream is scanned once per interval. Entries outside every interval,
                // such as ones before the first boundary, end up in no fragment.
                foreach (ProtobufIndexEntry p in indexsignal)
                {
                    if (p.GrabberStamp >= watermark && p.GrabberStamp < _fragments[key][i])
                    {
                        pents.Add(p);
                    }
                }
                string name = key + "_" + i;
                // Each fragment keeps the original stream name; only the dictionary key carries
                // the _i suffix.
                fragments.Add(name, new IndexSignal<ProtobufIndexEntry>(key, pents));
                _fragmentStart.Add(name, (watermark - _fragments[key].First()).TotalMilliseconds);
                watermark = _fragments[key][i];
            }
            return fragments;
        }

        /// <summary>
        /// Creates one frame per unmasked leading entry and passes it the entry's index i. Masked
        /// indices get no frame, so entries of other sequences at those indices are dropped when
        /// multiplexing.
        /// </summary>
        private void GenerateBaseSignal()
        {
            _signal.Frames = new List<ICompareableFrame>();
            Signal leadingSignal = _sequenceSignals[_leadingSignal];
            for (int i = 0; i != leadingSignal._entries.Count; i++)
            {
                if (!leadingSignal._entries[i].masked)
                {
                    _signal.Frames.Add(_signal.ComparableFrameProvider.NewComparableFrame(i));
                }
            }
        }

        /// <summary>
        /// Applies configured repairs to each sequence in turn: fill missing frames against the
        /// leading sequence, remove entries, add entries, then trim sparse parts. Each later step
        /// works on the result of the earlier ones.
        /// </summary>
        private void RepairSignals()
        {
            foreach (KeyValuePair<string, Signal> sig in _sequenceSignals)
            {
                SequenceConfigReader.SequenceRepair repair = _sequenceConfig.RepairType(sig.Key);
                // The missing-frames repair needs the leading sequence to have been built, so it
                // is skipped when the leading name is absent from _sequenceSignals.
                if (repair == SequenceConfigReader.SequenceRepair.MISSING_FRAMES && _sequenceConfig.HasLeadingSignal && _sequenceSignals.ContainsKey(_sequenceConfig.LeadingSignalName) && _sequenceSignals.ContainsKey(sig.Key))
                {
                    MissingTriggers.Repair(_sequenceSignals[_sequenceConfig.LeadingSignalName], _sequenceSignals[sig.Key]);
                }
                if (_sequenceConfig.HasRemoveEntries(sig.Key))
                {
                    RemoveEntries.Remove(sig.Key, sig.Value, _sequenceConfig.RemovedEntries(sig.Key));
                }

                if (_sequenceConfig.HasAddentries(sig.Key))
                {
                    AddEntries.Add(sig.Key, sig.Value, _sequenceConfig.Addentries(sig.Key));
                }

                if (_sequenceConfig.HasTrimSparseSequence(sig.Key))
                {
                    TrimSparseSequence.trim(sig.Key, _sequenceSignals[sig.Key], 20);
                }
            }
        }

        /// <summary>
        /// Aligns every non-leading sequence to the leading one. The derivative of each is compared
        /// with the leading derivative over a range of index shifts, and the shift with the
        /// smallest cross_correlation value is kept. Each sequence is then shifted and
        /// zero-referenced.
        /// </summary>
        private void CrossCorrelateSignals()
        {
            MatlabWriter mw = new MatlabWriter(_outdir);
            Signal basesig = _sequenceSignals[_leadingSignal].derivative();
            // The leading derivative against itself at shift 0 must give NaN when empty and 0
            // otherwise, or the exception stops processing.
            double self = basesig.cross_correlation(basesig, 0);
            if (basesig._entries.Count == 0)
            {
                if (!Double.IsNaN(self)) throw new Exception("impossible");
            }
            else
            {
                if (self != 0) throw new Exception("impossible");
            }
            // The search reaches at most the configured window and never past the sequence length.
            // For example, 5 entries with window 10 give maxShift 4, so shifts run from -4 to 4 (9
            // values). With 1 entry only shift 0 is tried.
            int maxShift = basesig._entries.Count() <= _sequenceConfig.Window() ? basesig._entries.Count() - 1 : _sequenceConfig.Window();
            List<int> shifts = new List<int>() { 0 };
            if (maxShift > 0)
            {
                shifts = Enumerable.Range(-maxShift, maxShift * 2 + 1).ToList();
            }
            if (_sequenceConfig.Reporting)
            {
                _crossCorrReport.ShiftSeries = shifts.ToList();
                List<Tuple<int, double>> timeSeries = new List<Tuple<int, double>>();
                Signal leadingSignal = _sequenceSignals[_leadingSignal];
                // For the report the leading sequence is zero-referenced first, and its ME value
                // and unmasked index/value pairs are recorded.
                leadingSignal.ZeroReference();
                double mse = leadingSignal.ME();                
                _crossCorrReport.MeanSquaredError_LinBeginEnd = mse;
                for (int i = 0; i != leadingSignal._entries.Count; i++)
                {
                    if (!leadingSignal._entries[i].masked)
                    {
                        timeSeries.Add(new Tuple<int, double>(i, leadingSignal._entries[i].value));
                    }
                }
                _relativeTimeReport.Time[_leadingSignal] = timeSeries;
            }

            foreach (string key in _sequenceSignals.Keys.Where(x => x != _leadingSignal))
            {
                Signal sig = _sequenceSignals[key];
                Signal prime = sig.derivative();
                List<double> result = new List<double>();
                int offset = 0;
                // A fragment is searched around its start time instead of index 0. For example,
                // leading values 0, 40, 80, 120 at keys 0 to 3 and a fragment start of 100 ms: the
                // last value at or below 100 is key 2, so offset is 2 and shifts are centred on 2.
                if (_fragmentStart.ContainsKey(key))
                {
                    double offsetMsec = _fragmentStart[key];
                    Signal leadingSignal = _sequenceSignals[_leadingSignal];
                    double time0 = leadingSignal._entries.First().value;
                    offset = leadingSignal._entries.Where(x => (x.value - leadingSignal._entries.First().value) <= offsetMsec).Last().key - leadingSignal._entries.First().key;
                }
                List<int> inputshifts = new List<int>();
                foreach (int shiftValue in shifts)
                {
                    int index = shiftValue + offset;
                    inputshifts.Add(index);
                    result.Add(basesig.cross_correlation(prime, index));
                }

                // NaN results are replaced by the largest value, or by 0 when that is NaN too, so
                // Min and IndexOf work on real numbers.
                double nanreplace = result.Max();
                nanreplace = Double.IsNaN(nanreplace) ? 0 : nanreplace;
                result = result.Select(x => Double.IsNaN(x) ? nanreplace : x).ToList();
                double min = result.Min();
                int? shift = _sequenceConfig.FetchShift(key);
                int index_min = result.IndexOf(min);
                // A shift set in the config wins over the computed one. index_min is the position
                // in the result list, while offset_min is the actual shift applied.
                int offset_min = shift.HasValue ? shift.Value : inputshifts[result.IndexOf(min)];
                if (_verbose)
                {
                    _signal.LogWriter.WriteLine(key + " Error:" + min + " Sync-Index: " + index_min + "  Sync-Offset: " + offset_min);
                }
                if (_signal.FrameBuilderConfiguration.Verbose)
                {
                    mw.CrossCorrelation(_leadingSignal + "_" + key, result, inputshifts);
                }
                // Shifting moves the entries against the leading indices, so after this step index
                // y in every sequence lines up with frame y.
                sig.Shift(offset_min);
                sig.ZeroReference();
                if (_sequenceConfig.Reporting)
                {
                    _crossCorrReport.Error[key] = result;
                    _crossCorrReport.Shift[key] = offset_min;
                    List<Tuple<int, double>> timeSeries = new List<Tuple<int, double>>();
                    for (int i = 0; i != sig._entries.Count; i++)
                    {
                        if (!sig._entries[i].masked)
                        {
                            timeSeries.Add(new Tuple<int, double>(i, sig._entries[i].value));
                        }
                    }
                    _relativeTimeReport.Time[key] = timeSeries;
                }

                if (_signal.FrameBuilderConfiguration.Verbose)
                {
                    mw.RelativeTime(key, _leadingSignal);
                }
            }
            // The leading sequence is zero-referenced last; basesig was already derived from it at
            // the start.
            _sequenceSignals[_leadingSignal].ZeroReference();
        }

        /// <summary>
        /// Adds each unmasked entry of every sequence, including the leading one, to the frame
        /// whose Comparer equals the entry's index. Entries at indices without a frame are dropped.
        /// </summary>
        private void MultiplexSignals()
        {
            Dictionary<int, ICompareableFrame> lookup = new Dictionary<int, ICompareableFrame>();
            foreach (var x in _signal.Frames)
            {
                // Dictionary.Add throws if two frames share a Comparer value.
                lookup.Add((int)x.Comparer, x);
            }
            foreach (var sig in _sequenceSignals)
            {
                var entries = sig.Value._entries;
                for (int y = 0; y != entries.Count; y++)
                {
                    var signalpoint = entries[y];
                    if (!signalpoint.masked)
                    {
                        ICompareableFrame refframe = null;
                        if (lookup.TryGetValue(y, out refframe))
                        {
                            // Each entry's Tag must hold an IIndexFileEntry, or the cast throws.
                            refframe.Add((IIndexFileEntry)signalpoint.Tag);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks streams whose sequences are fragments, or that the config asks for, with the
        /// SEQUENCE muxing type.
        /// </summary>
        private void SetSequenceMuxingType(ITelvirenRawSignal signal)
        {
            // Any exception ends the loop and is discarded, so signals not yet visited keep their
            // muxing type.
            try
            {
                foreach (var sig in _sequenceSignals)
                {

                    if (_fragmentStart.ContainsKey(sig.Key))
                    {
                        // A fragment maps back to the first fragmented stream whose name is
                        // contained in its key_i name.
                        signal.SignalProperties[_fragments.Where(x => sig.Key.Contains(x.Key)).First().Key].MuxingType = FrameType.SEQUENCE;
                    }
                    else if (_sequenceConfig.AdjustMuxingType(sig.Key))
                    {
                        signal.SignalProperties[sig.Key].MuxingType = FrameType.SEQUENCE;
                    }

                }
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// One CSV per sequence, named by its key, including each fragment key.
        /// </summary>
        private void WriteSignalResult()
        {
            foreach (KeyValuePair<string, Signal> sig in _sequenceSignals)
            {
                sig.Value.writeCSV(_outdir, sig.Key);
            }
        }

        /// <summary>
        /// Writes both reports into a reports folder under the recording path, creating the folder
        /// if needed. Existing files are overwritten because the writers open with append set to
        /// false.
        /// </summary>
        private void WriteReport()
        {
            DirectoryInfo repdir = new DirectoryInfo(Path.Combine(_signal.RecordingInfo.Path, "reports"));
            if (!repdir.Exists)
            {
                repdir.Create();
            }
            _crossCorrReport.Base = _leadingSignal;
            using (var sw = new StreamWriter(Path.Combine(repdir.FullName, "crosscorrelation.json"), false))
            {
                sw.Write(_crossCorrReport.Serialize());
            }

            _relativeTimeReport.Base = _leadingSignal;
            using (var sw = new StreamWriter(Path.Combine(repdir.FullName, "relativetimeseries.json"), false))
            {
                sw.Write(_relativeTimeReport.Serialize());
            }
        }
    }
}
