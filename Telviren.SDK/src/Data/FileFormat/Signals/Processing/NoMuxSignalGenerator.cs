/*
 * When the signal has no frames yet, builds them from the first signal in the collection. It makes
 * one frame per entry that GrabberStampView can identify, then adds the entries to those frames by
 * position. With Verbose set, the _writer field is shared by Open, Write and Close in that order,
 * and each identifier is written to base-signals/nomux.signal under the recording path. If frames
 * are still missing afterwards, an error is logged.
 */
using System;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding;
using Telviren.SDK.Data.FileFormat.Protobuf.signals;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class NoMuxSignalGenerator : IVisitorSignalProcessing
    {
        private ITelvirenRawSignal _signal;
        private StreamWriter _writer;

        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;
            // Existing frames are left untouched, so only the final check runs for them.
            if (signal.Frames == null || signal.Frames.Count == 0)
            {
                signal.WriteLog("[NoMuxSignalGenerator]");
                signal.ComparableFrameIdentifier = new GrabberStampView();
                signal.ComparableFrameProvider = new ComparableProtobufFrameProvider<ProtobufIndexEntry, IIndexSignal<ProtobufIndexEntry>>();
                GenerateSignal(signal);
                AddFrameContents(signal);
            }

            if (signal.Frames == null || signal.Frames.Count == 0)
            {
                signal.WriteLog("[ERROR] No signal could be generated");
            }
        }

        /// <summary>
        /// The i-th entry of the first signal goes into the i-th frame. It relies on the same
        /// enumeration order GenerateSignal used to append frames.
        /// </summary>
        private void AddFrameContents(ITelvirenRawSignal signal)
        {
            int i = 0;
            var sig = signal.SignalCollection.FirstOrDefault();

            foreach (IIndexFileEntry entry in sig)
            {
                signal.Frames[i++].Add(entry);
            }
        }

        private void Close()
        {
            _writer.Close();
        }

        private void GenerateSignal(ITelvirenRawSignal signal)
        {
            if (signal.FrameBuilderConfiguration.Verbose)
                Open(signal);

            // The frame list is replaced, and the identifier set in Process is overwritten with a
            // fresh GrabberStampView.
            signal.Frames = new System.Collections.Generic.List<ICompareableFrame>();
            var identifier = signal.ComparableFrameIdentifier = new Multiplexing.GrabberStampView();
            var sig = signal.SignalCollection.FirstOrDefault();


            foreach (IIndexFileEntry entry in sig)
            {
                // Entries with a null identifier get no frame.
                var cmp = identifier.Identifier(entry);
                if (cmp == null)
                    continue;

                signal.Frames.Add(signal.ComparableFrameProvider.NewComparableFrame(cmp));
                if (signal.FrameBuilderConfiguration.Verbose)
                    Write(cmp);
            }

            if (signal.FrameBuilderConfiguration.Verbose)
            {
                Close();
            }
        }

        /// <summary>
        /// CreateDirectory does nothing if the folder exists. StreamWriter overwrites any earlier
        /// nomux.signal, and the file starts with a "Comparer" header line.
        /// </summary>
        private void Open(ITelvirenRawSignal signal)
        {
            var dir = Directory.CreateDirectory(Path.Combine(signal.RecordingInfo.Path, "base-signals"));
            string fileName = Path.Combine(dir.FullName, "nomux.signal");
            _writer = new StreamWriter(fileName);
            _writer.WriteLine("Comparer");
        }

        private void Write(IComparable cmp)
        {
            _writer.WriteLine("{0}", cmp);
        }
    }
}
