/*
 * Finds monitors by grid position or by nearness to a point. GetScreenRows sorts screens by top
 * edge and groups them into rows by vertical overlap. GetScreen picks the nearest row, orders it
 * left to right, and picks the nearest column, so out-of-range indices clamp to the edge.
 * NearPoint ranks screens by the distance from their top-left corner to the point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public static class ScreenUtilities
    {
        public static Screen GetScreen(int column, int row)
        {
            // With no screens the row list is empty, and GetNearest throws ArgumentException.
            List<List<Screen>> screenRows = GetScreenRows();

            // Indices outside the range clamp to the nearest end; with 3 rows, row 5 gives the
            // last row and row -1 gives the first.
            List<Screen> screens = GetNearest(screenRows, row);
            screens = screens.OrderBy(x => x.Bounds.Left).ToList();

            return GetNearest(screens, column);
        }

        private static T GetNearest<T>(List<T> rows, int index)
        {
            if (rows == null || !rows.Any())
            {
                throw new ArgumentException("rows");
            }

            var rowsWithIndex = rows.Select((row, rowIndex) => new KeyValuePair<T, int>(row, rowIndex));

            // Each item is paired with its position and the position closest to the requested
            // index wins; an index inside the range matches exactly.
            return rowsWithIndex.OrderBy(x => Math.Abs(index - x.Value)).First().Key;
        }

        public static List<List<Screen>> GetScreenRows()
        {
            var screenRows = new List<List<Screen>>();

            List<Screen> screensOrderedByTop = Screen.AllScreens.OrderBy(x => x.Bounds.Top).ToList();
            if (screensOrderedByTop.Count == 0)
            {
                return screenRows;
            }

            // This running union of the current row's screens grows as screens join the row.
            Rectangle currentRowBounds = screensOrderedByTop[0].Bounds;
            var currentRow = new List<Screen> {screensOrderedByTop[0]};
            foreach (Screen screen in screensOrderedByTop.Skip(1))
            {
                // A screen joins the row if its bottom lies strictly inside the row's vertical
                // span or its top lies within [top, bottom). For a row spanning 0 to 1080, a
                // screen with its top at 540 joins, and one with its top at 1080 starts a new row.
                if ((screen.Bounds.Bottom > currentRowBounds.Top && screen.Bounds.Bottom < currentRowBounds.Bottom) ||
                    (screen.Bounds.Top >= currentRowBounds.Top && screen.Bounds.Top < currentRowBounds.Bottom))
                {
                    currentRow.Add(screen);
                    currentRowBounds = Rectangle.Union(screen.Bounds, currentRowBounds);
                }
                else
                {
                    screenRows.Add(currentRow);
                    currentRow = new List<Screen> {screen};
                    currentRowBounds = screen.Bounds;
                }
            }
            // This adds the last row, which the loop never closes itself.
            if (currentRow.Any())
            {
                screenRows.Add(currentRow);
            }

            return screenRows;
        }

        /// <summary>
        /// Distance is measured to each screen's top-left corner, not to its edges. The result is
        /// null when there are no screens.
        /// </summary>
        public static Screen NearPoint(this Point targetPoint)
        {
            return
                Screen.AllScreens.OrderBy(x => Distance(x.Bounds, targetPoint))
                    .FirstOrDefault();
        }

        private static double Distance(Rectangle bounds, Point point)
        {
            return Distance(bounds.Location, point);
        }

        private static double Distance(Point point, Point point2)
        {
            return Math.Sqrt(Math.Pow(point.X - point2.X, 2) + Math.Pow(point.Y - point2.Y, 2));
        }
    }
}
