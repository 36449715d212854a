/*
 * Detects samples where a sequence, such as the derivative a caller passes in, seems to have
 * skipped one or two ticks. It does this by finding a value roughly equal to the sum of its two
 * neighbours. Results are returned as indices and are also written into a count map that the
 * caller owns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.FindMissing;
using Telviren.SDK.Interfaces.Signals;
using MathNet.Numerics.Distributions;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.FindMissing
{
    public class FindMissingByUpTriangle
    {
        private IHardwareClock _clock;
        private IHardwareClock _derivative;
        private Normal _dist;
        
        public FindMissingByUpTriangle(IHardwareClock clock)
        {
            _clock = clock;
            _derivative = Utils.Derivative(clock);
        }

        public List<int> Missing(int offset, List<double> clock, Dictionary<int, int> missingCount)
        {
            var missing = new List<int>();

            var derivativeProportions = new List<double>();

            for (int i = 1; i != clock.Count() - 1; i++)
            {
                // diff is near zero when clock[i] ≈ clock[i-1] + clock[i+1]. The test can only
                // pass for a positive clock[i], since the bound is half of it.
                var diff = clock[i - 1] - clock[i] + clock[i + 1];

                //Do not change the meaning of the if-clause, this was 100% Emperical evaluated
                if (System.Math.Abs(diff) < clock[i] * 0.5)
                {
                    var derAvg = (clock[i - 1] + clock[i + 1])/2.0;
                    var factor = System.Math.Abs(clock[i])/System.Math.Abs(derAvg);
                    derivativeProportions.Add(factor);
                    // The ratio of clock[i] to its neighbours' average, rounded, gives the step
                    // count. Example: 10, 20, 10 gives diff 0 and factor 2, so one sample is
                    // missing; 10, 30, 10 gives diff -10, |10| < 15, factor 3, so two are missing.
                    // Math.Round rounds halves to even, so 2.5 counts as 2. Any other rounded
                    // value records nothing.
                    int mult = (int) System.Math.Round(factor);
                    // offset maps the local index back to the caller's indexing. A missingCount
                    // entry for the same index is overwritten.
                    int val = i + offset;
                    switch (mult)
                    {
                        case 2:
                            missing.Add(val);
                            missingCount[val] = 1;
                            break;
                        case 3:
                            missingCount[val] = 2;
                            missing.Add(val);
                            break;
                    }
                }
            }

            return missing;
        }

        /// <summary>
        /// Converts the clock to doubles and runs the same test.
        /// </summary>
        public List<int> Missing(int offset, IHardwareClock clock,  Dictionary<int, int> missingCount)
        {
            return Missing(offset, Utils.ToDoubleList(clock), missingCount);
        }
    }
}
