/*
 * Shared base for the stream drawers. It holds the brush, pen, owning tab and font. Subclasses
 * supply the abstract Draw. The overloads store a brush and/or pen on the instance and then call
 * that Draw.
 */
using System.Drawing;
using Telviren.Interfaces;

namespace Telviren.Drawing.StreamsTab.StreamInfo
{
    public abstract class StreamDrawerBase : Telviren.Interfaces.Drawing.IStreamDrawer
    {

        #region Properties
        public Brush Brush { get; set; }

        public Pen Pen { get; set; }

        /// <summary>
        /// Must be set before Draw, because the subclasses read its frame offset and length.
        /// StreamInfoDrawerProvider sets it.
        /// </summary>
        public IStreamTab StreamTab { get; set; }

        public System.Drawing.Font Font { get; set; }

        #endregion

        /// <summary>
        /// Defaults apply until an overload or setter replaces them.
        /// </summary>
        public StreamDrawerBase()
        {
            Brush = Brushes.Green;
            Pen = Pens.Red;
        }


        public abstract void Draw(IStreamInfo stream, Graphics g, Rectangle box);

        /// <summary>
        /// The passed brush stays on the instance, so later calls without one keep using it.
        /// </summary>
        public void Draw(IStreamInfo stream, Graphics g, Rectangle box, Brush brush)
        {
            Brush = brush;
            Draw(stream, g, box);
        }

        public void Draw(IStreamInfo stream, Graphics g, Rectangle box, Pen pen)
        {
            Pen = pen;
            Draw(stream, g, box);
        }


        public void Draw(IStreamInfo stream, Graphics g, Rectangle box, Brush brush, Pen pen)
        {
            Pen = pen;
            Brush = brush;
            Draw(stream, g, box);
        }
    }
}
