/*
 * Gives each lat/lon frame a level, so that coarser levels keep fewer, more spread-out points.
 * Reduce projects the frames to planar coordinates around the centre of their bounds and shifts
 * them so the smallest x and y are zero. It wraps each frame in a QuadPoint and passes the list to
 * Algorithm. Algorithm repeatedly inserts the remaining points into a quadtree whose cell size
 * doubles each round. It keeps one object per leaf for the next round and records the rest at the
 * current level. DrawPyramids repeats the projection on the results and writes one image per
 * level.
 */
using Telviren.SDK.Data.Types;
using Telviren.SDK.Data.Types.Mathematics;
using Telviren.SDK.Data.Types.Trees.QuadTree;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Math.Gis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Point = Telviren.SDK.Data.Types.Mathematics.Point;

namespace Telviren.SDK.Math.Graph.PointReduction
{
    public static class QuadTreeReduction
    {
        /// <summary>
        /// Pairs an item with the level Algorithm assigned it; a lower Location means the item
        /// survived more rounds, and 0 marks the final survivors.
        /// </summary>
        public class Depth<T>
        {
            public Depth(object t, int location)
            {
                // The direct cast throws InvalidCastException when the supplied tag is not a T.
                Tag = (T)t;
                Location = location;
            }

            public T Tag { get; set; }

            public int Location { get; set; }
        }

        public class QuadPoint : Point, IQuadObject
        {

            public event EventHandler BoundsChanged;

            public QuadPoint(Point point) : base(point)
            {
                // Each point occupies a fixed 0.1 by 0.1 rectangle whose corner sits at the point,
                // giving the quadtree a non-empty area to place.
                Bounds = new Rect(new System.Windows.Point(point.X, point.Y), new System.Windows.Size(0.1, 0.1));
            }

            public Rect Bounds
            {
                get;
                private set;
            }

        }

        public static IEnumerable<Depth<IFrame>> Reduce(IEnumerable<IFrame> path, double min, int levels)
        {
            var bounds = new GeoAPI.Geometries.Envelope();
            // One row per frame, with latitude in column 0, longitude in column 1 and column 2
            // left at zero.
            var raw_points = new GeneralMatrix(path.Count(), 3, 0);
            int index = 0;

            foreach (var x in path)
            {
                bounds.ExpandToInclude(x.Latitude, x.Longitude);
                raw_points.SetElement(index, 0, x.Latitude);
                raw_points.SetElement(index, 1, x.Longitude);

                index++;
            }

            // The centre of the lat/lon bounds becomes the anchor given to TransformModel for the
            // projection.
            var anchor = new GeneralMatrix(new List<double>() { bounds.Centre.X, bounds.Centre.Y, 0 }.ToArray(), 3).Transpose();
            var model = new TransformModel(anchor);
            var points = model.Project(raw_points);

            var minx = points.A.Select(x => x[0]).Min();
            var miny = points.A.Select(x => x[1]).Min();

            // Subtracting the minima makes every coordinate non-negative; for example, a projected
            // x range of -30..50 becomes 0..80.
            points.Translate(new GeneralMatrix(new List<double> { minx * -1, miny * -1, 0 }.ToArray(), 3).Transpose());

            List<Depth<IFrame>> result = new List<Depth<IFrame>>();
            List<QuadPoint> l = new List<QuadPoint>();
            for (int i = 0; i != points.RowDimension; i++)
            {
                // Row i matches the i-th element of path because both the matrix and this lookup
                // follow the same enumeration order.
                var qp = new QuadPoint(new Point(points.GetElement(i, 0), points.GetElement(i, 1)));
                qp.Tag = path.ElementAt(i);
                l.Add(qp);
            }
            // The first pass uses cells of min by min with one object per leaf; later passes
            // double the cell size until levels reaches zero.
            Algorithm(result, l.Cast<IQuadObject>().ToList(), new System.Windows.Size(min, min), 1, levels);

            return result;
        }

