/*
 * Maps raw hardware counter values to final times with a linear formula.
 */
using System;
using System.Linq;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock
{
    public class AdjustClock
    {
        public static void Linear(Double a, Double b, IHardwareClock clock)
        {
            foreach (var time in clock.Time.OfType<Times>())
            {

                // final = b + a·cnt, clamped at zero; for example, a = 2, b = -5, cnt = 1 gives
                // -3, which is stored as 0. Only entries of type Times are touched.
                var v = (b + (a * time.cnt));
                time.final = v < 0 ? 0 : (UInt64)v;
            }
        }
    }
}
