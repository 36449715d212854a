using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    /// <summary>
    /// Strategy that is able to multiplex correctly if boxes have been used that where on the edge of a fiber optic ring without proper time synchronizatoin.
    /// </summary>
    class DeviceSequenceMuxStrategy
    {
        /// <summary>
        /// Sequence-based muxing for unsynchronized boxes. Sequences are created before debugging
        /// output and NMEA conversion, and NMEA muxing runs last on the converted frames.
        /// </summary>
        internal static void Add(List<IVisitorSignalProcessing> list, IFrameFactory FrameFactory, IRecordingInfo RecordingInfo, ProtobufRecordingObjectReader rd)
        {
            list.Add(new LegacyLadybugSequence());
            list.Add(new CreateSequences());
            list.Add(new WriteDebuggingInfo());
            list.Add(new ConvertComparableFrameToNmea());
            list.Add(new NmeaSignalMuxing(true));
        }
    }
}
