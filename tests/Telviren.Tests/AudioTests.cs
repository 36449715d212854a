/*
 * Feeds synthetic 16-bit PCM from Pcm through TelvirenWaveProvider, AudioAnalyzer's peak meter,
 * AudioPlayer's buffer limits and WaveFormPlotter's drawing. The plot is checked by looking for
 * the curve colour at pixels mapped from sample positions.
 */
using System;
using System.Drawing;
using NAudio.Wave;
using Telviren.SDK.Audio;
using Telviren.SDK.Audio.GUI;
using Telviren.SDK.Audio.WaveProviders;
using Telviren.SDK.Interfaces.Audio;
using Xunit;
using ZedGraph;

namespace Telviren.Tests
{
    public class AudioTests
    {
        // 16-bit little-endian PCM of count samples, each signal(i) in -1..1.
        static byte[] Pcm(int count, Func<int, double> signal)
        {
            var bytes = new byte[count * 2];
            for (int i = 0; i < count; i++)
            {
                // Each sample is scaled to the short range and rounded; for 0.5 that is 16383.5,
                // which Math.Round takes to the even value 16384.
                BitConverter.GetBytes((short)Math.Round(signal(i) * 32767)).CopyTo(bytes, i * 2);
            }
            return bytes;
        }

        [Fact]
        public void PcmStreamThroughTheWaveProviderIsAnalysedForItsPeak()
        {
            ITelvirenWaveProvider provider = new TelvirenWaveProvider(new WaveFormat(8000, 1));
            Assert.True(provider.IsInitialized);
            // 8000 samples of a half-amplitude 440 Hz sine make one second at 8 kHz mono, which is
            // 16000 bytes, and all of them must come back out of Read.
            provider.AddSamples(Pcm(8000, i => 0.5 * Math.Sin(i * 2 * Math.PI * 440 / 8000)), 0, 16000);
            var decoded = new byte[16000];
            Assert.Equal(16000, provider.Read(decoded, 0, decoded.Length));

            var analyzer = new AudioAnalyzer(1) { AnalyzePeaks = true };
            analyzer.Read(decoded);
            Assert.InRange(analyzer.CurrentPeakLevel(), 0.49, 0.51);
        }

        [Fact]
        public void PeaksAreHeldOverTheLastReadsAndNotMeasuredWhileOff()
        {
            var analyzer = new AudioAnalyzer(2);
            analyzer.Read(Pcm(10, i => 0.9));
            Assert.Equal(0, analyzer.CurrentPeakLevel());

            analyzer.AnalyzePeaks = true;
            // short.MinValue is the sample that reaches full scale, so the peak is exactly 1. The
            // 0.2 read leaves it held, and after the -0.25 read the level is 0.25, the largest of
            // the last two reads.
            analyzer.Read(BitConverter.GetBytes(short.MinValue));
            analyzer.Read(Pcm(10, i => 0.2));
            Assert.Equal(1, analyzer.CurrentPeakLevel());
            analyzer.Read(Pcm(10, i => -0.25));
            Assert.InRange(analyzer.CurrentPeakLevel(), 0.249, 0.251);
        }

        [Fact]
        public void PlayerWaitsForTheMinimumBufferReportsTheMissingOutputAndKeepsBuffering()
        {
            var provider = new TelvirenWaveProvider(new WaveFormat(8000, 1));
            using (var player = new AudioPlayer(provider, false) { BufferedDurationMin = 1, BufferedDurationMax = 2 })
            {
                // 4000 samples are 0.5 s, under the 1 s minimum, so no output is opened yet and no
                // error is set.
                player.AddToBuffer(Pcm(4000, i => 0.1));
                Assert.Null(player.OutputError);

                // 1.5 s buffered: the player opens the output, which winmm lacks under Mono.
                player.AddToBuffer(Pcm(8000, i => 0.1));
                Assert.False(player.IsPlaying);
                Assert.NotNull(player.OutputError);

                // Past the 2 s maximum the buffered audio is dropped before the new block.
                player.AddToBuffer(Pcm(8000, i => 0.1));
                // The maximum is checked against what was buffered before the block. At 1.5 s the
                // third block is kept, giving 2.5 s; the fourth block finds 2.5 s, drops it and
                // keeps only its own 2000 samples, 0.25 s.
                Assert.Equal(2.5, provider.BufferedDuration.TotalSeconds, 3);
                player.AddToBuffer(Pcm(2000, i => 0.1));
                Assert.Equal(0.25, provider.BufferedDuration.TotalSeconds, 3);
            }
        }

        [Fact]
        public void PlotterDrawsAKnownSignalIntoABitmap()
        {
            // The control and the bitmap share one size, so the pane's screen coordinates are
            // bitmap pixels.
            using (var plotter = new WaveFormPlotter("Left-Channel", Color.LightGreen) { Size = new Size(400, 300) })
            using (var bitmap = new Bitmap(400, 300))
            {
                plotter.Plot(Pcm(200, i => i < 100 ? 0.5 : -0.5));
                plotter.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));

                Assert.True(CurveNear(bitmap, plotter, 50, 0.5));
                Assert.False(CurveNear(bitmap, plotter, 50, -0.5));
                Assert.True(CurveNear(bitmap, plotter, 150, -0.5));
                Assert.False(CurveNear(bitmap, plotter, 150, 0.5));
            }
        }

        /// <summary>
        /// Maps a sample index and a level to a pixel with the pane's transform, then searches the
        /// 5 by 5 square around it for the curve colour to allow for rounding. Colours are compared
        /// with ToArgb because Color equality also compares names.
        /// </summary>
        static bool CurveNear(Bitmap bitmap, WaveFormPlotter plotter, double sample, double level)
        {
            var at = plotter.GraphPane.GeneralTransform(sample, level, CoordType.AxisXYScale);
            for (int dx = -2; dx <= 2; dx++)
            {
                for (int dy = -2; dy <= 2; dy++)
                {
                    if (bitmap.GetPixel((int)at.X + dx, (int)at.Y + dy).ToArgb() == Color.LightGreen.ToArgb())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
