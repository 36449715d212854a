/*
 * Registers as a signal-processing visitor, but Process leaves the raw signal untouched, so
 * running it has no effect.
 */
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class FramesDatasetGenerator : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal rawsignal)
        {
        
        }
    }
}
