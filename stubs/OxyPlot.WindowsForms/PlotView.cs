// Stand-in for OxyPlot.WindowsForms' PlotView: a control that draws the served OxyPlot.Core's
// PlotModel with System.Drawing, repainting on resize. No panning, zooming or tracker.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace OxyPlot.WindowsForms
{
    public class PlotView : Control
    {
        private PlotModel _model;

        public PlotView()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.White;
        }

        public PlotModel Model
        {
            get { return _model; }
            set
            {
                // The model is not attached to this view, so PlotModel.InvalidatePlot does not
                // repaint it as it does with OxyPlot's PlotView; only setting Model, a resize or
                // Invalidate on the control repaints.
                _model = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_model == null || Width <= 0 || Height <= 0)
            {
                return;
            }

            // Every paint updates the model's data, whereas OxyPlot's PlotView updates only after
            // InvalidatePlot, and its data only when that call asks for it.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            ((IPlotModel)_model).Update(true);
            ((IPlotModel)_model).Render(new GraphicsRenderContext(e.Graphics), new OxyRect(0, 0, Width, Height));
        }
    }

    /// <summary>
    /// Draws OxyPlot's lines, polygons and text on a System.Drawing Graphics.
    /// </summary>
    internal class GraphicsRenderContext : RenderContextBase
    {
        private readonly Graphics _graphics;
        private readonly Stack<GraphicsState> _clips = new Stack<GraphicsState>();

        public GraphicsRenderContext(Graphics graphics)
        {
            _graphics = graphics;
            RendersToScreen = true;
        }

        private static Color ToColor(OxyColor c)
        {
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        private static PointF[] ToPoints(IList<ScreenPoint> points)
        {
            return points.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();
        }

        private static Pen CreatePen(OxyColor stroke, double thickness, double[] dashArray)
        {
            var pen = new Pen(ToColor(stroke), (float)thickness);
            if (dashArray != null && dashArray.Length > 1)
            {
                pen.DashPattern = dashArray.Select(d => (float)System.Math.Max(d, 0.1)).ToArray();
            }
            return pen;
        }

        /// <summary>
        /// lineJoin is ignored here, so joins keep the Pen default; OxyPlot's own context sets the
        /// pen's join from lineJoin.
        /// </summary>
        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2 || !stroke.IsVisible() || thickness <= 0)
            {
                return;
            }
            using (var pen = CreatePen(stroke, thickness, dashArray))
            {
                _graphics.DrawLines(pen, ToPoints(points));
            }
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2)
            {
                return;
            }
            var pts = ToPoints(points);
            if (fill.IsVisible())
            {
                using (var brush = new SolidBrush(ToColor(fill)))
                {
                    _graphics.FillPolygon(brush, pts);
                }
            }
            if (stroke.IsVisible() && thickness > 0)
            {
                using (var pen = CreatePen(stroke, thickness, dashArray))
                {
                    _graphics.DrawPolygon(pen, pts);
                }
            }
        }

        private static Font CreateFont(string fontFamily, double fontSize, double fontWeight)
        {
            return new Font(string.IsNullOrEmpty(fontFamily) ? FontFamily.GenericSansSerif.Name : fontFamily,
                (float)System.Math.Max(fontSize, 1) * 72f / 96f, fontWeight >= 700 ? FontStyle.Bold : FontStyle.Regular);
        }

        /// <summary>
        /// maxSize is ignored, so text is not limited to it as it is in OxyPlot's context.
        /// </summary>
        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotation, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            using (var font = CreateFont(fontFamily, fontSize, fontWeight))
            using (var brush = new SolidBrush(ToColor(fill)))
            {
                var size = _graphics.MeasureString(text, font);
                var dx = halign == HorizontalAlignment.Center ? -size.Width / 2 : halign == HorizontalAlignment.Right ? -size.Width : 0;
                var dy = valign == VerticalAlignment.Middle ? -size.Height / 2 : valign == VerticalAlignment.Bottom ? -size.Height : 0;
                var state = _graphics.Save();
                _graphics.TranslateTransform((float)p.X, (float)p.Y);
                _graphics.RotateTransform((float)rotation);
                _graphics.DrawString(text, font, brush, dx, dy);
                _graphics.Restore(state);
            }
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text))
            {
                return OxySize.Empty;
            }
            using (var font = CreateFont(fontFamily, fontSize, fontWeight))
            {
                var size = _graphics.MeasureString(text, font);
                return new OxySize(size.Width, size.Height);
            }
        }

        public override int ClipCount
        {
            get { return _clips.Count; }
        }

        public override void PushClip(OxyRect clippingRectangle)
        {
            _clips.Push(_graphics.Save());
            _graphics.SetClip(new RectangleF((float)clippingRectangle.Left, (float)clippingRectangle.Top, (float)clippingRectangle.Width, (float)clippingRectangle.Height), CombineMode.Intersect);
        }

        public override void PopClip()
        {
            _graphics.Restore(_clips.Pop());
        }
    }
}
