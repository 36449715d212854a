/*
 * Appends four frame filters to the end of the visitor list, in the order shown. Calling this
 * twice adds each filter twice.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    static class GenericFrameFilterStrategy
    {
        internal static void Add(List<IVisitorSignalProcessing> list, IFrameFactory factory, IRecordingInfo recordinginfo, ProtobufRecordingObjectReader reader)
        {
            list.Add(new GeographicsCoordinateFilter());
            list.Add(new NoMediaFrameFilter());
            list.Add(new GPSReadingFilter());
            list.Add(new NoGpsFrameFilter());
        }
    }
}
