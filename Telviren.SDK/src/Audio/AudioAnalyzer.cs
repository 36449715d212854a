using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Audio
{
    /// <summary>
    /// Measures the peaks of 16-bit little-endian PCM blocks. CurrentPeakLevel is the highest
    /// absolute sample of the last peakHold blocks read, from 0 (silence) to 1 (full scale).
    /// </summary>
    public class AudioAnalyzer
    {
        private readonly int _peakHold;
        private readonly Queue<float> _peaks = new Queue<float>();

        public AudioAnalyzer(int peakHold)
        {
            _peakHold = peakHold;
        }

        /// <summary>
        /// Read measures nothing while this is false.
        /// </summary>
        public bool AnalyzePeaks { get; set; }

        public void Read(byte[] buffer)
        {
            if (!AnalyzePeaks)
            {
                return;
            }
            int peak = 0;
            for (int i = 0; i + 1 < buffer.Length; i += 2)
            {
                int sample = System.Math.Abs((int)BitConverter.ToInt16(buffer, i));
                if (sample > peak)
                {
                    peak = sample;
                }
            }
            _peaks.Enqueue(peak / 32768f);
            while (_peaks.Count > _peakHold)
            {
                _peaks.Dequeue();
            }
        }

        public float CurrentPeakLevel()
        {
            return _peaks.Count == 0 ? 0 : _peaks.Max();
        }
    }
}
