/*
 * When the OneImagePerFrame option is set, keeps only the first entry of each video device in
 * every frame, in entry order, and removes the later ones. Each removed entry is logged with its
 * frame position, device and GrabberStamp. Parse turns the option on from a configuration item.
 */
using System.Linq;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Repairing
{
    public class RepairOneImagePerFrame : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            if (signal.FrameBuilderConfiguration.OneImagePerFrame)
            {
                {
                    var imageNames = signal.SignalProperties.Where(x => x.Value.Type.Contains(SignalType.VIDEO)).Select(x => x.Key).ToList();
                    var frames     = signal.Frames;
                    var length     = 0;

                    foreach (var frame in frames)
                    {
                        length++;
                        // imageSet holds the devices already seen in this frame; each later entry
                        // of such a device goes into list for removal.
                        var imageSet = new System.Collections.Generic.HashSet<string>();
                        var list = new System.Collections.Generic.List<Interfaces.IIndexFileEntry>();
                        foreach (var imageEntry in frame.Entries.Where(x => imageNames.Contains(x.Device)))
                        {
                            if (imageSet.Contains(imageEntry.Device))
                            {
                                list.Add(imageEntry);
                            }
                            else
                            {
                                imageSet.Add(imageEntry.Device);
                            }
                        }

                        if (list.Any())
                        {
                            foreach (var item in list)
                            {
                                // length is the 1-based position of the current frame.
                                signal.LogWriter.WriteLine("RepairOneImagePerFrame (not end frame)" + length + " " + item.Device + " " + item.GrabberStamp );
                            }
                        }

                        // Removal waits until the scan ends, so frame.Entries is not changed while
                        // it is being enumerated.
                        list.ForEach(x => frame.Remove(x));
                    }
                }
            }
        }

        public static void Parse(IFrameBuilderConfiguration config, string[] items)
        {
            // Only turns the option on; any other item leaves it as it was. items needs at least
            // one element, or the index throws.
            if (items[0].ToLower().Equals("oneimageperframe"))
            {
                config.OneImagePerFrame = true;
            }
        }
    }
}