        /// <summary>
        /// Draws each level only when the directory exists; otherwise it writes nothing.
        /// </summary>
        public static void DrawPyramids(IEnumerable<Depth<IFrame>> result, System.IO.DirectoryInfo dir, int levels)
        {
            if (dir.Exists)
            {
                var bounds = new GeoAPI.Geometries.Envelope();
                var raw_points = new GeneralMatrix(result.Count(), 3, 0);
                int index = 0;

                foreach (var t in result)
                {
                    var x = t.Tag;
                    bounds.ExpandToInclude(x.Latitude, x.Longitude);
                    raw_points.SetElement(index, 0, x.Latitude);
                    raw_points.SetElement(index, 1, x.Longitude);

                    index++;
                }
            
                var anchor = new GeneralMatrix(new List<double>() { bounds.Centre.X, bounds.Centre.Y, 0 }.ToArray(), 3).Transpose();
                var model = new TransformModel(anchor);
                var points = model.Project(raw_points);

                var minx = points.A.Select(x => x[0]).Min();
                var miny = points.A.Select(x => x[1]).Min();

                points.Translate(new GeneralMatrix(new List<double> { minx * -1, miny * -1, 0 }.ToArray(), 3).Transpose());

                var maxx = points.A.Select(x => x[0]).Max();
                var maxy = points.A.Select(x => x[1]).Max();

                // Scales the largest shifted coordinate on each axis to 1000 pixels, leaving room
                // in the 1100-pixel bitmap for the 5-pixel markers.
                double scalex = 1000 / maxx;
                double scaley = 1000 / maxy;

                // Writes levels + 1 images; image c shows every point with Location <= c, so image
                // 0 holds only the final survivors and the last image holds all points.
                for (int c = 0; c != levels + 1; c++)
                {
                    int count = 0;
                    using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(1100, 1100))
                    {
                        for (int i = 0; i != result.Count(); i++)
                        {
                            if (result.ElementAt(i).Location <= c)
                            {
                                count++;
                                int y = (int)(scalex * points.GetElement(i, 0));
                                int x = (int)(scaley * points.GetElement(i, 1));

                                b.SetPixel(y, x, System.Drawing.Color.Red);
                                using (var g = System.Drawing.Graphics.FromImage(b))
                                {
                                    g.FillRectangle(System.Drawing.Brushes.Red, new System.Drawing.Rectangle(y, x, 5, 5));
                                }
                            }
                        }

                        // The file name records the level and how many points were drawn, for
                        // example "2_57.jpg".
                        b.Save(System.IO.Path.Combine(dir.FullName, c + "_" + (count) + ".jpg"));
                    }
                }
            }
        }

        private static void Algorithm<T>(List<Depth<T>> result, List<IQuadObject> points, Size size, int leafSize, int iterations)
        {
            // Once iterations reaches zero, the remaining survivors are recorded with level 0 (or
            // the negative value passed in).
            if (iterations <= 0)
            {
                points.Cast<QuadPoint>().ToList().ForEach(x => result.Add(new Depth<T>(x.Tag, iterations)));                
            }
            else
            {
                var tree = new QuadTree<IQuadObject>(size, leafSize);

                foreach (var p in points)
                {
                    tree.Insert(p);
                }

                var children = new HashSet<IQuadObject>();
                // Takes only the first object returned for each leaf node; the HashSet keeps any
                // object from being counted twice.
                foreach (var node in tree.GetAllNodes().Where(x => !x.HasChildNodes()))
                {
                    foreach (var child in tree.GetChildObjects(node))
                    {
                        children.Add(child);
                        break;
                    }
                }

                var childrenlist = new List<IQuadObject>(children);                
                // After the survivors are removed, points holds only the objects thinned out in
                // this round, and they are recorded at the current level.
                childrenlist.ForEach(x => points.Remove(x));
                points.Cast<QuadPoint>().ToList().ForEach(x => result.Add(new Depth<T>(x.Tag, iterations)));

                // With levels = 2, the first round records its non-survivors at 2 and the second
                // at 1, and the objects left after that get 0.
                Algorithm(result, childrenlist, new Size(size.Width * 2, size.Height * 2), leafSize, --iterations);
            }
        }
    }
}
