using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    /// <summary>
    /// Strategy that multiplexes based on grabber time, a monotone time synchronized for the whole recording.
    /// </summary>
    class GrabberTimeMuxStrategy
    {
        /// <summary>
        /// All signals are set to mux by grabber stamp before timestamps are generated with the
        /// argument 2.0.
        /// </summary>
        internal static void Add(List<IVisitorSignalProcessing> list, IFrameFactory factory, IRecordingInfo recordinginfo, ProtobufRecordingObjectReader reader)
        {
            list.Add(new SetAllSignalsMuxingType(FrameType.GRABBERSTAMP));

            list.Add(new TimestampSignalGenerator(2.0));
        }
    }
}
