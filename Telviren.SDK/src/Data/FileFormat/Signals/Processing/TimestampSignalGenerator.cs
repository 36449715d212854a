using Telviren.SDK.Interfaces.Signals;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    /// <summary>
    /// Generates timestamps, in absence of a trigger signal. It adds defined
    /// timestamp signals.
    /// </summary>
    public class TimestampSignalGenerator : IVisitorSignalProcessing
    {
        /// <summary>
        /// Configures a TimestampSignalGenerator.
        /// </summary>
        /// <param name="freqMultiplier"></param>
        /// gets Hz of TimestampSginal and multiply with
        /// freqMultiplier.
        public TimestampSignalGenerator(double freqMultiplier) : this(freqMultiplier, false)
        {
        }

        readonly double _freqMultiplier = 1;

        /// <summary>
        /// Configures a TimestampSignalGenerator.
        /// </summary>
        /// <param name="freqMultiplier"></param>
        /// gets Hz of TimestampSginal and multiply with
        /// freqMultiplier.
        public TimestampSignalGenerator(double freqMultiplier, bool verbose)
        {
            _freqMultiplier = freqMultiplier;
        }

        /// <summary>
        /// Generator or merges timestamp signal to Telviren Signal
        /// </summary>
        /// <param name="signal"></param>
        public void Process(Interfaces.Signals.ITelvirenRawSignal signal)
        {
            // Streams whose muxing type is GRABBERSTAMP are the timestamp signals that get merged
            // into the timeline. The query is lazy, so Any, Count and the loop below each run it
            // again.
            IEnumerable<String> videoNames = signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.GRABBERSTAMP).Select(x => x.Key);

            if (videoNames.Any())
            {
                signal.WriteLog("[TimestampSignalGenerator]");
                signal.WriteLog("found: " + videoNames.Count() + " timestamp signals.");

                // A new timeline is only generated when no earlier step produced frames. Otherwise
                // the existing frames are kept and only converted to the GrabberStamp view.
                if (signal.Frames == null || signal.Frames.Count == 0)
                {
                    signal.WriteLog("No base signal found!");

                    if (signal.SignalProperties != null)
                    {
                        // This result is discarded, so only the VIDEO properties decide the range
                        // and rate of the generated frames.
                        Valid(signal, SignalType.GPS);
                        var videoSignalProperties = Valid(signal, SignalType.VIDEO);
                        Process(signal, videoSignalProperties);
                    }
                }
                else
                {
                    signal.WriteLog("Base signal found!, Select different GrabberStamp view");
                    signal.ComparableFrameIdentifier = new Multiplexing.GrabberStampView();
                    Multiplexing.ComparableFrameConverter.Convert(signal.ComparableFrameIdentifier, signal.Frames);
                }
            }

            // This runs even when no timestamp signals were found, so the frame identifier is
            // always replaced before multiplexing.
            signal.ComparableFrameIdentifier = new Multiplexing.GrabberStampView();

            foreach (var videoName in videoNames)
            {
                // Each marked stream is flagged so the Multiplexer merges its entries into the
                // frames.
                signal.SignalProperties[videoName].ToBeMuxed = true;
            }

            // Resort the frames
            new Multiplexer().Process(signal);
        }

        /// <summary>
        /// Uses Datetime and adds it as frames.
        /// </summary>
        private void Process(Interfaces.Signals.ITelvirenRawSignal signal, Dictionary<String, ISignalProperties> signals)
        {
            // The range covers every valid video stream, from the earliest Begin to the latest
            // End. Without a valid stream no frames are generated.
            if (signals.Count == 0)
                return;
            DateTime start = signals.Select(x => x.Value.Begin).Min();
            DateTime stop = signals.Select(x => x.Value.End).Max();
            // The fastest stream sets the rate. For example, 25 Hz with a multiplier of 2 gives 50
            // Hz.
            Double Hz = signals.Select(x => x.Value.Hz).Max() * _freqMultiplier;
            GenerateSignal(signal, start, stop, Hz);
        }

        void GenerateSignal(Interfaces.Signals.ITelvirenRawSignal signal, DateTime start, DateTime stop, double Hz)
        {
            signal.Begin = start;
            signal.End = stop;

            signal.Frames = new List<ICompareableFrame>();
            // The period is rounded up to whole milliseconds, so 50 Hz gives 20 ms and 30 Hz gives
            // 34 ms rather than 33.3 ms. A Hz above 1000 gives a 1 ms step. A step of zero would
            // never end the loop.
            TimeSpan step = new TimeSpan(0, 0, 0, 0, (int)System.Math.Ceiling(1000 / Hz));
            DateTime timestamp = start;
            // The bound is inclusive, so a frame lands on stop whenever the range is a whole
            // number of steps.
            while (timestamp <= stop)
            {
                signal.Frames.Add(signal.ComparableFrameProvider.NewComparableFrame(timestamp));
                timestamp += step;
            }
        }

        /// <summary>
        /// Valid by removing invalided signal properties.
        /// Returns a dictionary of them.
        /// Invalides means in order of unimportance.
        /// 1. No or incorrect begin and end datetime
        /// 3. No Hz
        /// </summary>
        /// <param name="signal">signal description</param>
        /// <param name="type">type of signal report, i.e. video or gps</param>
        private Dictionary<String, ISignalProperties> Valid(Interfaces.Signals.ITelvirenRawSignal signal, SignalType type)
        {
            var signals = signal.SignalProperties.Where(x => x.Value.Type.Contains(type));

            // Streams with a zero Hz, or an unset Begin or End, are dropped because they cannot
            // place frames in time.
            var valid = signals.Where(x => 0 != x.Value.Hz && x.Value.Begin != DateTime.MinValue
                  && x.Value.End != DateTime.MinValue);

            return valid.ToDictionary(x => x.Key, x => x.Value);
        }
    }
}
