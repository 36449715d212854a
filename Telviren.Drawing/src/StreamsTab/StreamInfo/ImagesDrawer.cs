/*
 * Draws one image stream row, clipped to its box. Each visible frame with a positive value becomes
 * a full-height vertical tick. Frames of value 1 are light blue and the rest pink. The ticks use
 * the same column mapping as AudioDrawer, and the stream name is drawn last.
 */
using System;
using System.Drawing;
using Telviren.Interfaces;

namespace Telviren.Drawing.StreamsTab.StreamInfo
{
    public class ImagesDrawer : StreamDrawerBase
    {
        public override void Draw(IStreamInfo stream, Graphics g, Rectangle box)
        {
            g.Clip = new Region(box);

            int from = StreamTab.DisplayFrameOffset;
            int to = StreamTab.DisplayFrameLength;

            for (int i = from; i < to + from - stream.StartFrom; i++)
            {
                if (stream.Frames.Count <= i || stream.Frames[i] <= 0) continue;

                int x = 100 + box.X + (i - from) + stream.StartFrom;

                // x lands left of the margin only when (i - from) + StartFrom is negative, which
                // needs a negative StartFrom. Such ticks are moved to box.X+200.
                if (x < 100 + box.X)
                {
                    x = 200 + box.X;
                }

                Pen pen = (stream.Frames[i] == 1) ? Pens.LightBlue : Pens.Pink;
                g.DrawLine(pen, new Point(x, box.Y), new Point(x, box.Y + box.Height));
            }
            g.DrawString(stream.Name, Font, Brushes.LightBlue, box.X + 8, box.Y);
        }
    }
}
