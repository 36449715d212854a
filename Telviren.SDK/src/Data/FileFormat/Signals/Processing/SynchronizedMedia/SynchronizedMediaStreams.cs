using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.SynchronizedMedia
{
    internal class SynchronizedMediaStreams : IVisitorSignalProcessing
    {
        private bool _verbose;
        private ITelvirenRawSignal _signal;
        private bool _reporting;
        private bool _hasConfig;
        private SynchronizedMediaReport _report;

        /// <summary>
        ///  Method <c>Process</c> Creates frames depending on whether media is synchronized or
        ///  not, and adds media to created frames. If required, the method writes a JSON file 
        ///  to record synchronization. 
        /// </summary>
        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;
            // Reporting needs configuration contents; without them it stays off even if other
            // settings are present.
            _hasConfig = !(_signal.FrameBuilderConfiguration.ConfigurationContents == null);
            _verbose = _signal.FrameBuilderConfiguration.Verbose;
            // Any configuration line that contains the text "reporting" turns the JSON report on.
            _reporting = _hasConfig && _signal.FrameBuilderConfiguration.ConfigurationContents.Any(x => x.Contains("reporting"));

            if (_reporting)
            {
                // The report lists every time format and source name so readers can interpret the
                // combination keys.
                _report = new SynchronizedMediaReport
                {
                    TimeFormat = Enum.GetNames(typeof(Time.TimeFormat)).ToList(),
                    TimeSource = Enum.GetNames(typeof(Time.TimeSource)).ToList()
                };
            }

            if (_verbose)
            {
                _signal.LogWriter.WriteLine("Running: SynchronizedMediaStreams");
            }
            // Frames must exist before AddMedia indexes into them by position.
            GenerateSignal();
            AddMedia();
            if (_reporting) WriteReport();
        }

        /// <summary>
        ///  Method <c>GenerateSignal</c> Creates dimensions/frames for the signal. 
        ///  If there are no media streams to synchronize, it will output a log statement.
        /// </summary>
        private void GenerateSignal()
        {
            // With no media, Frames is left as it was and AddMedia does nothing because it loops
            // over the same empty media.
            if (_signal.Media.Any())
            {
                var lInterations = _signal.Media.Select(x => x.Count());
                _signal.Frames = new List<ICompareableFrame>();
                // One frame per index up to the longest media stream; for example, streams of 10
                // and 7 entries give 10 frames, and the shorter stream leaves frames 7 to 9
                // without its entry.
                for (var mediaCount = 0; mediaCount != lInterations.Max(); mediaCount++)
                {
                    _signal.Frames.Add(_signal.ComparableFrameProvider.NewComparableFrame(mediaCount));
                }
            }
            else
            {
                _signal.LogWriter.WriteLine("No media files found.");
            }
        }

        /// <summary>
        ///  Method <c>AddMedia</c> Populates frames with media entries. When reporting is 
        ///  enabled, it also records timestamps relative to synchronization methods, where
        ///  synchronization methods are sources with formats.
        /// </summary>
        private void AddMedia()
        {
            HashSet<string> combinationHash = new HashSet<string>();
            foreach (var media in _signal.Media)
            {
                Dictionary<string, List<ulong>> combinations = null;
                if (_reporting)
                {
                    // Add throws if two media share a name, so media names must be unique when
                    // reporting.
                    _report.Times.Add(media.Name, new Dictionary<string, List<ulong>>());
                    combinations = _report.Times[media.Name];
                }

                for (var i = 0; i != media.Count(); i++)
                {
                    var entry = media.ElementAt(i);
                    // Entries are matched to frames purely by position, not by timestamp.
                    _signal.Frames[i].Add(entry);

                    if (!_reporting || !(entry is ProtobufIndexEntry)) continue;

                    var protoEntry = (ProtobufIndexEntry)entry;

                    foreach (var coordinate in protoEntry.Times)
                    {
                        // The key joins source and format, for example "Device_Count", and one
                        // stamp list is kept per key for each media.
                        var key = coordinate.Value.Source.ToString() + "_" + coordinate.Value.Format.ToString();
                        List<ulong> stamps = null;
                        if (!combinations.TryGetValue(key, out stamps))
                        {
                            combinations[key] = new List<ulong> { coordinate.Value.Stamp };
                            // combinationHash collects keys across all media, so the report lists
                            // every combination seen in any stream.
                            combinationHash.Add(key);
                        }
                        else
                        {
                            stamps.Add(coordinate.Value.Stamp);
                        }
                    }
                }
            }
            if (_reporting) _report.Combinations = combinationHash.ToList();
        }

        /// <summary>
        ///  Method <c>WriteReport</c> writes synchronizedmedia.json synchronization report to the
        ///  reports folder located in the recording folder. If the reports folder does not exists it
        ///  will be created. The JSON file, if already existing, will be overwritten. 
        /// </summary>
        private void WriteReport()
        {
            DirectoryInfo reportDirectory = new DirectoryInfo(Path.Combine(_signal.RecordingInfo.Path, "reports"));
            if (!reportDirectory.Exists) reportDirectory.Create();

            using (StreamWriter writer = new StreamWriter(Path.Combine(reportDirectory.FullName, "synchronizedmedia.json"), false))
            {
                writer.Write(_report.Serialize());
            }
        }
    }
}
