/*
 * Builds the signal's frame list from its hardware clocks when the configuration's Tag is
 * non-null, treating that Tag as a HardwareClockContext. The frame count comes from the leading
 * clock's time count plus its missing indices. GenerateXFrames creates that many empty frames, and
 * MultiplexByOffset then places each clock's protobuf index entries into frames shifted by that
 * clock's discrete shift. Process sets the _ctx and _signal fields both methods read. The
 * frame-to-time maps that MultiplexByOffset returns are written out as CSV files and a MATLAB plot
 * script only when the Matlab flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class HardwareClockMuxing : IVisitorSignalProcessing
    {

        private HardwareClockContext _ctx = null;
        private ITelvirenRawSignal _signal;

        public void Process(ITelvirenRawSignal signal)
        {

            _signal = signal;

            if (signal.FrameBuilderConfiguration.Tag == null)
            {
                return;
            }

            // A non-null Tag that is not a HardwareClockContext makes this cast throw
            // InvalidCastException.
            _ctx = (HardwareClockContext)signal.FrameBuilderConfiguration.Tag;

            KeyValuePair<string, IHardwareClock> visitClock = _ctx.HardwareClocks.Where(x => x.Value.Leading).FirstOrDefault();
            // For example, 100 times and 4 missing indices give 104 frames; MissingIndices must
            // hold the leading clock's key.
            int size = visitClock.Value.Time.Count() + _ctx.MissingIndices[visitClock.Key].Count();

            GenerateXFrames(size);

            Dictionary<string, Dictionary<int, UInt64>> MultiplexedFramesByIndexWithOffset = MultiplexByOffset();

            if (signal.FrameBuilderConfiguration.Matlab)
            {
                WriteMatlabMuxing(MultiplexedFramesByIndexWithOffset);
            }
        }

        public void GenerateXFrames(int size)
        {
            // Replaces any existing frame list; frames are numbered 0 to size - 1, and size 0
            // yields an empty list.
            _signal.Frames = new List<ICompareableFrame>();
            for (int i = 0; i != size; ++i)
            {
                _signal.Frames.Add(_signal.ComparableFrameProvider.NewComparableFrame(i));
            }
        }

        /// <summary>
        /// multiplexes frames by their offset.
        /// 
        /// </summary>
        public Dictionary<string, Dictionary<int, UInt64>> MultiplexByOffset()
        {
            Dictionary<string, Dictionary<int, UInt64>> MultiplexedFramesByIndexWithOffset = new Dictionary<string, Dictionary<int, UInt64>>();
            List<ICompareableFrame> frames = _signal.Frames;

            foreach (KeyValuePair<string, IHardwareClock> kvp in _ctx.HardwareClocks)
            {
                MultiplexedFramesByIndexWithOffset.Add(kvp.Key, new Dictionary<int, UInt64>());
                Dictionary<int, UInt64> mfk = MultiplexedFramesByIndexWithOffset[kvp.Key];

                List<IHardwareTime> times = kvp.Value.Time;
                // DiscreteShift must contain every clock's key; the shift moves time i to frame i
                // + offset.
                int offset = _ctx.DiscreteShift[kvp.Key];

                for (int i = 0; i != times.Count(); ++i)
                {
                    IHardwareTime x = times[i];
                    var p = x.Tag as ProtobufIndexEntry;

                    // Times whose Tag is not a ProtobufIndexEntry still use up their index i but
                    // are placed in no frame and get no time entry.
                    if (p != null)
                    {
                        int index = i + offset;
                        // Shifted indices outside the frame list are dropped: with offset -2, i =
                        // 0 maps to -2 and is skipped, while i = 5 lands in frame 3.
                        if (index >= 0 && index < frames.Count())
                        {
                            frames[index].Add(p);
                            mfk[index] = x.Time; // store time.
                        }
                    }
                }
            }

            return MultiplexedFramesByIndexWithOffset;
        }


        /// <summary>
        /// write matlab files to display
        /// 1) write multiplexed frame. Each time series has its multiplexed index associated with it.
        /// 2) write the combinded structure composed of all the frame/clock pairs.
        /// </summary>
        private void WriteMatlabMuxing(Dictionary<string, Dictionary<int, UInt64>> MF)
        {
            foreach (KeyValuePair<string, Dictionary<int, UInt64>> kvp in MF)
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<int, UInt64> analogFrame in kvp.Value)
                {
                    // Each CSV row is the frame index followed by the clock time, the two columns
                    // DisplayFrames plots against each other.
                    sb.AppendLine(analogFrame.Key + ", " + analogFrame.Value);
                }
                Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Utils.WriteToFile(_ctx.HardwareDir, sb.ToString(), kvp.Key, "frame", ".csv");
            }

            Telviren.SDK.Data.FileFormat.Signals.Processing.HardwareClock.Utils.WriteToFile(_ctx.HardwareDir, DisplayFrames(), "frames.m", "", "");
        }

        private string DisplayFrames()
        {
            StringBuilder sb = new StringBuilder();

            foreach (KeyValuePair<string, IHardwareClock> kvp in _ctx.HardwareClocks)
            {
                // The script expects each clock's CSV as frame<key>.csv, loads it into a variable
                // named by the key, and the legend follows the same HardwareClocks order the plots
                // use.
                sb.AppendLine(kvp.Key + "= csvread('frame" + kvp.Key + ".csv');");
            }
            sb.AppendLine("");


            foreach (KeyValuePair<string, IHardwareClock> kvp in _ctx.HardwareClocks)
            {
                sb.AppendLine("hold on;");
                sb.AppendLine("plot(" + kvp.Key + "(:,1)," + kvp.Key + "(:,2));");
            }
            sb.AppendLine("");


            string style = "legend(" + string.Join(",", _ctx.HardwareClocks.Select(x => "'" + x.Key + "'")) + ");";
            sb.AppendLine(style);
            sb.AppendLine("hold off;");
            return sb.ToString();
        }
    }
}
