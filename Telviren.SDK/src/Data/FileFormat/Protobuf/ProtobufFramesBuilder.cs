/*
 * Builds the frames data set for a protobuf recording. It reads every device's index file into a
 * signal collection, wraps that collection in a TelvirenRawSignal, and runs two ordered passes of
 * visitors over the signal. The first pass resolves signals. The second pass multiplexes, repairs,
 * filters, creates the data set and writes output files, and its muxing visitors are chosen from
 * the configuration the signal holds after the first pass. Both passes share one
 * ProtobufRecordingObjectReader, and the run time of every visitor goes to log.txt in the
 * recording folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Attributes;
using static Telviren.SDK.ProtocolBuffers.Coordinates.Time;
using Telviren.SDK.ProtocolBuffers.Data;
using Telviren.SDK.Data.FileFormat.Signals;
using Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding;
using Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies;
using Telviren.SDK.Data.FileFormat.Protobuf.signals;
using Telviren.SDK.Data.FileFormat.Signals.Ublox;
using Telviren.SDK.Data.FileFormat.Signals.Matlab;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.Data.FileFormat.Signals.Processing;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    public class ProtobufFramesBuilder : FramesBuilderBase
        , IFramesBuilder
    {
        /// <summary>
        /// This total is used only for the two progress reports before the visitor passes; each
        /// pass reports against its own visitor count instead.
        /// </summary>
        private const int TotalSteps = 5;

        private SignalLabeler _signalResolver;
        public ISignalResolver SignalResolver { get { return _signalResolver; } }


        public ProtobufFramesBuilder(IRecordingInfo recordingInfo, IFrameFactory factory)
            : base(recordingInfo, factory) {}

        public override IFramesDataSet BuildFrames()
        {
            ProtobufIndexFileReader reader = new ProtobufIndexFileReader(RecordingInfo);

            OnProgress(1, TotalSteps);

            IIndexSignalCollection<ProtobufIndexEntry> signalCollection = reader.ReadEntries<ProtobufIndexEntry>();

            OnProgress(2, TotalSteps);

            // The signal carries the index collection, frame factory and log writer into every
            // visitor, and its Dataset is what the method returns once both passes have run.
            var signal = new TelvirenRawSignal(){ 
                LogWriter = new StreamWriter(Path.Combine(RecordingInfo.Path, "log.txt")),
                ComparableFrameIdentifier = new GrabberStampView(),
                ComparableFrameProvider = new ComparableProtobufFrameProvider<ProtobufIndexEntry, IIndexSignal<ProtobufIndexEntry>>(),
                RecordingInfo = RecordingInfo,
                SignalCollection = signalCollection,
                FrameFactory = FrameFactory 
            };


            // Passed to both the resolving strategy and the repair strategy.
            bool resetGpsSignals = true;

            

            try
            {
            // All visitor passes run inside this block, so the reader stays open for every visitor
            // that was given it and is disposed before the data set is returned.
            using (ProtobufRecordingObjectReader recordingObjectReader = new ProtobufRecordingObjectReader(RecordingInfo))
            {
                
                List<IVisitorSignalProcessing> visitors = new List<IVisitorSignalProcessing>();

                GenericSignalResolvingStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader, resetGpsSignals);

                // These two static contexts are reset after the resolving visitors are queued and
                // before any visitor runs.
                DataSetGpsFilter.ResetStaticContext();
                SignalInterpolation.ResetStaticContext();

                // Visitors run one at a time in list order, and each call's wall-clock duration,
                // measured with DateTime.Now before and after, is logged under the visitor's
                // ToString. Progress restarts here: with 4 visitors it reports 1/4 through 4/4.
                for (int i=0; i!= visitors.Count; i++)
                {
                    DateTime ti = DateTime.Now;

                    signal.Accept(visitors[i]);

                    OnProgress(i + 1, visitors.Count);

                    var difference = DateTime.Now - ti;
                    signal.WriteLog("[" + visitors[i].ToString() + "] seconds:" + difference.TotalSeconds);
                }

                // A fresh list for the second pass, so none of the resolving visitors run again.
                visitors = new List<IVisitorSignalProcessing>();

                signal.WriteLog("Choosing strategy : " + signal.FrameBuilderConfiguration.BuildingType.ToString());

                // The muxing visitors depend on the building type read after the first pass. A
                // value not listed here adds no muxing visitors, but the repair, filter, dataset
                // and output visitors below are still added.
                switch (signal.FrameBuilderConfiguration.BuildingType)
                {
                    case BuildingType.GENERIC:
                        GenericMuxStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                        break;

                    case BuildingType.GRABBERTIME:
                        GrabberTimeMuxStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                        break;

                    case BuildingType.TRIGGERED_GRABBERTIME:
                        TriggeredGrabberTimeMuxStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                        break;

                    case BuildingType.INCREASING_HZ:
                        IncreasingFreqMuxingStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                        break;

                    case BuildingType.TRIGGERED_HARDWARE_CLOCK:
                        HardwareClockMuxStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                        break;

                    case BuildingType.NO_MULTIPLEX:
                        NoMultiplexMuxStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                        break;
                    case BuildingType.MULIPLEX_FROM_FILE:
                         MultiplexFromFileStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                        break;
                    case BuildingType.DEVICE_SEQUENCE:
                        DeviceSequenceMuxStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                        break;
                    case BuildingType.SYNCHRONIZED_MEDIA:
                        SynchronizedMediaStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                        break;
                }

                // For NO_MULTIPLEX, only the dataset and output visitors follow the muxing
                // visitors; every other type also gets repair and then frame filtering, in that
                // order.
                if (signal.FrameBuilderConfiguration.BuildingType != BuildingType.NO_MULTIPLEX) {
                    GenericRepairStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader, resetGpsSignals);
                    GenericFrameFilterStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);
                }
                    

                GenericCreateDatasetStrategy.Add(visitors, FrameFactory, RecordingInfo, recordingObjectReader);

                // These four are appended after the visitors added by
                // GenericCreateDatasetStrategy, so they run after all of those.
                visitors.Add(new GenerateTimestampFile());
                visitors.Add(new SignalStatistics());
                visitors.Add(new MatlabProcessing());
                visitors.Add(new UbloxWriter());
                

                // Same timed, in-order loop as the first pass, with progress again counted against
                // this list's length.
                for (int i = 0; i != visitors.Count; i++)
                {
                    DateTime ti = DateTime.Now;

                    signal.Accept(visitors[i]);

                    OnProgress(i + 1, visitors.Count);

                    var difference = DateTime.Now - ti;
                    signal.WriteLog("[" + visitors[i].ToString() + "] seconds:" + difference.TotalSeconds);
                }
            }

            }
            finally
            {
                // The log writer is closed whether or not a visitor throws.
                signal.LogWriter.Close();
            }

            // Read after the finally block has closed the log writer.
            return signal.Dataset;
        }
    }
}
