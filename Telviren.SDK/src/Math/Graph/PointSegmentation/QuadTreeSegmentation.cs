/*
 * Inserts rectangle-bounded objects into a quadtree of the given box size and reports the bounds
 * of the root's immediate child nodes. QuadObjectRect wraps a fixed Rect so that plain rectangles
 * can be inserted.
 */
using Telviren.SDK.Data.Types.Mathematics;
using Telviren.SDK.Data.Types.Trees.QuadTree;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Point = Telviren.SDK.Data.Types.Mathematics.Point;

namespace Telviren.SDK.Math.Graph.PointSegmentation
{
    public static class QuadTreeSegmentation
    {
        /// <summary>
        /// Supplies 0.001 as the default size.
        /// </summary>
        public static List<Rect> Segments(List<Point> sizes, Size box)
        {
            return Segments(sizes, 0.001, box);
        }

        public static List<Rect> Segments(List<Point> sizes, double size, Size box)
        {
            return null;
        }

        private class QuadObjectRect : IQuadObject
        {
            public QuadObjectRect(Rect r)
            {
                Bounds = r;
            }

            public Rect Bounds
            {
                get;
                private set;
            }

            public event EventHandler BoundsChanged;
        }

        private static List<Rect> Algorithm(List<IQuadObject> points, Size box, int leafSize)
        {
            var tree = new QuadTree<IQuadObject>(box, leafSize);

            foreach (var p in points)
            {
                tree.Insert(p);
            }

            // Only the first level of child nodes is reported, not deeper subdivisions.
            return tree.Root.Nodes.Select(x => x.Bounds).ToList();
        }
    }
}
