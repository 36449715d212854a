using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.GIS.GPS.Sentences;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using System.Linq;
using System.Collections.Generic;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    /// <summary>
    /// Sets each frame's NMEA sentence from its own entries, either the configured sentence type or
    /// the system coordinate sentence.
    /// </summary>
    internal class DataSetAddNmea : IVisitorSignalProcessing
    {
        IFramesDataSet _dataset;
        ISignalResolver _signalResolver;
        bool _useSpecificNmea;
        string _nmea;

        /// <summary>
        /// Process the add Nmea sentence to the frames.
        /// </summary>
        /// <param name="signal">Raw signal holding the frames and configuration.</param>
        public void Process(ITelvirenRawSignal signal)
        {
            // With the GPS reading reference stream in use, frames get no NMEA sentence here at
            // all.
            if (signal.FrameBuilderConfiguration.UseGPSReadingReferenceStream) { return; }

            _dataset = signal.Dataset;
            _signalResolver = signal.SignalResolver;
            _useSpecificNmea = signal.FrameBuilderConfiguration.SelectedNmeaForFrame != null;
            _nmea = signal.FrameBuilderConfiguration.SelectedNmeaForFrame;

            // The dataset holds one frame per non-empty signal frame, in the same order.
            Add(signal.Frames.Select(x => x.Entries).Select(x => x.Cast<ProtobufIndexEntry>().ToList()).ToList() );
        }

        void Add(List<List<ProtobufIndexEntry>> list)
        {
            // Dataset frames exist only for non-empty signal frames, so they are counted separately.
            int index = -1;
            for (int item = 0; item != list.Count; item++)
            {
                var frame = list[item];

                // Only those who could have a coordinate
                if (frame.Any())
                {
                    index++;
                    // Entries are ordered by grabber stamp so the earliest matching sentence in
                    // the frame wins.
                    IEnumerable<ProtobufIndexEntry> entries = frame.Where(x => x.Geographic.Count > 0).OrderBy(x => x.GrabberStamp);

                    // Only real NMEA signals
                    if (_signalResolver != null)
                    {
                        // Without a resolver every entry with a coordinate counts, not only GPS
                        // devices.
                        entries = entries.Where(x => _signalResolver.Resolve(x.Device).Equals(SignalType.GPS));
                    }

                    // Try to find the system coordinate
                    var nmea = "UNDEF";
                    // When a specific sentence is configured, the system coordinate is never used,
                    // even if no specific sentence is found.
                    if (_useSpecificNmea)
                    {
                        if (FindSpecific(entries, _nmea, out nmea))
                        {
                            _dataset.Frames[index].NMEA = nmea;
                        }
                    }
                    else if (HasSystemCoordinate(entries, out nmea))
                    {
                        _dataset.Frames[index].NMEA = nmea;
                    }
                }
            }
        }

        /// <summary>
        /// Tries to find a specific NMEA.
        /// </summary>
        /// <param name="entries">Entries of the frame.</param>
        /// <param name="specific">Start of the wanted NMEA sentence.</param>
        /// <param name="nmea">The found NMEA sentence.</param>
        /// <returns>True when a valid sentence was found.</returns>
        bool FindSpecific(IEnumerable<ProtobufIndexEntry> entries, string specific, out string nmea)
        {
            foreach (var entry in entries)
            {
                foreach (var c in entry.Geographic)
                {
                    // The prefix match is ordinal to the configured text, so "$GPGGA" also matches
                    // any longer sentence name starting with it; the checksum must still pass.
                    if (c.Value.NMEASpecified && c.Value.NMEA.StartsWith(specific) && Telviren.SDK.GIS.GPS.GPSReading.CheckSentence(c.Value.NMEA))
                    {
                        nmea = c.Value.NMEA;
                        return true;
                    }
                }
            }
            // The caller ignores this value when false is returned, so the frame keeps its
            // previous NMEA.
            nmea = "";
            return false;
        }

        /// <summary>
        /// Tries to find a system coordinate in a frame.
        /// </summary>
        /// <param name="entries">Entries of the frame.</param>
        /// <param name="nmea">The NMEA sentence of the system coordinate.</param>
        /// <returns>True when a system coordinate was found.</returns>
        bool HasSystemCoordinate(IEnumerable<ProtobufIndexEntry> entries, out string nmea)
        {
            foreach (var entry in entries)
            {
                foreach (var c in entry.Geographic)
                {
                    // Only coordinates explicitly flagged as system coordinates count; the
                    // sentence itself is not checksum-checked here.
                    if (c.Key.SystemCoordinateSpecified && c.Key.SystemCoordinate && c.Value.NMEASpecified)
                    {
                        nmea = c.Value.NMEA;
                        return true;
                    }
                }
            }
            nmea = "";
            return false;
        }

        /// <summary>
        /// Parse configuration string.
        /// </summary>
        /// <param name="config">Frame builder configuration.</param>
        /// <param name="items">Key value to process.</param>
        public static void Parse(IFrameBuilderConfiguration config, string[] items)
        {
            // Expects exactly a key and a value, for example "nmeainframe" and "$GPGGA"; the key
            // is matched case-insensitively.
            if (items.Count() == 2 && items[0].ToLower().Equals("nmeainframe"))
            {
                config.SelectedNmeaForFrame = items[1];
            }
        }
    }
}
