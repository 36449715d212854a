/*
 * Writes signals.csv into the recording folder, replacing any existing file. The report has three
 * sections separated by blank lines: a summary row per signal, a warning list of frames where a
 * signal does not appear exactly once, and a matrix of entry counts per frame and signal. It reads
 * SignalProperties and Frames, so both must already be filled. The last two sections cover only
 * signals that have a property record.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Signals;

#endregion

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class SignalStatistics : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            StreamWriter writer = new StreamWriter(Path.Combine(signal.RecordingInfo.Path, "signals.csv"));
            // After Hz, each of the signal's types gets its own column. A row can therefore run
            // past the Resolved header when a signal has several types.
            writer.WriteLine("Name, Count, Muxed, Error, BeforeSignal, MuxType, Begin, End, Hz, Resolved");

            foreach (var s in signal.SignalCollection)
            {
                writer.Write(s.Name + " , " + s.Count() + ",");

                // Signals without properties, such as those dropped for having no entries, get
                // only name and count on their row.
                if (signal.SignalProperties.ContainsKey(s.Name))
                {
                    ISignalProperties prop = signal.SignalProperties[s.Name];

                    writer.Write(prop.MuxedCount + "," + prop.ComparableErr + ",");
                    writer.Write(prop.BeforeSignal + "," + prop.MuxingType + ",");
                    writer.Write(prop.Begin + "," + prop.End + "," + prop.Hz);
                    foreach (var type in prop.Type)
                    {
                        writer.Write("," + type);
                    }
                }

                writer.Write(Environment.NewLine);
            }

            writer.WriteLine();

            writer.WriteLine("Warning list");
            writer.WriteLine("Name, num entries (!= 1), Frame Index, num Repaired ");

            foreach (var sig in signal.SignalCollection)
            {
                if (signal.SignalProperties.ContainsKey(sig.Name))
                {
                    for (int i = 0; i != signal.Frames.Count; i++)
                    {
                        var frame = signal.Frames[i];
                        var ent = frame.Entries;
                        // A count of 0 means the signal is missing from the frame, and 2 or more
                        // means duplicates. For example, two entries in frame 5 give the row:
                        // name, 2, 5, Repaired value.
                        int count = ent.Count(y => y.Device == sig.Name);
                        if (count != 1)
                        {
                            writer.WriteLine(sig.Name + " , " + count + ", " + i + ", " + signal.SignalProperties[sig.Name].Repaired);
                        }
                    }
                }
            }

            writer.WriteLine();
            writer.Write("comparer, total");
            foreach (var s in signal.SignalCollection)
            {
                // This filter matches the one in the row loop below, so the header and the count
                // columns stay aligned.
                if (signal.SignalProperties.ContainsKey(s.Name))
                {
                    writer.Write(",");
                    writer.Write(s.Name);
                }
            }

            writer.Write(Environment.NewLine);

            foreach (var f in signal.Frames)
            {
                writer.Write(f.Comparer);
                writer.Write(",");
                // The total includes entries from signals left out of the columns, so it can
                // exceed the sum of the row.
                writer.Write(f.Entries.Count());
                foreach (var s in signal.SignalCollection)
                {
                    if (signal.SignalProperties.ContainsKey(s.Name))
                    {
                        var total = f.Entries.Count(x => x.Device == s.Name);
                        writer.Write(",");
                        writer.Write(total);
                    }
                }

                writer.Write(Environment.NewLine);
            }

            writer.Close();
        }
    }
}
