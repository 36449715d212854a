/*
 * Helpers for walking a control's parent chain and for placing a control at a random spot within
 * bounds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public static class ControlUtilities
    {
        /// <summary>
        /// Returns the control itself if it is a T, else the nearest T among its parents, or null
        /// when there is none.
        /// </summary>
        public static T FindAncestor<T>(Control descendant) where T : Control
        {
            var ancestor = descendant as T;

            if (ancestor != null)
                return ancestor;

            if (descendant.Parent != null)
                return FindAncestor<T>(descendant.Parent);

            return null;
        }

        public static void MoveWithinBounds(Control control, Rectangle bounds)
        {
            var random = new Random();
            // Random.Next(n + 1) gives 0 to n, e.g. a bounds width of 100 and a control width of
            // 30 give an x offset of 0 to 70. A control wider than the bounds is pinned to the
            // left edge.
            var x = bounds.Left + random.Next(Math.Max(0, bounds.Width - control.Width) + 1);
            var y = bounds.Top + random.Next(Math.Max(0, bounds.Height - control.Height) + 1);

            control.Location = new Point(x, y);
        }
    }
}
