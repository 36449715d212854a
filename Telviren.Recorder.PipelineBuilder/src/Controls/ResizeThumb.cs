/*
 * Resizes every selected designer item by the same amount when a thumb on a selected item is
 * dragged. The thumb's own VerticalAlignment and HorizontalAlignment decide which edge moves.
 * Center or Stretch alignments fall into the default cases and leave that axis unchanged.
 * CalculateDragLimits first scans the selection, and the handler then clamps each delta so that no
 * item passes the canvas's top or left edge or shrinks below its MinWidth or MinHeight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Telviren.Recorder.PipelineBuilder.Controls
{
    /// <summary>
    /// Used to resize the DesignerItem control.  Currently, dragging the middle 
    /// resize handles does nothing.  They could be removed from the DesignerItem template,
    /// but are there to give a visual cue to the user that the control is resizable.
    /// </summary>
    public class ResizeThumb : Thumb
    {
        public ResizeThumb()
        {
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem designerItem = this.DataContext as DesignerItem;
            // The canvas must be the item's direct visual parent here; if the parent is anything
            // else, the cast yields null and the drag does nothing.
            DesignerCanvas designer = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

            if (designerItem != null && designer != null && designerItem.IsSelected)
            {
                double minLeft, minTop, minDeltaHorizontal, minDeltaVertical;

                IEnumerable<ISelectable> selectedDesignerItems = designer.SelectedItems.Where(item => item is DesignerItem);

                CalculateDragLimits(selectedDesignerItems, out minLeft, out minTop, out minDeltaHorizontal, out minDeltaVertical);
                
                foreach (DesignerItem item in selectedDesignerItems)
                {
                    if (item != null)
                    {
                        double deltaVertical;

                        switch (VerticalAlignment)
                        {
                            case System.Windows.VerticalAlignment.Bottom:
                                // deltaVertical is the amount to shrink. Dragging down 20 gives
                                // Min(-20, room) = -20, so the height grows by 20. Dragging up 50
                                // with 30 room left gives 30, so the item stops at its MinHeight.
                                deltaVertical = Math.Min(-e.VerticalChange, minDeltaVertical);
                                item.Height = item.ActualHeight - deltaVertical;
                                break;
                            case System.Windows.VerticalAlignment.Top:
                                double top = Canvas.GetTop(item);
                                // The delta is clamped on both sides. The lower bound keeps the
                                // top edge from going above canvas 0, and the upper bound keeps
                                // the height from dropping below MinHeight. Example: top 10 and a
                                // drag of -25 give Max(-10, -25) = -10, so the top becomes 0 and
                                // the height grows by 10.
                                deltaVertical = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);
                                Canvas.SetTop(item, top + deltaVertical);
                                item.Height = item.ActualHeight - deltaVertical;
                                break;
                            default:
                                break;
                        }

                        double deltaHorizontal;

                        switch (HorizontalAlignment)
                        {
                            case System.Windows.HorizontalAlignment.Left:
                                double left = Canvas.GetLeft(item);
                                // This applies the same two-sided clamp as the Top case, using
                                // minLeft and the width room.
                                deltaHorizontal = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);
                                Canvas.SetLeft(item, left + deltaHorizontal);
                                item.Width = item.ActualWidth - deltaHorizontal;
                                break;
                            case System.Windows.HorizontalAlignment.Right:
                                // The sign is flipped as in the Bottom case: a rightward drag is a
                                // negative shrink, so the width grows.
                                deltaHorizontal = Math.Min(-e.HorizontalChange, minDeltaHorizontal);
                                item.Width = item.ActualWidth - deltaHorizontal;
                                break;
                            default:
                                break;
                        }
                    }
                }

                // Marks the event as handled so it does not keep routing to elements further up
                // the tree.
                e.Handled = true;
            }
        }

        /// <summary>
        /// The limits are minimums over the whole selection, so every item gets the same clamped
        /// delta and none of them breaks a limit. Room to shrink is ActualHeight minus MinHeight;
        /// for example, height 100 with MinHeight 40 gives 60.
        /// </summary>
        private static void CalculateDragLimits(IEnumerable<ISelectable> selectedDesignerItems, out double minLeft, out double minTop, out double minDeltaHorizontal, out double minDeltaVertical)
        {
            minLeft = double.MaxValue;
            minTop = double.MaxValue;
            minDeltaHorizontal = double.MaxValue;
            minDeltaVertical = double.MaxValue;

            // drag limits are set by these parameters: canvas top, canvas left,
            //    minHeight, minWidth of designer items

            foreach (DesignerItem item in selectedDesignerItems)
            {
                double left = Canvas.GetLeft(item);
                double top = Canvas.GetTop(item);

                // As in DragThumb, an unset coordinate (NaN) is treated as 0.
                minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);

                minDeltaVertical = Math.Min(minDeltaVertical, item.ActualHeight - item.MinHeight);
                minDeltaHorizontal = Math.Min(minDeltaHorizontal, item.ActualWidth - item.MinWidth);
            }
        }
    }
}
