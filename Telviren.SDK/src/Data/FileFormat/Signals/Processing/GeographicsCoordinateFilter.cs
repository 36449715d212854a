/*
 * Applies per-device NMEA filtering to a signal's frames and parses the nmeafilter configuration
 * lines that feed it. Process hands the signal's resolver and the NmeaFilter map to a
 * SignalTypeFilter, which does the filtering.
 */
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class GeographicsCoordinateFilter : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            var sig = new SignalTypeFilter()
            {
                SignalResolver = signal.SignalResolver, DeviceGeographics = signal.FrameBuilderConfiguration.NmeaFilter
            };
            sig.GeoGraphic(signal.Frames);
        }

        public static void Parse(IFrameBuilderConfiguration config, string[] values)
        {
            // A line such as nmeafilter dev A B adds A and B to the list under dev. Repeated lines
            // for one device append to its list, duplicates included. A line with only a device
            // name leaves an empty list.
            if (values[0].ToLower().Equals("nmeafilter"))
            {
                if (values != null && values.Count() > 1)
                {
                    var key = values[1]; // should be device name
                    if (!config.NmeaFilter.ContainsKey(key))
                    {
                        config.NmeaFilter.Add(key, new List<string>());
                    }
                    for (int i = 2; i < values.Count(); i++)
                    {
                        config.NmeaFilter[key].Add(values[i]);
                    }
                }
            }
        }
    }
}
