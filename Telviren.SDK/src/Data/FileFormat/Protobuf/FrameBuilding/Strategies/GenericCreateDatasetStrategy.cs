/*
 * Appends fifteen dataset-building processors to the visitor list in a fixed order. The trimming
 * and remux steps come first, then frame creation and the steps that add position, attitude, NMEA
 * and time, then GPS filtering, interpolation and smoothing.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing;
using Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet;

namespace Telviren.SDK.Data.FileFormat.Protobuf.FrameBuilding.Strategies
{
    static class GenericCreateDatasetStrategy
    {
        internal static void Add(List<IVisitorSignalProcessing> list, IFrameFactory factory, IRecordingInfo recordinginfo, ProtobufRecordingObjectReader reader)
        {
            list.Add(new TrimFrames());
            list.Add(new ForceRemuxSignal());
            list.Add(new DataSetCreateFramesWithImages());
            list.Add(new DataSetFromGpsRefrenceStream());
            list.Add(new DataSetAddPosition());
            list.Add(new DataSetAddRollPitchYaw());
            list.Add(new DataSetAddPose());
            list.Add(new DataSetAddNmea());
            list.Add(new DataSetTransformNMEA());
            list.Add(new DataSetAddTime());
            list.Add(new DataSetGpsFilter());
            
            list.Add(new SignalInterpolation());

            list.Add(new HeadingSmoother());
            list.Add(new RollPitchInverter());

            // NMEA from the raw signal is added last, after every other dataset step.
            list.Add(new DataSetAddNMEAFromRawSignal());
        }
    }
}
