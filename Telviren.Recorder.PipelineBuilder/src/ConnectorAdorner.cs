using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// Draws the line from a connector to the mouse while a connection is dragged, and shows the
    /// connectors of the item under the mouse (IsDragConnectionOver). Released on a connector of
    /// another item that accepts connections from the source's item, it hands the new
    /// Connection to the canvas's Controller.
    /// </summary>
    public class ConnectorAdorner : Adorner
    {
        private readonly DesignerCanvas _canvas;
        private readonly Connector _source;
        private readonly Pen _pen = new Pen(Brushes.LightSlateGray, 1) { DashStyle = new DashStyle(new double[] { 2 }, 1) };
        private Point? _mouse;
        private DesignerItem _itemUnderMouse;

        public ConnectorAdorner(DesignerCanvas canvas, Connector source) : base(canvas)
        {
            _canvas = canvas;
            _source = source;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!IsMouseCaptured) CaptureMouse();
                _mouse = e.GetPosition(this);
                var hit = VisualTreeHelper.HitTest(_canvas, e.GetPosition(_canvas));
                SetItemUnderMouse(hit != null ? hit.VisualHit.FindAncestor<DesignerItem>() : null);
                InvalidateVisual();
            }
            else if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (IsMouseCaptured) ReleaseMouseCapture();
            var hit = VisualTreeHelper.HitTest(_canvas, e.GetPosition(_canvas));
            var sink = hit != null ? UtilityMethods.FindAncestor<Connector>(hit.VisualHit) : null;
            if (sink != null && sink.DesignerItem != _source.DesignerItem && sink.DesignerItem.AcceptsConnectionsFrom(_source.DesignerItem))
            {
                _canvas.Controller.AddConnection(new Connection(_source, sink), true);
            }
            SetItemUnderMouse(null);
            var layer = AdornerLayer.GetAdornerLayer(_canvas);
            if (layer != null) layer.Remove(this);
            e.Handled = true;
        }

        private void SetItemUnderMouse(DesignerItem item)
        {
            if (item == _itemUnderMouse) return;
            if (_itemUnderMouse != null) _itemUnderMouse.IsDragConnectionOver = false;
            _itemUnderMouse = item;
            if (item != null) item.IsDragConnectionOver = true;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The transparent fill lets the adorner take the mouse over the whole canvas.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (_mouse.HasValue)
            {
                drawingContext.DrawLine(_pen, _source.Position, _mouse.Value);
            }
        }
    }
}
