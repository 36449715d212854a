/*
 * Estimates, for each hardware clock in a context, the whole-sample shift that best aligns it with
 * the leading clock, and stores the result in the context's DiscreteShift. For each shift from -6
 * to 6 it compares the two time sequences by mean squared difference. It keeps all scores in the
 * returned map and picks the lowest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.FindOffset
{
    public class FindOffsetByCumSum
    {
        private HardwareClockContext _ctx;
        private string _leading;

        public FindOffsetByCumSum(HardwareClockContext context, string leading)
        {
            this._ctx = context;
            this._leading = leading;
        }

        public Dictionary<string, List<double>> DetermineOffset()
        {
            // Candidate shifts. The returned lists hold one score per entry in this order, so
            // score index k belongs to shift k - 6.
            var list = new List<int>() { -6, -5, -4, -3, -2, -1, 0, 1, 2, 3, 4, 5, 6 };

            var leadingClock = _ctx.HardwareClocks.Where(x => x.Key == _leading).FirstOrDefault();

            Dictionary<string, List<double>> ret = new Dictionary<string, List<double>>();
            foreach (var clock in _ctx.HardwareClocks)
            {
                ret.Add(clock.Key, new List<double>());

                foreach (var shift in list)
                {
                    Telviren.SDK.Interfaces.Signals.IHardwareClock lc = leadingClock.Value;
                    Telviren.SDK.Interfaces.Signals.IHardwareClock cc = clock.Value;
                    // A negative shift moves the leading clock by its magnitude, a positive one
                    // moves the compared clock, and zero compares both unchanged. The leading
                    // clock is also scored against itself.
                    if (shift < 0)
                    {
                        lc = Utils.Shift(lc, System.Math.Abs(shift));
                        cc = clock.Value;
                    }
                    else if (shift > 0)
                    {
                        lc = leadingClock.Value;
                        cc = Utils.Shift(cc, shift);
                    }
                    

                    // Both sequences must start at zero after shifting; otherwise a plain
                    // Exception ends the whole run.
                    var samestart = (lc.Time[0].Time == 0 && cc.Time[0].Time == 0);
                    if (!samestart)
                    {
                        throw new Exception();
                    }

                    // Only the overlapping length is compared, and the sum is divided by that
                    // length to give a mean squared difference.
                    var upper = System.Math.Min(lc.Time.Count, cc.Time.Count);

                    double sum = 0;
                    var lClock = Utils.ToDoubleList(lc);
                    var cClock = Utils.ToDoubleList(cc);

                    for (int i = 0; i != upper; i++)
                    {
                        sum += System.Math.Pow((lClock[i] - cClock[i]), 2.0);
                    }
                    ret[clock.Key].Add(sum / upper);

                }

            }

            foreach(var item in ret)
            {
                // IndexOf picks the first minimum on ties. Example: the lowest score at index 8
                // means shift 2, which is printed as 2 and stored as DiscreteShift -2, overwriting
                // any earlier value.
                int idx = item.Value.IndexOf(item.Value.Min());
                Console.WriteLine("{0} {1}", item.Key, list[idx]);
                _ctx.DiscreteShift[item.Key] = -list[idx];
            }
            return ret;
        }
    }
}
