/*
 * Simplifies point paths with Ramer–Douglas–Peucker. A path is split at the point farthest from
 * the line joining its ends when that distance exceeds epsilon; otherwise only the two ends are
 * kept. The frame and geographic overloads wrap each item in a Point whose Tag holds the original.
 * They split the list into consecutive partitions of at most max points and reduce each partition
 * on its own. They then cast the tags back, so each partition keeps its own first and last point.
 */
using Telviren.SDK.Data.Types;
using Telviren.SDK.Data.Types.Mathematics;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Math.Graph.PointReduction
{
    public static class RamerDouglasPeuker
    {
        /// <summary>
        /// Measured in the same units as the coordinates, which are degrees for the
        /// latitude/longitude overloads.
        /// </summary>
        public static double DEFAULT_EPS = 0.000005;
        public static int PARTITON_SIZE = 250;

        private static IEnumerable<T> Algorithm<T>(List<T> result, List<Point> points, double eps, int max)
        {            
            int start = 0;
            // If max is zero or negative, count starts at 0 and the result stays empty.
            int count = System.Math.Min(points.Count(), max);
                        
            while (count > 0)
            {
                // Every Point's Tag must be a T, or the cast throws.
                result.AddRange(Reduce(points.GetRange(start, count), eps).Select(x => (T)x.Tag));
                start += count;
                // Example with 600 points and max 250: the partitions cover 0-249 and 250-499, and
                // the third gets 600-500=100 points, so the last point is reduced too.
                count = System.Math.Min(points.Count() - start, max);
            }

            return result;
        } 

        public static IEnumerable<IFrame> Reduce(IEnumerable<IFrame> path, double epsilon, int max)
        {            
            List<IFrame> result = new List<IFrame>();
            List<Point> points = path.Select(x => new Point(x.Latitude, x.Longitude, x)).ToList();
            
            return Algorithm(result, points, epsilon, max);
        }
        
        public static IEnumerable<IGeographicCoordinate> Reduce(IEnumerable<IGeographicCoordinate> path)
        {
            return Reduce(path, DEFAULT_EPS, PARTITON_SIZE);
        }

        private static IEnumerable<IGeographicCoordinate> Reduce(IEnumerable<IGeographicCoordinate> path, double eps, int max)
        {
            List<IGeographicCoordinate> result = new List<IGeographicCoordinate>();
            // Coordinates that lack a latitude or a longitude are dropped before reduction.
            List<Point> points = path.Where(x => x.Latitude != null && x.Longitude != null).Select(x => new Point(x.Latitude.Value, x.Longitude.Value, x)).ToList();

            return Algorithm(result, points, eps, max);
        }

        public static IEnumerable<IFrame> Reduce(IEnumerable<IFrame> path)
        {
            return Reduce(path, DEFAULT_EPS, PARTITON_SIZE);
        }

        public static IEnumerable<Interfaces.Math.IPoint> Reduce(IEnumerable<Interfaces.Math.IPoint> path)
        {
            return Reduce(path, DEFAULT_EPS).Cast<Interfaces.Math.IPoint>();
        }

        public static IEnumerable<Interfaces.Math.IPoint> Reduce(IEnumerable<Interfaces.Math.IPoint> path, double epsilon)
        {
            // Every element must actually be a Point, or Cast throws while the sequence is
            // enumerated; this path is not partitioned.
            return Reduce(path.Cast<Point>(), epsilon).Cast<Interfaces.Math.IPoint>();
        }

        public static IEnumerable<Point> Reduce(IEnumerable<Point> path)
        {
            return Reduce(path, DEFAULT_EPS);
        }
        
        public static IEnumerable<Point> Reduce(IEnumerable<Point> path, double epsilon)
        {
            List<Point> result = new List<Point>();
            double maxDistance = 0;
            int farthest = 0;

            // First() throws on an empty path, and a one-point path yields that point twice.
            Line virtual_line = new Line(path.First(), path.Last());                        
            List<double> distances = new List<double>();

            for (int i = 1; i != path.Count(); i++)
            {
                var distance = virtual_line.PerpendiculaDistance(path.ElementAt(i));

                distances.Add(distance);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    farthest = i;
                }                
            }
            
            // For 5 points with the farthest at index 2, the left part is points 0–1 and the right
            // part is points 2–4, so the farthest point starts the second half.
            if (maxDistance > epsilon)
            {
                result.AddRange(Reduce(path.Take(farthest), epsilon));
                result.AddRange(Reduce(path.Skip(farthest).Take(path.Count() - farthest), epsilon));
            }
            else
            {
                result.Add(path.First());
                result.Add(path.Last());
            }

            return result;
        }
    }
}
