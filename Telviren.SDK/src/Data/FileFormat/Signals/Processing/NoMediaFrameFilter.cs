/*
 * Keeps only frames holding at least one entry from a device typed VIDEO or AUDIO in
 * SignalProperties, with no configuration switch.
 */
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class NoMediaFrameFilter : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            var mediaDevices = signal.SignalProperties
                .Where(x => x.Value.Type.Contains(SignalType.VIDEO) || x.Value.Type.Contains(SignalType.AUDIO))
                .Select(x => x.Key).ToList();

            // With no video or audio device, every frame is removed.
            signal.Frames.RemoveAll(x => !HasMedia(mediaDevices, x));
        }

        public bool HasMedia(List<string> media, ICompareableFrame frame)
        {
            return frame.Entries.Any(x => media.Contains(x.Device));
        }
    }
}
