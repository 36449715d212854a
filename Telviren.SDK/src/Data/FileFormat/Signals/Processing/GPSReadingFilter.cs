/*
 * Builds a GPS reference stream for a raw signal from the NMEA sentences in its protobuf index
 * entries, then attaches the stream to the signal. Process first makes sure the frame comparers
 * are in their initial form. It then feeds every geographic value that carries an NMEA sentence,
 * keyed by its frame's comparer, into the stream and finalizes it. In verbose mode it also dumps
 * the stream to a text file under the recording's NmeaFrames folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.GIS.GPS;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class GPSReadingFilter : IVisitorSignalProcessing
    {
        /// <summary>
        /// Created once per filter instance; Process fills, finalizes and hands out this same
        /// object, and Dump reads it afterwards.
        /// </summary>
        private GPSReadingReferenceStream _referenceStream = new GPSReadingReferenceStream();
        public void Process(ITelvirenRawSignal signal)
        {
            if (!signal.FrameBuilderConfiguration.UseGPSReadingReferenceStream) return;

            signal.WriteLog("[Using GPSReadingReference Stream]");

            // Must run before the insert loop, because each frame's Comparer is stored as the key
            // for its sentences.
            CheckCurrentSignalComparer(signal);

            DirectoryInfo di = null;
            if (signal.FrameBuilderConfiguration.Verbose)
            {
                // di stays null unless Verbose is set, and Dump is only reached under the same
                // flag, so it never receives null from here. CreateDirectory also succeeds when
                // the folder already exists.
                di = Directory.CreateDirectory(Path.Combine(signal.RecordingInfo.Path, "NmeaFrames"));
            }
            foreach (ICompareableFrame frame in signal.Frames)
            {
                foreach (var entry in frame.Entries.OfType<ProtobufIndexEntry>())
                {
                    foreach (var ts in entry.Geographic)
                    {
                        if (ts.Value.NMEASpecified)
                        {
                            // Only geographic values that carry an NMEA sentence are inserted; the
                            // others are skipped.
                            _referenceStream.Insert(frame.Comparer, ts.Value.NMEA);
                        }
                    }
                }
            }
            // Finalized before it is assigned to the signal and before Dump walks it.
            _referenceStream.FinalizeStream();
            signal.GpsReadingreference = _referenceStream;

            if (signal.FrameBuilderConfiguration.Verbose)
            {
                Dump(di);
            }
        }

        private void CheckCurrentSignalComparer(ITelvirenRawSignal signal)
        {
            // The first frame's comparer decides for all frames; when it is a DateTime, every
            // frame is reverted and the change is logged.
            if (signal.Frames[0].Comparer is DateTime)
            {
                //set all to intital comparer aka system time
                foreach (var frame in signal.Frames)
                {
                    frame.RevertIntialComparer();
                }

                signal.WriteLog("GPSReadingReference:: signal is in wrong Coordinate system, changing Back to system coordinate");
            }
        }

        private void Dump(DirectoryInfo di)
        {
            // FileMode.Create truncates any earlier dump with the same name.
            using (var stream = File.Open(Path.Combine(di.FullName, "gps-reference-frame.txt"), FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
            {
                using (var writer = new StreamWriter(stream))
                {
                    // Reset comes first so the Inc/Current walk starts from the stream's
                    // beginning. Each item becomes a block numbered from #0, holding its
                    // comparable coordinate, one tab-separated coordinate and sentence line per
                    // sentence, and a blank line.
                    _referenceStream.Reset();

                    int i = 0;
                    while (_referenceStream.Inc())
                    {
                        var frame = _referenceStream.Current();
                        writer.WriteLine("#" + i);
                        writer.WriteLine("Comparable:" + frame.Coordinate());
                        foreach (var entry in frame.Sentences)
                        {
                            writer.WriteLine("{0}\t{1}", entry.Coordinate, entry.Sentence);
                        }
                        writer.WriteLine("");
                        i++;
                    }
                    writer.Write(Environment.NewLine);
                }
            }
        }
    }
}
