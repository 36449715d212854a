/*
 * Gives every SignalProperties entry the same MuxingType. ShiftedGrabberStampMuxing, for example,
 * selects signals whose MuxingType is SHIFTED_GRABBERSTAMP.
 */
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class SetAllSignalsMuxingType : IVisitorSignalProcessing
    {
        private readonly FrameType _frameType;

        public SetAllSignalsMuxingType(FrameType t)
        {
            _frameType = t;

        }
    
        public void Process(ITelvirenRawSignal signal)
        {
            foreach (var sig in signal.SignalProperties)
            {
                sig.Value.MuxingType = _frameType;
            }
        }
    }
}
