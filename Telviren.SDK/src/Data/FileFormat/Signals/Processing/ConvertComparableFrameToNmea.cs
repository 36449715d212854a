namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Signals;

    /// <summary>
    /// Class Convertcomparableframetonmea.
    /// </summary>
    /// <seealso cref="IVisitorSignalProcessing" />
    public class ConvertComparableFrameToNmea : IVisitorSignalProcessing
    {
        /// <summary>
        /// Process the specified signal.
        /// </summary>
        public void Process(ITelvirenRawSignal signal)
        {
            // Collects the names of all signals multiplexed as NMEA; with none, the frames are
            // left untouched.
            List<string> nmeaNames = signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.NMEA)
                                                            .Select(x => x.Key)
                                                            .ToList();

            if (nmeaNames.Count > 0)
            {
                // do it
                bool result = ComparableFrameConverter.ConvertSingleMatch(new SystemNmeaView(true), signal.Frames, nmeaNames);

                // do fallback if required
                if (result == false)
                {
                    // The first-match conversion only runs when the stricter single-match
                    // conversion reports failure.
                    result = ComparableFrameConverter.ConvertFirstMatch(new SystemNmeaView(true), signal.Frames, nmeaNames);
                }

                // did we have no success? shame on us
                if (result == false)
                {
                    // The failure is expected in some recordings, so it is only logged in verbose
                    // mode.
                    if (signal.FrameBuilderConfiguration.Verbose)
                    {
                        signal.LogWriter.WriteLine("ConvertComparableFrameToNmea could not be performed, is not always an error.");
                        signal.LogWriter.WriteLine("All NMEA types will be ignored/reset");
                    }

                    // turn off the NMEA as signal, seems we where not able to match convert
                    foreach (var item in signal.SignalProperties.Where(x => x.Value.MuxingType == FrameType.NMEA))
                    {
                        // Marking the signals IGNORED stops later steps from treating frames that
                        // were never converted as NMEA.
                        item.Value.MuxingType = FrameType.IGNORED;
                    }
                }
            }
        }
    }
}
