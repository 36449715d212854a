/*
 * Base WPF control for every item placed on the designer canvas, covering selection, dragging and
 * template customisation. Selection state is a dependency property that is also raised through
 * INotifyPropertyChanged. On a press, the tunnelling preview handler first settles which item is
 * selected. The left-button handler then starts a drag only on an already selected item. Moves
 * shift every selected item by the pointer delta, and release clamps the selected items inside
 * their parent canvas. Once loaded, the item can swap the templates of its drag thumb and
 * connector decorator for ones attached to the root of its content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Telviren.Recorder.PipelineBuilder.Controls;

namespace Telviren.Recorder.PipelineBuilder
{
		/// <summary>
		/// These attributes declare the named template parts. OnApplyTemplate reads the connector
		/// decorator, and the Loaded handler reads the content presenter, the thumb and the
		/// decorator.
		/// </summary>
		[TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
		[TemplatePart(Name = "PART_ResizeDecorator", Type = typeof(Control))]
		[TemplatePart(Name = "PART_DragThumb", Type = typeof(DragThumb))]
		[TemplatePart(Name = "PART_ConnectorDecorator", Type = typeof(ConnectorDecorator))]
    public abstract class DesignerItem : System.Windows.Controls.ContentControl, ISelectable, INotifyPropertyChanged, IConfigurable
    {
        /// <summary>
        /// Each subclass decides whether a connection dragged from the source item may end on it.
        /// </summary>
        internal abstract bool AcceptsConnectionsFrom(DesignerItem source);

        #region private members

        /// <summary>
        /// Set in OnApplyTemplate. It is null when the template has no such part, and the direct
        /// cast throws if the part has another type.
        /// </summary>
        ConnectorDecorator _connectorDecorator;

        #endregion private members

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region public properties

        /// <summary>
        /// Searched anew in the visual tree on every read; nothing is cached.
        /// </summary>
        public IEnumerable<Connector> Connectors
        {
            get
            {
                return UtilityMethods.FindDescendants<Connector>(this);
            }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set 
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        /// <summary>
        /// A plain stored value here; PipelineComponentDesignerItem overrides it to create the
        /// object lazily.
        /// </summary>
        public virtual Telviren.Recorder.PipelineBuilder.Data.IDynamicObject PropertiesObject { get; set; }

        /// <summary>
        /// Defaults to false. The change callback forwards changes to PropertyChanged listeners.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false, OnSelectedChanged));

        /// <summary>
        /// WPF calls this only when the stored value actually changes, so setting the same value
        /// twice raises one notification.
        /// </summary>
        private static void OnSelectedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DesignerItem self = (DesignerItem)obj;

            self.OnPropertyChanged(new PropertyChangedEventArgs("IsSelected"));
        }

        #endregion public properties

        /// <summary>
        /// All subclasses share the default style keyed on DesignerItem unless they override this
        /// metadata themselves.
        /// </summary>
        static DesignerItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerItem), new FrameworkPropertyMetadata(typeof(DesignerItem)));
        }

        public DesignerItem()
        {
            Loaded += new RoutedEventHandler(DesignerItem_Loaded);
        }



        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _connectorDecorator = (ConnectorDecorator)GetTemplateChild("PART_ConnectorDecorator");
        }

        /// <summary>
        /// The attached getters and setters are meant for the root element of an item's content,
        /// where the Loaded handler reads them.
        /// </summary>
        public static ControlTemplate GetDragThumbTemplate(UIElement element)
        {
            return (ControlTemplate)element.GetValue(DragThumbTemplateProperty);
        }

        public static void SetDragThumbTemplate(UIElement element, ControlTemplate value)
        {
            element.SetValue(DragThumbTemplateProperty, value);
        }

        // Using a DependencyProperty as the backing store for DragThumbTemplate.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DragThumbTemplateProperty =
            DependencyProperty.RegisterAttached("DragThumbTemplate", typeof(ControlTemplate), typeof(DesignerItem));

        public static ControlTemplate GetConnectorDecoratorTemplate(UIElement element)
        {
            return (ControlTemplate)element.GetValue(ConnectorDecoratorTemplateProperty);
        }

        public static void SetConnectorDecoratorTemplate(UIElement element, ControlTemplate value)
        {
            element.SetValue(ConnectorDecoratorTemplateProperty, value);
        }

        // Using a DependencyProperty as the backing store for ConnectorDecoratorTemplateProperty
        public static readonly DependencyProperty ConnectorDecoratorTemplateProperty =
            DependencyProperty.RegisterAttached("ConnectorDecoratorTemplate", typeof(ControlTemplate), typeof(DesignerItem));

        public bool IsDragConnectionOver
        {
            get { return (bool)GetValue(IsDragConnectionOverProperty); }
            set { SetValue(IsDragConnectionOverProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsDragConnectionOver    
        public static readonly DependencyProperty IsDragConnectionOverProperty =
            DependencyProperty.Register("IsDragConnectionOver", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Screen position of the pointer at the last processed drag step; null when no drag is in
        /// progress.
        /// </summary>
        private Point? _dragPoint = null;        

        #region Event handling
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
        }

        /// <summary>
        /// For the same press, the preview handler has already run and may have just selected this
        /// item. A first click can therefore both select and start a drag. Capturing the mouse
        /// keeps moves arriving when the pointer leaves the item.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (IsSelected)
            {
                // Screen coordinates are used because positions relative to the item shift as the
                // item itself moves.
                _dragPoint = PointToScreen(e.GetPosition(this));
                e.MouseDevice.Capture(this);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Cancels the drag if the button is no longer down, for example when the release was
            // never delivered here.
            if (_dragPoint.HasValue && e.LeftButton != MouseButtonState.Pressed)
            {
                _dragPoint = null;
            }
            if (_dragPoint.HasValue)
            {
                var designerCanvas = UtilityMethods.FindAncestor<DesignerCanvas>(this);
                DesignerItem draggedItem = this;

                if (draggedItem != null && draggedItem.IsSelected && designerCanvas != null)
                {
                    var selectedItems =
                        designerCanvas.SelectedItems.Where(item => item is DesignerItem);

                    var p = PointToScreen(e.GetPosition(this));
                    // Example: last point (100,200), now (105,197), so the delta is (5,-3). Each
                    // selected item's Left grows by 5 and its Top drops by 3. Storing p makes the
                    // next delta incremental.
                    var delta = p - _dragPoint.Value;

                    _dragPoint = p;

                    foreach (DesignerItem item in selectedItems)
                    {
                        item.Move(delta.X, delta.Y);
                    }

                    // Marked handled so the move is not processed again by enclosing elements.
                    e.Handled = true;
                }

            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            _dragPoint = null;
            ReleaseMouseCapture();

            // Clamping happens once at release rather than on every move step.
            RestrictSelectedItemsToCanvas();
        }

        /// <summary>
        /// Each selected item is clamped to its own nearest Canvas, which for nested items is the
        /// container's inner canvas.
        /// </summary>
        private void RestrictSelectedItemsToCanvas()
        {
            var designerCanvas = UtilityMethods.FindAncestor<DesignerCanvas>(this);
            if (designerCanvas != null)
            {
                foreach (var selectedItem in designerCanvas.SelectedItems.OfType<DesignerItem>())
                {
                    var canvas = UtilityMethods.FindAncestor<Canvas>(selectedItem);
                    if (canvas != null)
                    {
                        var left = Canvas.GetLeft(selectedItem);
                        var top = Canvas.GetTop(selectedItem);
                        // Example: canvas 500 wide, item 120 wide. Left 430 becomes min(380, 430)
                        // = 380, and left -20 becomes 0. An item wider than its canvas ends at 0.
                        // A Left that was never set (NaN) stays NaN, because Math.Min and Math.Max
                        // return NaN.
                        Canvas.SetLeft(selectedItem, Math.Max(Math.Min(canvas.ActualWidth - selectedItem.ActualWidth, left), 0));
                        Canvas.SetTop(selectedItem, Math.Max(Math.Min(canvas.ActualHeight - selectedItem.ActualHeight, top), 0));
                    }
                }
            }
        }

        /// <summary>
        /// Preview events tunnel from the outermost item inward, so with nested items this runs on
        /// each ancestor before the innermost.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            Canvas canvas = UtilityMethods.FindAncestor<Canvas>(this);
            DesignerItem item = this;

            var hitTestResult = VisualTreeHelper.HitTest(canvas, e.GetPosition(canvas));

            if (hitTestResult != null)
            {
                // Resolves the DesignerItem actually under the pointer and falls back to this item
                // when nothing is hit.
                item = UtilityMethods.FindAncestor<DesignerItem>(hitTestResult.VisualHit) ?? this;
            }

            DesignerCanvas designer = UtilityMethods.FindAncestor<DesignerCanvas>(this);

            if (designer != null)
            {
                // With Shift or Ctrl held, only the handler of the item hit toggles its selection,
                // so enclosing items do not toggle themselves.
                if ((Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) != 0)
                {
                    if (item != this)
                    {
                        // The inner item's own preview handler performs the toggle.
                    }
                    else if (item.IsSelected)
                    {
                        designer.SelectedItems.Remove(item);
                        item.IsSelected = false;
                    }
                    else
                    {
                        designer.SelectedItems.Add(item);
                        item.IsSelected = true;
                    }
                }
                else
                {
                    // An already selected item keeps the current multi-selection, so a plain click
                    // can drag the whole group.
                    if (!item.IsSelected)
                    {
                        designer.SetSelection(item);
                    }
                }
            }

            // Left unhandled so tunnelling continues inward and the bubbling left-button handlers
            // still run.
            e.Handled = false;
        }
        #endregion


        /// <summary>
        /// Takes the first visual child of the content presenter, which is the root of the content.
        /// It applies the drag-thumb and connector-decorator templates attached there, keeping the
        /// defaults when none is set.
        /// </summary>
        void DesignerItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (Template != null)
            {
                var contentPresenter = Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
                if (contentPresenter != null)
                {
                    var contentVisual = VisualTreeHelper.GetChild(contentPresenter, 0) as UIElement;
                    if (contentVisual != null)
                    {
                        var thumb = Template.FindName("PART_DragThumb", this) as DragThumb;
                        var connectionDecorator = Template.FindName("PART_ConnectorDecorator", this) as Control;

                        if (thumb != null)
                        {
                            var customizedDragThumbTemplate = GetDragThumbTemplate(contentVisual);
                            if (customizedDragThumbTemplate != null)
                            {
                                thumb.Template = customizedDragThumbTemplate;
                            }
                        }

                        if (connectionDecorator != null)
                        {
                            var customizedConnectorDecoratorTemplate = GetConnectorDecoratorTemplate(contentVisual);
                            if (customizedConnectorDecoratorTemplate != null)
                            {
                                connectionDecorator.Template = customizedConnectorDecoratorTemplate;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Containers override this to return false.
        /// </summary>
        internal virtual bool ShowConnectors()
        {
            return true;
        }

        /// <summary>
        /// Plain items accept no children; container items override this.
        /// </summary>
        internal virtual bool AddChildItem(DesignerItem child)
        {
            return false;
        }

        private void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, args);
            }
        }

        internal void Move(double deltaHorizontal, double deltaVertical)
        {
            var left = Canvas.GetLeft(this);
            var top = Canvas.GetTop(this);
            // Canvas.Left and Top read as NaN until first set, so an unplaced item is treated as
            // being at 0. With an unset Left and a delta of 10, Left becomes 10.
            if (double.IsNaN(left))
            {
                left = 0.0;
            }
            if (double.IsNaN(top))
            {
                top = 0.0;
            }

            Canvas parent = UtilityMethods.FindAncestor<Canvas>(this);

            Canvas.SetLeft(this, left + deltaHorizontal);
            Canvas.SetTop(this, top + deltaVertical);
        }
    }
}
