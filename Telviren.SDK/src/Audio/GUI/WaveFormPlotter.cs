using System;
using System.Drawing;
using ZedGraph;

namespace Telviren.SDK.Audio.GUI
{
    /// <summary>
    /// Graph of one channel's waveform. Each Plot replaces the curve with the given block of
    /// 16-bit little-endian samples, scaled to -1..1 on a fixed Y axis; the X axis counts samples.
    /// </summary>
    public class WaveFormPlotter : ZedGraphControl
    {
        private readonly LineItem _curve;

        public WaveFormPlotter(string title, Color color)
        {
            GraphPane.Title.Text = title;
            GraphPane.XAxis.Title.Text = "Sample";
            GraphPane.YAxis.Title.Text = "Amplitude";
            GraphPane.YAxis.Scale.Min = -1;
            GraphPane.YAxis.Scale.Max = 1;
            GraphPane.Legend.IsVisible = false;
            _curve = GraphPane.AddCurve(title, new PointPairList(), color, SymbolType.None);
        }

        /// <summary>
        /// May be called from any thread: once the control has a window, the plot is handed to
        /// its thread.
        /// </summary>
        public void Plot(byte[] samples)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<byte[]>(Plot), samples);
                return;
            }
            var points = new PointPairList();
            for (int i = 0; i + 1 < samples.Length; i += 2)
            {
                points.Add(i / 2, BitConverter.ToInt16(samples, i) / 32768.0);
            }
            _curve.Points = points;
            AxisChange();
            Invalidate();
        }
    }
}
