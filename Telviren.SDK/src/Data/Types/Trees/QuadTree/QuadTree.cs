using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Telviren.SDK.Data.Types.Trees.QuadTree
{
    /// <summary>
    /// Quad tree that grows to hold whatever is inserted. It starts as one cell of the minimum
    /// leaf size at the first object and doubles outward when an object lies outside it. A leaf
    /// that holds more than maxObjectsPerLeaf objects splits into four, unless its quarters would
    /// be smaller than the minimum leaf size. Cells include their top and left edges but not their
    /// bottom and right ones, so every object sits in exactly one leaf.
    /// </summary>
    public class QuadTree<T> where T : class, IQuadObject
    {
        public class QuadNode
        {
            internal readonly List<QuadNode> _nodes = new List<QuadNode>();
            internal readonly List<T> _objects = new List<T>();

            internal QuadNode(Rect bounds)
            {
                Bounds = bounds;
            }

            public Rect Bounds { get; private set; }

            /// <summary>
            /// None for a leaf, otherwise the four quarters: top-left, top-right, bottom-left,
            /// bottom-right.
            /// </summary>
            public IList<QuadNode> Nodes
            {
                get { return _nodes.AsReadOnly(); }
            }

            public bool HasChildNodes()
            {
                return _nodes.Count != 0;
            }
        }

        private readonly Size _minLeafSize;
        private readonly int _maxObjectsPerLeaf;
        private readonly Dictionary<T, QuadNode> _leafOf = new Dictionary<T, QuadNode>();

        public QuadTree(Size minLeafSize, int maxObjectsPerLeaf)
        {
            _minLeafSize = minLeafSize;
            _maxObjectsPerLeaf = maxObjectsPerLeaf;
        }

        /// <summary>
        /// Null until the first insert.
        /// </summary>
        public QuadNode Root { get; private set; }

        public void Insert(T quadObject)
        {
            Place(quadObject);
            quadObject.BoundsChanged += OnBoundsChanged;
        }

        /// <summary>
        /// Every node, each before its quarters.
        /// </summary>
        public IEnumerable<QuadNode> GetAllNodes()
        {
            var stack = new Stack<QuadNode>();
            if (Root != null)
            {
                stack.Push(Root);
            }
            while (stack.Count != 0)
            {
                var node = stack.Pop();
                yield return node;
                for (int i = node._nodes.Count - 1; i >= 0; i--)
                {
                    stack.Push(node._nodes[i]);
                }
            }
        }

        /// <summary>
        /// The objects in the node's cell, in the order they came into it.
        /// </summary>
        public IEnumerable<T> GetChildObjects(QuadNode node)
        {
            return node._objects.Concat(node._nodes.SelectMany(GetChildObjects));
        }

        private void Place(T quadObject)
        {
            var p = quadObject.Bounds.Location;
            if (Root == null)
            {
                Root = new QuadNode(new Rect(p, _minLeafSize));
            }
            while (!Holds(Root.Bounds, p))
            {
                Grow(p);
            }
            Place(Root, quadObject, p);
        }

        private void Place(QuadNode node, T quadObject, System.Windows.Point p)
        {
            while (node.HasChildNodes())
            {
                node = node._nodes[Quarter(node.Bounds, p)];
            }
            node._objects.Add(quadObject);
            _leafOf[quadObject] = node;

            var half = new Size(node.Bounds.Width / 2, node.Bounds.Height / 2);
            if (node._objects.Count > _maxObjectsPerLeaf && half.Width >= _minLeafSize.Width && half.Height >= _minLeafSize.Height)
            {
                for (int i = 0; i != 4; i++)
                {
                    node._nodes.Add(new QuadNode(new Rect(
                        new System.Windows.Point(node.Bounds.Left + (i % 2) * half.Width, node.Bounds.Top + (i / 2) * half.Height), half)));
                }
                var objects = node._objects.ToList();
                node._objects.Clear();
                foreach (var o in objects)
                {
                    Place(node, o, o.Bounds.Location);
                }
            }
        }

        /// <summary>
        /// Doubles the root toward p; the old root becomes one quarter of the new one.
        /// </summary>
        private void Grow(System.Windows.Point p)
        {
            var old = Root.Bounds;
            int column = p.X < old.Left ? 1 : 0;
            int row = p.Y < old.Top ? 1 : 0;
            var grown = new QuadNode(new Rect(old.Left - column * old.Width, old.Top - row * old.Height, old.Width * 2, old.Height * 2));
            for (int i = 0; i != 4; i++)
            {
                grown._nodes.Add(i == row * 2 + column
                    ? Root
                    : new QuadNode(new Rect(grown.Bounds.Left + (i % 2) * old.Width, grown.Bounds.Top + (i / 2) * old.Height, old.Width, old.Height)));
            }
            Root = grown;
        }

        private static int Quarter(Rect bounds, System.Windows.Point p)
        {
            int column = p.X >= bounds.Left + bounds.Width / 2 ? 1 : 0;
            int row = p.Y >= bounds.Top + bounds.Height / 2 ? 1 : 0;
            return row * 2 + column;
        }

        private static bool Holds(Rect bounds, System.Windows.Point p)
        {
            return p.X >= bounds.Left && p.X < bounds.Right && p.Y >= bounds.Top && p.Y < bounds.Bottom;
        }

        private void OnBoundsChanged(object sender, EventArgs e)
        {
            var quadObject = (T)sender;
            _leafOf[quadObject]._objects.Remove(quadObject);
            Place(quadObject);
        }
    }
}
