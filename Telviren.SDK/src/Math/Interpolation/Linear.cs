/*
 * Provides three linear interpolation helpers: evenly spaced samples from one pair toward another,
 * a matrix blend at parameter t, and n values spaced strictly between two numbers.
 */
using Telviren.SDK.Data.Types;
using System;
using System.Collections.Generic;

namespace Telviren.SDK.Math.Interpolation
{
    public static class Linear
    {
        /// <summary>
        /// Produces n samples at fractions i/n, so it includes lhs and excludes rhs; for lhs (0,0),
        /// rhs (10,20) and n = 2 it gives (0,0) and (5,10).
        /// </summary>
        public static List<Pair<double, double>> Interpolate(Pair<double, double> lhs, Pair<double, double> rhs, int n)
        {
            var dx = rhs.first - lhs.first;
            var dy = rhs.second - lhs.second;

            List<Pair<double, double>> result = new List<Pair<double, double>>();

            for (int i = 0; i != n; i++)
            {
                var pair = new Pair<double, double>(lhs.first, lhs.second);
                pair.first += dx * ((double)i / n);
                pair.second += dy * ((double)i / n);
                result.Add(pair);
            }

            return result;
        }

        public static GeneralMatrix Interpolate(GeneralMatrix P1, GeneralMatrix P2, double t)
        {
            // Returns P1 when t = 0 and P2 when t = 1, and extrapolates outside that range.
            return P1 + (P2 - P1).Multiply(t);
        }

        public static IEnumerable<double> Interpolate(int n, double start, double stop)
        {
            List<double> result = new List<double>();
            // Uses n + 1 gaps so that both ends are excluded; for n = 3, start 0 and stop 4 it
            // gives 1, 2, 3.
            var diff = (stop - start) / (n + 1);
            
            for (int i = 1; i <= n; i++)
            {
                result.Add(start + diff * i);
            }

            // A negative n leaves the list empty and so throws here, while n = 0 returns an empty
            // list.
            if (result.Count != n)
            {
                throw new Exception("Insufficient elements provided");
            }
            
            return result;
        }
    }
}
