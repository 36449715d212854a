/*
 * Drops every frame that has no entry from a GPS device, but only when the configuration's
 * RemoveAllProtobufWithoutOriginalGps flag is set. Parse is what sets that flag from a
 * configuration item.
 */
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    /// <summary>
    /// Removes frames without original GPS.
    /// </summary>
    public class NoGpsFrameFilter : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            if (!signal.FrameBuilderConfiguration.RemoveAllProtobufWithoutOriginalGps)
            {
                return;
            }

            signal.WriteLog("[NoGpsFrameFilter] ACTIVE");

            // GPS devices are the SignalProperties keys whose Type includes GPS. HasMedia matches
            // these names against each frame entry's Device.
            var gpsDevices = signal.SignalProperties
                .Where(x => x.Value.Type.Contains(SignalType.GPS))
                .Select(x => x.Key).ToList();

            // If no device is typed GPS, the list is empty, HasMedia is false for every frame, and
            // all frames are removed.
            signal.Frames.RemoveAll(x => !HasMedia(gpsDevices, x));
        }

        public bool HasMedia(List<string> media, ICompareableFrame frame)
        {
            return frame.Entries.Any(x => media.Contains(x.Device));
        }

        internal static void Parse(FrameBuilderConfiguration frameBuilderConfiguration, string[] items)
        {
            // Only the first item is checked, without regard to case. A null or empty array leaves
            // the flag unchanged.
            if (items != null && items.Length > 0 && items[0].ToLower().Equals("nogpsfilter"))
            {
                frameBuilderConfiguration.RemoveAllProtobufWithoutOriginalGps = true;
            }
        }
    }
}
