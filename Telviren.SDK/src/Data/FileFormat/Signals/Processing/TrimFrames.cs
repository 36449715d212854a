/*
 * Cuts a signal's frame list to a configured window. Parse fills FrameStartIdx and FrameStopIdx
 * from "framestart" and "framestop" key-value pairs. Process later keeps the frames from the start
 * index up to, but not including, the stop index.
 */
using Telviren.SDK.Interfaces.Signals;
using System;
using System.Linq;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    /// <summary>
    /// Trims the frames of a signal to the configured start and stop index.
    /// </summary>
    public class TrimFrames : IVisitorSignalProcessing
    {
        ///////////////////////////////////////////////////////////////////////
        /// IVisitorSignalProcessing
        ///////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Processing of a signal 
        /// </summary>
        /// <param name="signal"></param>
        public void Process(Interfaces.Signals.ITelvirenRawSignal signal)
        {
            int start = signal.FrameBuilderConfiguration.FrameStartIdx;
            // A stop of -1 means the end of the list. For example, start 10 and stop 25 keep
            // frames 10 to 24, which is 15 frames.
            int stop = (signal.FrameBuilderConfiguration.FrameStopIdx == -1 ? signal.Frames.Count : signal.FrameBuilderConfiguration.FrameStopIdx);
            signal.LogWriter.WriteLine("Recording-frames  start:" + start + "stop: " + stop);

            // A negative start, or a stop that is not above start, leaves the frames untouched. A
            // stop past Count keeps only the frames that remain.
            if ( start >= 0 && stop > 0 && stop > start )
                signal.Frames = signal.Frames.Skip(start).Take(stop - start).ToList();
        }


        internal static void Parse(FrameBuilderConfiguration frameBuilderConfiguration, String[] items)
        {
            // Items are ignored unless there are exactly two. Keys are case-sensitive, and a value
            // that does not parse leaves the setting unchanged.
            if (items.Count() == 2)
            {
                Int32 v;
                if (items[0].Equals("framestart") && Int32.TryParse(items[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out v))
                {
                    frameBuilderConfiguration.FrameStartIdx = v;
                }
                if (items[0].Equals("framestop") && Int32.TryParse(items[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out v))
                {
                    frameBuilderConfiguration.FrameStopIdx = v;
                }
            }
       }
    }
}
