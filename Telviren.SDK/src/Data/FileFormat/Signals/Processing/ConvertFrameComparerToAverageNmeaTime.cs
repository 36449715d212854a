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
                    // This takes the mean of the NMEA identifiers (0 for a frame without entries);
                    // the cast throws if Identifier returns something that is not a double.
                    x.Comparer = x.Entries.Select(y => (double)viewer.Identifier(y)).DefaultIfEmpty().Average();
                });
            }
        }
    }
}
