using System;
using System.Windows;

namespace Telviren.SDK.Data.Types.Trees.QuadTree
{
    /// <summary>
    /// Something a quad tree can hold: it has a place and says when it moves.
    /// </summary>
    public interface IQuadObject
    {
        /// <summary>
        /// The tree files the object under the top-left corner of its bounds.
        /// </summary>
        Rect Bounds { get; }

        /// <summary>
        /// Raised after Bounds changed; the tree then files the object anew.
        /// </summary>
        event EventHandler BoundsChanged;
    }
}
