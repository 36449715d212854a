/*
 * Flags outlier positions in a clock's derivative, using a normal distribution fitted to a
 * reference clock's derivative.
 */
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces.Signals;
using MathNet.Numerics.Distributions;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.FindMissing
{
    public class FindMissingByNormDist
    {        
        public FindMissingByNormDist(IHardwareClock clock)
        {
            _clock = clock;

            // The fit uses the population standard deviation, with the sum of squares divided by
            // n. An empty derivative makes Average throw.
            _derivative = Utils.Derivative(clock);
            
            var doubles = _derivative.Time.Select(x => (double)x.Time).ToList();

            var mu = doubles.Average();

            var sum = doubles.Select(val => (val - mu) * (val - mu)).Sum();
            var sigma = System.Math.Sqrt(sum / doubles.Count());

            _dist = new Normal(mu, sigma);
        }

        private IHardwareClock _clock;
        private IHardwareClock _derivative;
        private Normal _dist;

        public List<int> Rejected(IHardwareClock clock)
        {
            var rejected = new List<int>();
            for (int i = 0; i != clock.Time.Count(); i++)
            {
                // Indices whose absolute z-score exceeds 2.83 are rejected. Example: with mean 10
                // and deviation 2, a value of 16 gives z = 3 and is rejected, while 15 gives 2.5
                // and is kept.
                if (System.Math.Abs(zScore(clock.Time[i].Time)) > 2.83)
                {
                    rejected.Add(i);
                }
            }
            return rejected;
        }

        public double zScore(double val)
        {
            return (val - (double)_dist.Mean) / (double)_dist.StdDev;
        }
    }
}
