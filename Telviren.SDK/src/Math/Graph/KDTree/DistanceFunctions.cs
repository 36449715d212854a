using System;

namespace Telviren.SDK.Math.Graph.KDTree
{
    /// <summary>
    /// Distance functions used by KDTree.
    /// </summary>
    public interface DistanceFunctions
    {
        /// <summary>
        /// Distance between two points of the same dimension.
        /// </summary>
        double Distance(double[] p1, double[] p2);
        /// <summary>
        /// Shortest distance from a point to the axis-aligned box spanned by min and max.
        /// </summary>
        double DistanceToRectangle(double[] point, double[] min, double[] max);
    }
}
