/*
 * Sets each frame's Comparer to the average GrabberStamp time of that frame's entries.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    using System;
    using System.CodeDom.Compiler;
    using System.Linq;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Signals;

    /// <summary>
    /// Class Convertframecomparertoaveragegrabberstamps.
    /// </summary>
    /// <seealso cref="IVisitorSignalProcessing" />
    public class ConvertFrameComparerToAverageGrabberStamp : IVisitorSignalProcessing
    {
        /// <summary>
        /// Process the specified signal.
        /// </summary>
        /// <param name="signal">The signal.</param>
        public void Process(ITelvirenRawSignal signal)
        {
            // A null frame list leaves the signal unchanged.
            if (signal.Frames != null)
            {
                // Ticks are summed as decimal so large sums cannot overflow a long. Math.Max gives
                // an empty frame 0 ticks instead of a division by zero. Ticks 100 and 301 give
                // 200.5, which the long cast truncates to 200.
                signal.Frames.ForEach(x => 
                    x.Comparer = new DateTime((long)(x.Entries.Sum(y => (decimal)y.GrabberStamp.Ticks) / Math.Max(1, x.Entries.Count()))));
            }
        }
    }
}
