/*
 * Moves every selected designer item together when a thumb inside one of them is dragged, and
 * clamps the move so no selected item crosses the canvas's left or top edge. The constructor
 * subscribes the handler. The handler takes its item from the thumb's DataContext, gets a
 * DesignerCanvas through UtilityMethods.FindAncestor, and acts only when that item is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telviren.Recorder.PipelineBuilder.Controls
{
    /// <summary>
    /// Used to move DesignerItem controls.
    /// </summary>
    public class DragThumb : Thumb
    {
        public DragThumb()
        {
            DragDelta += new DragDeltaEventHandler(DragThumb_DragDelta);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Move the selected DesignerItem
        /// </summary>
        void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem designerItem = this.DataContext as DesignerItem;
            DesignerCanvas designer = UtilityMethods.FindAncestor<DesignerCanvas>(designerItem);

            if (designerItem != null && designer != null && designerItem.IsSelected)
            {
                // Both start at MaxValue so that the first item's position replaces them.
                double minLeft = double.MaxValue;
                double minTop = double.MaxValue;

                IEnumerable<ISelectable> selectedDesignerItems = designer.SelectedItems.Where(item => item is DesignerItem);

                foreach (DesignerItem item in selectedDesignerItems)
                {
                    double left = Canvas.GetLeft(item);
                    double top = Canvas.GetTop(item);

                    // An item with no Canvas.Left or Canvas.Top set reads as NaN and is counted as
                    // sitting at 0, which blocks any leftward or upward move for the whole group.
                    minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                    minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);
                }

                // Example: selected items at left 30 and 80 give minLeft 30. A drag of -50 becomes
                // Max(-30, -50) = -30, so the group stops exactly at the edge.
                double deltaHorizontal = Math.Max(-minLeft, e.HorizontalChange);
                double deltaVertical = Math.Max(-minTop, e.VerticalChange);

                foreach (DesignerItem item in selectedDesignerItems)
                {
                    item.Move(deltaHorizontal, deltaVertical);
                }

                designer.InvalidateMeasure();
                e.Handled = true;
            }
        }
    }
}
