/*
 * Marks one filter hit: a clock, the filter that found it and the index, with a fresh Guid for
 * each instance. equal asks this instance's filter to compare the two hits and ignores the other
 * hit's filter.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock {
    using System;
    using System.Linq;
    using Telviren.SDK.Interfaces.Signals;
    public class TimeSeries {
        public Guid Id { get; private set; }
        public IHardwareClock Clock { get; set; }
        public IClockFilter Filter { get; set; }
        public int Index { get; set; }

        public TimeSeries(IHardwareClock clock, IClockFilter filter, int index) {
            Clock = clock;
            Filter = filter;
            Index = index;
            Id = Guid.NewGuid();
        }

        public bool equal(TimeSeries ts) {
            return Filter.equal(Clock, Index, ts.Clock, ts.Index);
        }
    }
}
