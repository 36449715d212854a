/*
 * Draws one audio stream row, clipped to its box. Each visible frame with a positive value becomes
 * a vertical line centred in the box; its length scales with the frame's first intensity value.
 * Frames of value 1 are drawn yellow and the rest red. The stream name is drawn last, over the
 * lines.
 */
using Telviren.Interfaces;

using System.Drawing;
using System.Linq;

namespace Telviren.Drawing.StreamsTab.StreamInfo
{
    public class AudioDrawer : StreamDrawerBase
    {
        public override void Draw(IStreamInfo stream, Graphics g, Rectangle box)
        {
            g.Clip = new Region(box);

            int from = StreamTab.DisplayFrameOffset;
            int to = StreamTab.DisplayFrameLength;

            // The loop shortens by StartFrom so that the shifted lines still fit the visible
            // width. With offset 10, length 300 and StartFrom 20, i runs from 10 to 289 and x from
            // box.X+120 to box.X+399.
            for (int i = from; i < to + from - stream.StartFrom; i++)
            {
                // Indexes past the end of Frames, and values of zero or below, are skipped.
                if (stream.Frames.Count <= i || stream.Frames[i] <= 0) continue;

                // The half-length is height/2.5 times the intensity, truncated to an integer. With
                // a 50-pixel box and intensity 0.5, amp is 10.
                int amp = (int)((box.Height / 2.5) * (stream.Intensity(i, 1).First()));
                
                int middle = box.Y + ((int)((float)box.Height / 2));

                Pen pen = (stream.Frames[i] == 1) ? Pens.Yellow : Pens.Red;
                // The 100-pixel left margin leaves room for the name label drawn at box.X+8.
                g.DrawLine(pen, new Point(100 + box.X + (i - from) + stream.StartFrom, middle - amp),
                    new Point(100 + box.X + (i - from) + stream.StartFrom, middle + amp));
            }
            g.DrawString(stream.Name, Font, Brushes.LightBlue, box.X + 8, box.Y);
        }
    }
}
