/*
 * Builds or refines a list of timestamp frames at rising rates and muxes streams into it in
 * stages. OrderSignal groups the streams by rate into power-of-two buckets held in _orderedByHz.
 * GenerateSignal then walks those buckets. Whenever frames already exist, it first doubles their
 * density with Increase; when none exist, it creates them at the rate of the first bucket reached
 * that holds a stream. The streams of each bucket are flagged for grabber-stamp muxing and placed
 * by a Multiplexer run, and RepairFrameOverflow follows once frames exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Signals.Processing;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class IncreasingSignalFreqGenerator : IVisitorSignalProcessing
    {
        private ITelvirenRawSignal _hsignal;
        private Dictionary<int, List<Pair<string, ISignalProperties>>> _orderedByHz = new Dictionary<int, List<Pair<string, ISignalProperties>>>();

        public void Process(ITelvirenRawSignal signal)
        {
            _hsignal = signal;
            signal.LogWriter.WriteLine("[IncreasingSignalFreqGenerator]");
            OrderSignal();
            GenerateSignal();
        }

        private void GenerateSignal()
        {
            // Each key, including keys created with no streams, triggers one Increase whenever
            // frames exist, so every bucket nearly doubles the frame count.
            foreach (var hzToStreams in _orderedByHz)
            {
                _hsignal.LogWriter.WriteLine("Increasing frequency to :" + hzToStreams.Key);

                if (_hsignal.Frames != null)
                {
                    Increase();
                }

                foreach (var stream in hzToStreams.Value)
                {
                    // Frames are generated only for the first stream reached while Frames is null;
                    // after that, later streams reuse and refine the same list.
                    if (_hsignal.Frames == null)
                    {
                        GenerateHz(hzToStreams.Key);
                    }
                    // Setting ToBeMuxed selects just this bucket's streams for the Multiplexer run
                    // below, which clears the flag again as it muxes each one.
                    stream.Second.MuxingType = FrameType.GRABBERSTAMP;
                    stream.Second.ToBeMuxed = true;
                }
                var multiplexer = new Multiplexer();
                multiplexer.Process(_hsignal);

                if (_hsignal.Frames != null)
                {
                    var repairframeOverflow = new Data.FileFormat.Signals.Repairing.RepairFrameOverflow();
                    repairframeOverflow.Process(_hsignal);
                }
            }
        }

        /// <summary>
        /// Inserts a midpoint frame between each adjacent pair, so n frames become 2n-1.
        /// </summary>
        private void Increase()
        {
            var newFrames = new List<ICompareableFrame>();
            for (int i = 0; i != _hsignal.Frames.Count - 1; i++)
            {
                newFrames.Add(_hsignal.Frames[i]);

                // Comparer must box a DateTime for these casts. For example, frames at 0 ms and
                // 100 ms gain a new frame at 50 ms.
                var cur = (DateTime)_hsignal.Frames[i].Comparer;
                var next = (DateTime)_hsignal.Frames[i + 1].Comparer;

                newFrames.Add(_hsignal.ComparableFrameProvider.NewComparableFrame(Average(cur, next)));
            }
            newFrames.Add(_hsignal.Frames[_hsignal.Frames.Count - 1]);
            _hsignal.Frames = newFrames;
        }

        private void OrderSignal()
        {
            foreach (var stream in _hsignal.SignalProperties)
            {
                // Each stream goes into the smallest power of two, starting at 2, that is not
                // below its Hz. For example, Hz 5 fails at 2 and 4 and lands in 8, while Hz 1
                // lands in 2. Missing keys on the way are created empty, so the keys form an
                // unbroken run 2, 4, 8 and so on.
                var curhz = 2;
                while(true) 
                { 
                    if(!_orderedByHz.ContainsKey(curhz))
                    {
                        _orderedByHz.Add(curhz, new List<Pair<string, ISignalProperties>>());
                    }
                    if (stream.Value.Hz <= curhz)
                    {
                        _orderedByHz[curhz].Add(new Pair<string, ISignalProperties>(stream.Key, stream.Value));
                        break;
                    }
                    curhz *= 2;
                }
            }
        }

        private DateTime Average(DateTime lhs, DateTime rhs)
        {
            // Integer division rounds the midpoint of the ticks down, so ticks 10 and 15 give 12.
            // The new DateTime has DateTimeKind.Unspecified.
            return new DateTime((lhs.Ticks + rhs.Ticks) / 2);            
        }

        private void GenerateHz(int hz)
        {
            // The generated span covers every stream, from the earliest Begin to the latest End.
            var start = _hsignal.SignalProperties.Select(x=>x.Value.Begin).Min();
            var end = _hsignal.SignalProperties.Select(x => x.Value.End).Max();

            GenerateSignal(start, end, hz);            
        }

        private void GenerateSignal(DateTime start, DateTime stop, double Hz)
        {
            _hsignal.Begin = start;
            _hsignal.End = stop;
            _hsignal.Frames = new List<ICompareableFrame>();
            // The step is a whole number of milliseconds, rounded up: 8 Hz gives 125 ms, and 3 Hz
            // gives 334 ms instead of 333.3. Frames start at start, and stop is included only when
            // a step lands exactly on it.
            var step = new TimeSpan(0, 0, 0, 0, (int)System.Math.Ceiling(1000 / Hz));
            var timestamp = start;
            while (timestamp <= stop)
            {
                _hsignal.Frames.Add(_hsignal.ComparableFrameProvider.NewComparableFrame(timestamp));
                timestamp += step;
            }
        }
    }
}
