/*
 * Runs missing-sample detection over every hardware clock in the HardwareClockContext attached to
 * the signal's configuration and writes the results back into that context. Process picks the
 * leading clock and runs the triangle-pattern check. ByNormalDistribution is a separate public
 * alternative that relies on the state Process has set.
 */
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.FindMissing;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock
{
    public class HardwareClockFindMissing : IVisitorSignalProcessing
    {
        private ITelvirenRawSignal _signal;
        private IHardwareClock _leading;
        private HardwareClockContext _context;

        public void Process(ITelvirenRawSignal signal)
        {
            this._signal = signal;

            // Without a HardwareClockContext in Tag, the step does nothing.
            if (signal.FrameBuilderConfiguration.Tag is HardwareClockContext)
            {
                _context = (HardwareClockContext) signal.FrameBuilderConfiguration.Tag;
            }
            else
            {
                return;
            }

            if (_context.HardwareClocks != null)
            {
                // With no leading clock, FirstOrDefault yields a default pair whose Value is null.
                // Both detection methods then return at once, as they also do when HardwareClocks
                // is null.
                _leading = _context.HardwareClocks.Where(x => x.Value.Leading).FirstOrDefault().Value;
            }
            ByTrianglePattern();
        }

        private void ByTrianglePattern()
        {
            if (_leading == null) return;

            var fmbud = new FindMissingByUpTriangle(_leading);
            foreach (var clock in _context.HardwareClocks)
            {
                // Add throws if the key already has counts, so processing the same context twice
                // fails here. MissingIndices is set through the indexer and is simply replaced.
                _context.MissingCount.Add(clock.Key, new Dictionary<int, int>());
                var changeDetection = Utils.Derivative(Utils.ToDoubleList(clock.Value));
                // The leading clock only gates this run; each clock is judged on its own
                // derivative, and offset 1 shifts the found indices by one.
                var res = fmbud.Missing(1, changeDetection, _context.MissingCount[clock.Key]);
                _context.MissingIndices[clock.Key] = res;
            }
        }

        public void ByNormalDistribution()
        {
            if (_leading == null) return;

            // The distribution is fitted to the leading clock's derivative, and each clock's
            // derivative is tested against it. MissingCount is left unchanged and MissingIndices
            // is replaced.
            var fmbnd = new FindMissingByNormDist(_leading);
            foreach (var clock in _context.HardwareClocks)
            {
                var res = fmbnd.Rejected(Utils.Derivative(clock.Value));
                _context.MissingIndices[clock.Key] = res;
            }
        }
    }
}
