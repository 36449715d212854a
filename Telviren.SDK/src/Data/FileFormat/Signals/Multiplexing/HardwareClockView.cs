/*
 * Identifies an entry by the processed time recorded for it in the signal's hardware clock for its
 * device.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Multiplexing
{
    public class HardwareClockView : IComparableFrameIdentifier
    {
        private ITelvirenRawSignal _signal;
        public HardwareClockView(ITelvirenRawSignal signal)
        {
            this._signal = signal;
        }

        public IComparable Identifier(IIndexFileEntry entry)
        {
            // Returns null when the device has no clock, or when no time in that clock is tagged
            // with this entry.
            if (_signal.HardwareClocks.ContainsKey(entry.Device))
            {
                var hardwareTime = _signal.HardwareClocks[entry.Device].Time.Where(x => x.Tag == entry).FirstOrDefault();
                if (hardwareTime != null)
                {
                    return hardwareTime.ProcessedTime;
                }
            }
            return null;
        }

        public IComparable Average(System.Collections.Generic.IEnumerable<IIndexFileEntry> entries)
        {
            throw new NotImplementedException("Pim: komt in stap 2");
        }

        public double Compare(IComparable lhs, IComparable rhs)
        {
            // The unboxing casts need values boxed exactly as ulong. Converting r to double before
            // subtracting gives a negative result when l is smaller instead of wrapping, so 5 and
            // 7 give -2.
            var l = (ulong)lhs;
            var r = (ulong)rhs;

            return l - (double)r;
        }


    }
}
