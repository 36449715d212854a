/*
 * Builds the arrow paths between pipeline boxes and finds the point halfway along them.
 * GetConnectionLine steps each end out of its box by Margin, joins the two steps with one or two
 * right-angle turns and drops repeated points. FindCenterOfPath measures the resulting points by
 * their segments' lengths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// Routes the arrows between pipeline boxes with horizontal and vertical segments
    /// </summary>
    internal static class PathFinder
    {
        /// <summary>
        /// How far a connection runs straight out of a connector before it turns
        /// </summary>
        private const int Margin = 20;

        /// <summary>
        /// The points from the source connector to the sink connector. Without intermediates the
        /// path is the straight line between the two.
        /// </summary>
        public static List<Point> GetConnectionLine(ConnectorInfo source, ConnectorInfo sink, bool drawIntermediates)
        {
            var start = source.Position;
            var end = sink.Position;
            var path = new List<Point> { start };
            if (drawIntermediates)
            {
                // Each end is pushed Margin pixels out on the side it faces; a None connector
                // stays where it is.
                var from = Offset(start, source.Orientation);
                var to = Offset(end, sink.Orientation);
                path.Add(from);
                var fromHorizontal = IsHorizontal(source.Orientation);
                var toHorizontal = IsHorizontal(sink.Orientation);
                // When both ends are horizontal, the turn happens at the x halfway between them.
                // Example: source Right at (100,50) and sink Left at (200,90) give from (120,50),
                // to (180,90) and middle 150, so the path is (100,50), (120,50), (150,50),
                // (150,90), (180,90), (200,90).
                if (fromHorizontal && toHorizontal)
                {
                    var middle = (from.X + to.X) / 2;
                    path.Add(new Point(middle, from.Y));
                    path.Add(new Point(middle, to.Y));
                }
                else if (!fromHorizontal && !toHorizontal)
                {
                    // Both ends vertical, which includes None because only Left and Right count as
                    // horizontal: the path crosses at the y halfway between the ends.
                    var middle = (from.Y + to.Y) / 2;
                    path.Add(new Point(from.X, middle));
                    path.Add(new Point(to.X, middle));
                }
                else
                {
                    // One end horizontal and one vertical: a single corner, e.g. from (120,50)
                    // facing Right and to (180,70) facing Top meet at (180,50).
                    path.Add(fromHorizontal ? new Point(to.X, from.Y) : new Point(from.X, to.Y));
                }
                path.Add(to);
            }
            path.Add(end);

            // Points that repeat the one before add nothing to the line.
            for (var i = path.Count - 1; i > 0; i--)
            {
                // The loop walks from the end, so RemoveAt only shifts points that have already
                // been checked.
                if (path[i] == path[i - 1])
                    path.RemoveAt(i);
            }
            return path;
        }

        /// <summary>
        /// The point halfway along the path, measured along its segments
        /// </summary>
        public static Point FindCenterOfPath(List<Point> path)
        {
            // The total is the sum of the Euclidean segment lengths; the second loop then spends
            // half of it segment by segment.
            var length = 0.0;
            for (var i = 1; i < path.Count; i++)
                length += Distance(path[i - 1], path[i]);

            var remaining = length / 2;
            for (var i = 1; i < path.Count; i++)
            {
                var segment = Distance(path[i - 1], path[i]);
                // Zero-length segments are skipped, so the fraction never divides by zero.
                // Example: (0,0), (10,0), (10,20) has length 30; 15 remains, the first segment
                // uses up 10, and 5/20 of the second gives (10,5).
                if (segment > 0 && remaining <= segment)
                {
                    var fraction = remaining / segment;
                    return new Point(
                        path[i - 1].X + (int)Math.Round((path[i].X - path[i - 1].X) * fraction),
                        path[i - 1].Y + (int)Math.Round((path[i].Y - path[i - 1].Y) * fraction));
                }
                remaining -= segment;
            }
            // Reached for an empty path, which gives Point.Empty, and for a path with no length,
            // such as a single point, which gives its last point.
            return path.Count > 0 ? path[path.Count - 1] : Point.Empty;
        }

        private static bool IsHorizontal(ConnectorOrientation orientation)
        {
            return orientation == ConnectorOrientation.Left || orientation == ConnectorOrientation.Right;
        }

        private static Point Offset(Point point, ConnectorOrientation orientation)
        {
            switch (orientation)
            {
                case ConnectorOrientation.Left:
                    return new Point(point.X - Margin, point.Y);
                case ConnectorOrientation.Top:
                    return new Point(point.X, point.Y - Margin);
                case ConnectorOrientation.Right:
                    return new Point(point.X + Margin, point.Y);
                case ConnectorOrientation.Bottom:
                    return new Point(point.X, point.Y + Margin);
                default:
                    return point;
            }
        }

        private static double Distance(Point a, Point b)
        {
            return Math.Sqrt(Math.Pow(b.X - a.X, 2) + Math.Pow(b.Y - a.Y, 2));
        }
    }
}
