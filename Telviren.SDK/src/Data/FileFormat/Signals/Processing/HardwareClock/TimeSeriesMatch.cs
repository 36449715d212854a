/*
 * Holds two TimeSeries hits as a left and right pair.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock {
    public class TimeSeriesMatch {
        public TimeSeries Lhs { get; set; }
        public TimeSeries Rhs { get; set; }
    }
}
