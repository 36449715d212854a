/*
 * Appends one IncreasingSignalFreqGenerator to the end of the visitor list; a second call adds
 * another.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    public class IncreasingFreqMuxingStrategy
    {
        static internal void Add(List<IVisitorSignalProcessing> list, IFrameFactory factory, IRecordingInfo recordinginfo, ProtobufRecordingObjectReader reader)
        {
            list.Add(new IncreasingSignalFreqGenerator());
        }
    }
}
