/*
 * Appends one SynchronizedMediaStreams processor to the end of the visitor list; a second call
 * adds another.
 */
using Telviren.SDK.Data.FileFormat.Signals.Processing.SynchronizedMedia;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System.Collections.Generic;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    public class SynchronizedMediaStrategy
    {
        internal static void Add(List<IVisitorSignalProcessing> list, IFrameFactory FrameFactory, IRecordingInfo RecordingInfo, ProtobufRecordingObjectReader rd)
        {
            list.Add(new SynchronizedMediaStreams());
        }
    }
}
