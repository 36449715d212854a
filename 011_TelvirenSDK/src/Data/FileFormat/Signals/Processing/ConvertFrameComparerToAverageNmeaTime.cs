using System;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    /// <summary>
    /// Class Convertframecomparertoaveragenmeatimes.
    /// </summary>
    /// <seealso cref="IVisitorSignalProcessing" />
    public class ConvertFrameComparerToAverageNmeaTime : IVisitorSignalProcessing
    {
        /// <summary>
        /// Process the specified signal.
        /// </summary>
        /// <param name="signal">The signal.</param>
        public void Process(ITelvirenRawSignal signal)
        {
            var viewer = new SystemNmeaView();

            if (signal.Frames != null)
            {
                signal.Frames.ForEach(x =>
                {
                    // This takes the sum of the NMEA identifiers, not their mean, so frames with
                    // different entry counts are ranked differently; the cast throws if Identifier
                    // returns something that is not a double.
                    x.Comparer = (IComparable)x.Entries.Sum(y => (double)viewer.Identifier(y));
                });
            }
        }
    }
}
