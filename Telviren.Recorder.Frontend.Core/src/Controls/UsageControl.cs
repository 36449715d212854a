/*
 * Draws a framed bar with its green part covering the fraction Value of the inner width and
 * ValueText on top. Setting either property invalidates the control, so the next paint shows it.
 * Values outside 0 to 1 are only clamped when drawn and are stored as given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Core.Controls
{
    /// <summary>
    /// A horizontal bar filled to Value (0 to 1) with ValueText written over it.
    /// </summary>
    public class UsageControl : Control
    {
        private double _value;
        private string _valueText;

        public UsageControl()
        {
            // The control paints itself fully, double-buffered, and redraws on every resize, so
            // the fill keeps its share of the new width.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                Invalidate();
            }
        }

        public string ValueText
        {
            get { return _valueText; }
            set
            {
                _valueText = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var bounds = ClientRectangle;
            // Shrinking by one pixel on each side keeps the gray frame drawn on these bounds
            // inside the client area.
            bounds.Inflate(-1, -1);
            // For example, a client width of 102 gives bounds 100 wide, so Value 0.456 fills 45
            // pixels (the cast truncates), 1.5 fills 100 and any negative value fills 0.
            var filled = (int)(bounds.Width * Math.Max(0, Math.Min(1, _value)));
            e.Graphics.FillRectangle(Brushes.LightGreen, bounds.X, bounds.Y, filled, bounds.Height);
            e.Graphics.DrawRectangle(Pens.Gray, bounds);
            // The text is drawn last, so it stays readable over both the fill and the frame.
            TextRenderer.DrawText(e.Graphics, _valueText, Font, bounds, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
