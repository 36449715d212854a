using Telviren.SDK.Interfaces.Signals;
using System;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Signals.Multiplexing;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    /// <summary>
    /// Switches frame identification to grabber stamps and runs the multiplexer for each stream
    /// named in the ForceRemux setting.
    /// </summary>
    public class ForceRemuxSignal: IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            if(signal.FrameBuilderConfiguration.ForceRemux != null && signal.FrameBuilderConfiguration.ForceRemux.Count > 0)
            {
                var config = signal.FrameBuilderConfiguration;
                signal.ComparableFrameIdentifier = new GrabberStampView();
                foreach (var prop in signal.SignalProperties)
                {
                    // Check if the signal should be remuxed
                    if (config.ForceRemux.Contains(prop.Key))
                    {
                        // The flag is set before the multiplexer runs, so each run also includes
                        // the streams flagged on earlier passes.
                        signal.SignalProperties[prop.Key].ToBeMuxed = true;
                        var multi = new Multiplexer();
                        multi.Process(signal); // run the multiplexer once
                    } // -- end check if stream is to be muxed
                }
            }
        }

        /// <summary>
        /// This mehtod with parse the forceremux command fot the hcf file
        /// </summary>
        /// <param name="config">The configuration object</param>
        /// <param name="items">the items to parse</param>
        public static void Parse(IFrameBuilderConfiguration config, string[] items)
        {
            // Matches "forceremux" in any letter case and needs at least one stream name after it;
            // names are stored as given.
            if(items.Count() > 1 && items[0].ToLower().Equals("forceremux"))
            {
                for (var x = 1; x != items.Count(); x++)
                {
                    config.ForceRemux.Add(items[x]); //add stream names that should be considered to be remuxed
                }
            }
        }

    }
}
