/*
 * Runs a clock filter over one hardware clock and wraps each index it reports in a TimeSeries;
 * init must run first, and next returning -1 ends the scan.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock {
    using System.Collections.Generic;
    using Telviren.SDK.Interfaces.Signals;

    public class HWFilter {
        public static List<TimeSeries> Filter (IClockFilter f, IHardwareClock c) {
            var result = new List<TimeSeries>();

            f.init(c);

            while (true) {
                var i = f.next();
                if (i == -1) break;
                result.Add(new TimeSeries(c, f, i));
            }

            return result;
        }
    }
}
