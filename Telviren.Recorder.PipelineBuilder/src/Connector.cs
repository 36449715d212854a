/*
 * Connector is an 8 by 8 control. It keeps its centre in DesignerCanvas coordinates by recomputing
 * it after every layout pass, and it invalidates each attached Connection when that centre moves,
 * so the lines follow their items. A left-button press records a drag start. The next mouse move
 * with the button still down adds a ConnectorAdorner to the canvas's adorner layer, and the
 * adorner then handles the rest of the drag. The Connection constructor fills the Connections
 * list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// A connection point on the edge of a DesignerItem (placed by the ConnectorDecorator). Dragging
    /// from it draws a ConnectorAdorner, which connects it to the connector it is released on.
    /// </summary>
    public class Connector : Control
    {
        /// <summary>
        /// The metadata default is ConnectorOrientation.None.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(ConnectorOrientation), typeof(Connector), new FrameworkPropertyMetadata(ConnectorOrientation.None));

        /// <summary>
        /// The Connections property returns this same list rather than a copy, so callers that add
        /// to or remove from it change this connector's state.
        /// </summary>
        private readonly List<Connection> _connections = new List<Connection>();
        /// <summary>
        /// This is set on button press. It is cleared when the button is found released or once the
        /// adorner is started.
        /// </summary>
        private Point? _dragStartPoint;
        /// <summary>
        /// The position stays at (0,0) until the first layout pass in which the connector sits
        /// inside a DesignerCanvas.
        /// </summary>
        private Point _position;

        public Connector()
        {
            Width = Height = 8;
            // LayoutUpdated fires after any layout pass in the window, not only this element's, so
            // the position is rechecked often.
            LayoutUpdated += OnLayoutUpdated;
        }

        public ConnectorOrientation Orientation
        {
            get { return (ConnectorOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>The connections that start or end here.</summary>
        public List<Connection> Connections
        {
            get { return _connections; }
        }

        public DesignerItem DesignerItem
        {
            // The ancestor is searched again on every read. The result is null when the connector
            // is not inside a DesignerItem.
            get { return this.FindAncestor<DesignerItem>(); }
        }

        /// <summary>The centre of the connector on the DesignerCanvas.</summary>
        public Point Position
        {
            get { return _position; }
        }

        private void OnLayoutUpdated(object sender, System.EventArgs e)
        {
            var canvas = this.FindAncestor<DesignerCanvas>();
            // Outside a canvas, the last known position is kept.
            if (canvas == null) return;
            // The local centre is carried into canvas space. For example, an 8 by 8 connector at
            // (100,50) on an untransformed canvas gives (4,4) locally and (104,54) on the canvas.
            var position = TransformToAncestor(canvas).Transform(new Point(ActualWidth / 2, ActualHeight / 2));
            // Connections are repainted only on a real change. Repainting after every layout pass
            // would keep triggering new passes.
            if (position != _position)
            {
                _position = position;
                foreach (var connection in _connections)
                {
                    connection.InvalidateVisual();
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The rectangle fills the whole render size and has a 1-wide SlateGray border.
            drawingContext.DrawRectangle(Brushes.Lavender, new Pen(Brushes.SlateGray, 1), new Rect(RenderSize));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Later code only checks whether a point is stored, not which point it is.
            _dragStartPoint = e.GetPosition(this);
            // Handling the press keeps it from bubbling to the enclosing item.
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                // A move with the button up ends any pending drag, so a later move cannot start a
                // connection.
                _dragStartPoint = null;
            }
            var canvas = this.FindAncestor<DesignerCanvas>();
            // Any move while the button is held starts the drag; there is no minimum distance.
            if (_dragStartPoint.HasValue && canvas != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(canvas);
                if (layer != null)
                {
                    // From here on the adorner draws the dashed line and decides the sink on
                    // release.
                    layer.Add(new ConnectorAdorner(canvas, this));
                }
                // Clearing the start point ensures one press adds only one adorner.
                _dragStartPoint = null;
                e.Handled = true;
            }
        }
    }
}
