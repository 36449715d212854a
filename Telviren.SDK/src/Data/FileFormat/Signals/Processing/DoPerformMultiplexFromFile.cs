/*
 * Rebuilds a raw signal's frames from a multiplex file kept in the recording directory.
 * ReadMultiplexFile fills _multiplexSignal and _basesignal, GenerateSignal creates one frame per
 * base-stream row, and MultiplexAll appends the other streams' entries to those frames, so they
 * must run in that order. The map is never cleared, so a second Process call on one instance with
 * the same file throws on the repeated stream name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Signals;
using System.IO;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class DoPerformMultiplexFromFile : IVisitorSignalProcessing
    {
        /// <summary>
        /// Maps a stream name to its target frame indices, where the position in the list is the
        /// entry index within that stream.
        /// </summary>
        private Dictionary<string, List<int>> _multiplexSignal = new Dictionary<string, List<int>>();
        private string _basesignal = "";
        private ITelvirenRawSignal _signal;
        private FileInfo _fi;

        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;

            if (signal.FrameBuilderConfiguration.MultiplexFile != null)
            {
                //Read multiplex file from the recording directory
                _fi = new FileInfo(Path.Combine(signal.RecordingInfo.Path, signal.FrameBuilderConfiguration.MultiplexFile.Name));

                // Only the file name of the configured path is used, looked up in the recording
                // folder. If the file isn't there, the frames are left as they were.
                if (_fi.Exists)
                {
                    ReadMultiplexFile();

                    GenerateSignal(_basesignal);
                    MultiplexAll();
                }
            }
        }

        private void MultiplexAll()
        {
            foreach (var stream in _multiplexSignal.Where(x => x.Key != _basesignal))
            {
                IIndexSignal sig = _signal.SignalCollection.First(x => x.Name == stream.Key);
                var entries = stream.Value;

                // Entry i of the stream goes into frame entries[i]. Each value must be an existing
                // frame index or the Frames indexer throws.
                for (int i = 0; i != entries.Count(); i++)
                {
                    int index = entries[i]; //frame index
                    int value = i; //entry index to be added
                    _signal.Frames[index].Add((sig.ElementAt(value)));
                }
            }
        }

        private void GenerateSignal(string name)
        {
            if (_multiplexSignal.ContainsKey(name))
            {
                _signal.Frames = new List<ICompareableFrame>();
                _signal.ComparableFrameProvider = new Data.FileFormat.Protobuf.FrameBuilding.ComparableProtobufFrameProvider<Data.FileFormat.Protobuf.ProtobufIndexEntry, IIndexSignal<Data.FileFormat.Protobuf.ProtobufIndexEntry>>();

                var multiplex = _multiplexSignal[name];
                var basesignal = _signal.SignalCollection.First(x => x.Name == name);

                int line = 0;
                var nmea = new List<int>();
                // A base entry counts as a row only when the identifier returns non-null for it. A
                // configured talker id narrows the match to that talker.
                IComparableFrameIdentifier identifier = new SystemNmeaView(true);
                if (_signal.FrameBuilderConfiguration.SelectedNmeaTalkerForBaseSignal != null)
                {
                    identifier = new SystemNmeaViewByTalkerId(_signal.FrameBuilderConfiguration.SelectedNmeaTalkerForBaseSignal);
                }

                foreach (var bentry in basesignal)
                {

                    if (identifier.Identifier(bentry) != null)
                    {
                        nmea.Add(line);
                    }
                    line++;
                }

                int length = basesignal.Count();
                int nmeacount = nmea.Count();

                for (int i = 0; i != multiplex.Count(); i++)
                {

                    if (multiplex[i] < 0) { continue; } //skip if the index is wrong

                    // Non-negative indices must run 0, 1, 2, ... in order, because each new frame
                    // is appended at position Frames.Count. i indexes the recognised base entries
                    // by row, negatives included: for the list 0, -1, 1, frame 0 gets nmea[0] and
                    // frame 1 gets nmea[2].
                    if (multiplex[i] != _signal.Frames.Count()) { throw new Exception("should never happen"); }

                    int index = multiplex[i];
                    int value = i;

                    _signal.Frames.Add(_signal.ComparableFrameProvider.NewComparableFrame(index));
                    _signal.Frames[index].Add(basesignal.ElementAt(nmea[value]));
                }
            }
        }

        private void ReadMultiplexFile()
        {
            if (_fi != null)
            {
                // Expected layout is a first line 'base-signal,<name>' with exactly two fields,
                // followed by one line per stream such as 'gps, 0, 1, 2'. A file with one line or
                // fewer is ignored.
                var file = File.ReadLines(_fi.FullName).ToList();

                if (file.Count() > 1)
                {
                    var baseline = file[0].Split(',');

                    if (baseline.Count() == 2)
                    {
                        if (baseline[0] == "base-signal")
                        {
                            _basesignal = baseline[1].Trim();
                        }
                    }

                    for (int i = 1; i != file.Count(); i++)
                    {
                        string[] items = file[i].Split(',');
                        List<string> stripitems = items.Select(x => x.Trim()).ToList();

                        if (stripitems.Count() >= 2)
                        {
                            var streamName = stripitems[0];

                            if (_signal.SignalProperties.ContainsKey(streamName))
                            {
                                // int.Parse throws FormatException on any non-numeric field, and
                                // Add throws if a stream name repeats. Streams missing from
                                // SignalProperties are dropped silently.
                                var opts = stripitems.Skip(1).Select(x => int.Parse(x)).ToList();
                                var sig = _signal.SignalCollection.First(x => x.Name == streamName);
                                var sigc = sig.Count();
                                var optsc = opts.Count();

                                _multiplexSignal.Add(stripitems[0], opts);
                            }
                        }
                    }
                }
            }
        }

        internal static void Parse(FrameBuilderConfiguration frameBuilderConfiguration, string[] items)
        {
            // Handles the 'multiplex-file' configuration line. The key is matched
            // case-sensitively, and Process later uses only the file name of the given path.
            if (items.Length >= 2 && items[0] == "multiplex-file")
            {
                frameBuilderConfiguration.MultiplexFile = new FileInfo(items[1]);
            }
        }
    }
}
