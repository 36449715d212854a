using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Core.Controls
{
    /// <summary>
    /// A button showing an image, which can also stay pressed (Checkable) like a toggle; behind
    /// the image it paints ImageBackColor when one is set.
    /// </summary>
    public class ImageButton : CheckBox
    {
        private Color? _imageBackColor;

        public ImageButton()
        {
            Appearance = Appearance.Button;
        }

        public bool Checkable
        {
            get { return AutoCheck; }
            set { AutoCheck = value; }
        }

        public Color? ImageBackColor
        {
            get { return _imageBackColor; }
            set
            {
                _imageBackColor = value;
                Invalidate();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
            if (_imageBackColor.HasValue)
            {
                using (var brush = new SolidBrush(_imageBackColor.Value))
                {
                    pevent.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
        }
    }
}
