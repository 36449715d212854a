/*
 * Canvas for the pipeline designer. It takes drags from the toolbox and asks each drag source
 * whether the visual under the cursor may accept the drop. Dropped items are placed on the canvas
 * itself or nested inside the designer item they land on. The canvas also tracks the selection and
 * sizes itself to fit its children. Drops go to the Controller. The AddItem overloads build a
 * DesignerItem from a factory, a grabber plugin or a pipeline component plugin, and all of them
 * end in the private AddItem, which positions the item, notifies the Controller and makes the item
 * the only selection. Selection changes reach the Controller through IsSelected property-change
 * events from items and connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Documents;
using System.ComponentModel.Composition;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.Recorder.PipelineBuilder.Components;

using Telviren.Recorder.PipelineBuilder.Data;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Telviren.Recorder.PipelineBuilder
{
    public class DesignerCanvas : Canvas
    {
        #region Properties

        /// <summary>
        /// The getter creates this list lazily, so SelectedItems never returns null. If the setter
        /// stores null, the next get replaces it with an empty list.
        /// </summary>
        private List<ISelectable> selectedItems;
        public List<ISelectable> SelectedItems
        {
            get
            {
                if (selectedItems == null)
                {
                    selectedItems = new List<ISelectable>();
                }
                return selectedItems;
            }
            set
            {
                selectedItems = value;
            }
        }

        /// <summary>
        /// OnDrop skips its work while this is null, but the private AddItem and
        /// CanvasItemPropertyChanged call it without a check, so it must be set before items are
        /// added or selected.
        /// </summary>
        public Controller Controller { get; set; }

        #endregion

        /// <summary>
        /// Canvas-relative point where a press on the empty background began. It is non-null only
        /// while a rubber-band selection can start.
        /// </summary>
        private Point? rubberbandSelectionStartPoint = null;

        public DesignerCanvas()
        {
            // The canvas receives DragOver and Drop events only while AllowDrop is on.
            this.AllowDrop = true;
            DragOver += OnDragOverEvent;
        }


        private void OnDragOverEvent(object sender, DragEventArgs e)
        {
            var isValidDropTarget = true;
            // The payload is read under its first listed format. A payload that is not a
            // DragObject, or has no DragDropSource, is accepted without any check.
            var dragObject = e.Data.GetData(e.Data.GetFormats().First()) as DragObject;
            if (dragObject != null && dragObject.DragDropSource != null)
            {
                var currentPosition = Mouse.GetPosition(this);
                string errorMessage = null;

                // Hit-tests at the cursor so the drag source can judge the visual under it. If
                // nothing is hit, the drop stays valid.
                System.Windows.Media.HitTestResult result =
                      System.Windows.Media.VisualTreeHelper.HitTest(this,
                          e.GetPosition(this));

                if (result != null)
                {
                    isValidDropTarget = dragObject.DragDropSource.IsValidDropTarget(result.VisualHit, out errorMessage);
                }

                // The tooltip appears only when the target is rejected and the source gave a
                // reason. A rejection with no message blocks the drop silently.
                if (!isValidDropTarget && !string.IsNullOrEmpty(errorMessage))
                {
                    ShowToolTip(errorMessage, e.GetPosition(this));
                }
            }

            // Returning None marks this position as not accepting the drop.
            e.Effects = isValidDropTarget ? e.AllowedEffects : DragDropEffects.None;
        }

        /// <summary>
        /// Reuses the canvas ToolTip if there is one; otherwise it creates an open one placed
        /// relative to the canvas. The offset of 5 puts it just below and to the right of the
        /// cursor, so a drag at (100, 40) shows it at (105, 45).
        /// </summary>
        private void ShowToolTip(string message, Point position)
        {
            var toolTip = this.ToolTip as ToolTip;
            if (toolTip == null)
            {
                toolTip = new ToolTip
                {
                    Placement = System.Windows.Controls.Primitives.PlacementMode.Relative,
                    IsOpen = true,
                    PlacementTarget = this
                };
                this.ToolTip = toolTip;
            }
            toolTip.HorizontalOffset = position.X + 5;
            toolTip.VerticalOffset = position.Y + 5;
            toolTip.Content = message;
        }

        /// <summary>
        /// Closes the tooltip and detaches it, so the next ShowToolTip builds a new one that is
        /// open. It runs when a drag leaves the canvas or is dropped.
        /// </summary>
        private void HideToolTip()
        {
            var toolTip = this.ToolTip as ToolTip;
            if (toolTip != null)
            {
                toolTip.IsOpen = false;
                this.ToolTip = null;
            }
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            base.OnDragLeave(e);
            this.HideToolTip();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // if no one element was clicked then let's present rubberband-selection
            if (e.Source == this)
            { 
                // Only a press on the canvas background gets here, because a press on a child item
                // has a different Source. The press records the rubber-band start point and clears
                // the whole selection.
                rubberbandSelectionStartPoint = e.GetPosition(this);
                foreach (ISelectable item in this.SelectedItems)
                {
                    item.IsSelected = false;
                }
                this.selectedItems.Clear();
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // A released button cancels any pending rubber band, so moves made after the press has
            // ended create no adorner.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                rubberbandSelectionStartPoint = null;
            }

            // if mouse button is not pressed we have no drag operation, ...
            if (rubberbandSelectionStartPoint.HasValue)
            {
                // ... but if mouse button is pressed and start
                // point value is set we do have one
                // just create selection-adorner...
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
                if (layer != null)
                {
                    // While a start point is set, each move adds a RubberbandAdorner anchored at
                    // that point.
                    RubberbandAdorner adorner = new RubberbandAdorner(this, rubberbandSelectionStartPoint);
                    if (adorner != null)
                    {
                        layer.Add(adorner);
                    }
                }
            }
            // Every mouse move is marked handled, whether or not a rubber band started.
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            HideToolTip();
            if (this.Controller != null)
            {
                var dragObject = e.Data.GetData(
                    e.Data.GetFormats().First())
                    as DragObject;
                if (dragObject != null)
                {
                    // Find the designer item under the drop point, if any.
                    System.Windows.Media.HitTestResult result =
                        System.Windows.Media.VisualTreeHelper.HitTest(this,
                            e.GetPosition(this));

                    // The nearest DesignerItem above the hit visual becomes the parent, so
                    // dropping onto an item nests the new item inside it.
                    var parentItem = result != null ?
                        UtilityMethods.FindAncestor<DesignerItem>(result.VisualHit) : null;

                    // The parent's first descendant Canvas is its inner drawing surface. Taking
                    // the drop point relative to it puts nested items in the parent's own
                    // coordinates; without such a canvas the point is relative to this canvas.
                    var parentItemCanvas = UtilityMethods.FindDescendants<Canvas>(parentItem)
                        .FirstOrDefault();

                    Point dropPoint;
                    if (parentItem != null && parentItemCanvas != null)
                    {
                        dropPoint = e.GetPosition(parentItemCanvas);
                    }
                    else
                    {
                        dropPoint = e.GetPosition(this);
                    }

                    this.Controller.ProcessToolboxItemDrop(dragObject, parentItem, dropPoint);
                }
            }
        }

        /// <summary>
        /// Sizes the canvas to the furthest right and bottom edges of its children, plus 10. A
        /// child with no Left or Top counts from 0. Example: a child at Left 100 with width 64 and
        /// another at Left 30 with width 200 give a width of max(164, 230) + 10 = 240.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = new Size();
            foreach (UIElement element in this.Children)
            {
                double left = Canvas.GetLeft(element);
                double top = Canvas.GetTop(element);
                left = double.IsNaN(left) ? 0 : left;
                top = double.IsNaN(top) ? 0 : top;

                //measure desired size for each child
                element.Measure(constraint);

                Size desiredSize = element.DesiredSize;
                if (!double.IsNaN(desiredSize.Width) && !double.IsNaN(desiredSize.Height))
                {
                    size.Width = Math.Max(size.Width, left + desiredSize.Width);
                    size.Height = Math.Max(size.Height, top + desiredSize.Height);
                }
            }
            // add margin 
            size.Width += 10;
            size.Height += 10;
            return size;
        }
        /// <summary>
        /// With no size given, the item keeps whatever size the factory gave it.
        /// </summary>
        internal DesignerItem AddItem(IPipelineComponentDesignerItemFactory factory, DesignerItem parent, Point point)
        {
            return AddItem(factory, parent, point, null);
        }

        internal DesignerItem AddItem(IPipelineComponentDesignerItemFactory factory, DesignerItem parent, Point point, Size? size)
        {
            // The factory supplies both the item and its PropertiesObject. The item is hooked to
            // the selection handler before it is placed, so setting IsSelected during placement is
            // already reported.
            DesignerItem designerItem = factory.CreateDesignerItem();

            designerItem.PropertyChanged += CanvasItemPropertyChanged;

            var uiElement = designerItem.Content as UIElement;
            if (uiElement != null)
            {
                uiElement.UpdateLayout();
            }

            AddItem(designerItem, designerItem.PropertiesObject, parent, point, size);

            return designerItem;
        }


        internal DesignerItem AddItem(IGrabberPlugin grabberPlugin, IDynamicObject propertiesObject, DesignerItem parent, Point point)
        {
            return AddItem(grabberPlugin, propertiesObject, parent, point, null);
        }

        internal DesignerItem AddItem(IGrabberPlugin grabberPlugin, IDynamicObject propertiesObject, DesignerItem parent, Point point, Size? size)
        {
            // The Grid content is tagged with its plugin. When no size is given, the item is 64 by
            // 64.
            Grid currentControl = ContentFactory.CreateCanvasItem(grabberPlugin, propertiesObject);
            currentControl.Tag = grabberPlugin;
            var designerItem = new GrabberDesignerItem(grabberPlugin);

            designerItem.PropertiesObject = propertiesObject;
            designerItem.PropertyChanged += CanvasItemPropertyChanged;
            designerItem.Content = currentControl;

            AddItem(designerItem, propertiesObject, parent, point, size ?? new Size(64, 64));

            return designerItem;
        }


        internal DesignerItem AddItem(IPipelineComponentPlugin pipelineComponentPlugin, IDynamicObject propertiesObject, DesignerItem parent, Point point)
        {
            return AddItem(pipelineComponentPlugin, propertiesObject, parent, point, null);
        }

        internal DesignerItem AddItem(IPipelineComponentPlugin pipelineComponentPlugin, IDynamicObject propertiesObject, DesignerItem parent, Point point, Size? size)
        {
            Grid currentControl = ContentFactory.CreateCanvasItem(pipelineComponentPlugin, propertiesObject);
            currentControl.Tag = pipelineComponentPlugin;
            // Same steps as the grabber overload, but wrapping a pipeline component plugin.
            var designerItem = new PipelineComponentPluginDesignerItem(pipelineComponentPlugin);

            designerItem.PropertiesObject = propertiesObject;
            designerItem.PropertyChanged += CanvasItemPropertyChanged;
            designerItem.Content = currentControl;

            AddItem(designerItem, propertiesObject, parent, point, size ?? new Size(64, 64));

            return designerItem;
        }

        /// <summary>
        /// Shared last step of every AddItem overload: apply the size if one is given, place the
        /// item, tell the Controller, then select only the new item.
        /// </summary>
        private void AddItem(DesignerItem designerItem, IDynamicObject propertiesObject, DesignerItem parent, Point point, Size? size)
        {
            if (size != null)
            {
                designerItem.Width = size.Value.Width;
                designerItem.Height = size.Value.Height;
            }

            // A parent that accepts the child hosts it in its own visual tree, so the position is
            // set in the parent's coordinates. If parent is null or AddChildItem returns false,
            // the item is added to this canvas instead.
            if (parent != null && parent.AddChildItem(designerItem))
            {
                var closestChildParentControl = (UIElement)VisualTreeHelper.GetParent(designerItem);

                // Layout is brought up to date on the new visual parent and on the parent item
                // before the position is set.
                closestChildParentControl.UpdateLayout();
                parent.UpdateLayout();
                var p = new Point(0, 0);
                
                // Negative coordinates are clamped to 0, so an item never starts above or to the
                // left of its container's origin; a drop at (-12, 30) lands at (0, 30).
                Canvas.SetLeft(designerItem, Math.Max(0, point.X + p.X));
                Canvas.SetTop(designerItem, Math.Max(0, point.Y + p.Y));
            }
            else
            {
                Canvas.SetLeft(designerItem, Math.Max(0, point.X));
                Canvas.SetTop(designerItem, Math.Max(0, point.Y));

                this.Children.Add(designerItem);
            }

            // The item's own PropertiesObject takes priority; the argument is used only when that
            // is null.
            this.Controller.OnDesignerItemAdded(designerItem, designerItem.PropertiesObject ?? propertiesObject);
            ClearSelection();
            // The item goes into the list before IsSelected is set, so the change handler's filter
            // already includes it when it reports to the Controller.
            this.SelectedItems.Add(designerItem);
            designerItem.IsSelected = true;
        }

        /// <summary>
        /// Deselecting each item can send IsSelected notifications to the Controller before the
        /// list is emptied.
        /// </summary>
        public void ClearSelection()
        {
            foreach (var item in this.SelectedItems)
            {
                item.IsSelected = false;
            }
            this.SelectedItems.Clear();
        }

        /// <summary>
        /// Whenever an item or connection changes IsSelected, this passes the selected members of
        /// SelectedItems to the Controller; other property changes are ignored. An item with
        /// IsSelected set but not in the list is not reported.
        /// </summary>
        private void CanvasItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                this.Controller.OnSelectedCanvasItemsChanged(
                    this.SelectedItems.Where(x => x.IsSelected));
            }
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded,
                                                        DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // Connections added as visual children are hooked to the same handler as designer
            // items, so selecting a connection also updates the Controller.
            if (visualAdded is Connection)
            {
                ((Connection)visualAdded).PropertyChanged += 
                    CanvasItemPropertyChanged;
            }
        }

        /// <summary>
        /// Makes clickedItem the only selection. It must not be null, because its IsSelected is set
        /// without a check.
        /// </summary>
        internal void SetSelection(ISelectable clickedItem)
        {
            foreach (var item in this.SelectedItems)
            {
                item.IsSelected = false;
            }
            this.SelectedItems.Clear();
            SelectedItems.Add(clickedItem);
            clickedItem.IsSelected = true;
        }
    }
}
