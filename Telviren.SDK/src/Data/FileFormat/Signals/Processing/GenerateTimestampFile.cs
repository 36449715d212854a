/*
 * Writes plain-text exports next to a recording: one comma-separated .signal file per index signal
 * and, optionally, a file with one start time per frame. Parse turns a generate-timestamp-file
 * configuration line into the WriteTimestamps flag and the file name that Process later reads.
 * Process keeps the signal in a field because WriteSignal builds its output paths from the
 * recording path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Data.FileFormat.Signals.Processing;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public class GenerateTimestampFile : IVisitorSignalProcessing
    {
        private ITelvirenRawSignal _signal;
        private FileInfo _timestampFile;

        public void Process(ITelvirenRawSignal signal)
        {
            _signal = signal;

            // When the configuration contents contain generate-coordinates-file, only the .signal
            // files are written and the timestamp settings are ignored.
            if (signal.FrameBuilderConfiguration.ConfigurationContents != null && signal.FrameBuilderConfiguration.ConfigurationContents.Contains("generate-coordinates-file" ) )
            {
                foreach (var sign in signal.SignalCollection)
                {
                    WriteSignal(sign);
                }
            }
            else
            {
                if (!signal.FrameBuilderConfiguration.WriteTimestamps) return;


                signal.WriteLog("Writing timestamps to: " + signal.FrameBuilderConfiguration.TimestampFile);
                var w = new StreamWriter(Path.Combine(_signal.RecordingInfo.Path, _signal.FrameBuilderConfiguration.TimestampFile));
                // Every entry is cast to ProtobufIndexEntry. The query is lazy and runs as the
                // loop below reaches each frame.
                var frames = signal.Frames.Select(x => x.Entries).Select(x => x.Cast<ProtobufIndexEntry>().ToList());
                foreach (var sign in signal.SignalCollection)
                {
                    WriteSignal(sign);
                }

                // determine start of each frame
                foreach (var frame in frames)
                {
                    // Any exception for a frame, such as Min on a frame with no entries, is
                    // swallowed and that frame writes no line. The output can therefore have fewer
                    // lines than there are frames.
                    try
                    {
                        List<ulong> start = new List<ulong>();
                        foreach (var entry in frame)
                        {
                            // Takes the first Pts-format time of each entry; the frame's start is
                            // the smallest of these.
                            start.Add(entry.Times.Select(x => x.Value).Where(x => x.Format == Time.TimeFormat.Pts).FirstOrDefault().Stamp);
                        }
                        ulong pts = start.Min();
                        // The stamp is split by one million into whole seconds and a six-digit
                        // remainder. Example: 3723000123 gives secs 3723 and msecs 123, so the
                        // line reads 01:02:03.000123. Only the time of day is written, so the date
                        // part is dropped.
                        var secs = pts/1000000;
                        var msecs = pts%1000000;

                        var date = FromUnixTime((long) secs);

                        w.WriteLine(string.Format("{0}.{1:D6}", date.TimeOfDay, msecs));
                    }
                    catch (Exception)
                    {

                    }
                }

                w.Close();
            }
        }

        /// <summary>
        /// Each ProtobufIndexEntry becomes one line: its time stamps, then every coordinate of
        /// every message data item passed through Transform, all joined by commas. Other entry
        /// types are skipped. An existing file with the same name is overwritten.
        /// </summary>
        private void WriteSignal(IIndexSignal sign)
        {
            using (var w = new StreamWriter(Path.Combine(_signal.RecordingInfo.Path, sign.Name+".signal")))
            {
                foreach (var indexFileEntry in sign)
                {
                    if (indexFileEntry is ProtobufIndexEntry)
                    {
                        var entry = (ProtobufIndexEntry) indexFileEntry;
                        var list = new List<string>();
                        list.AddRange(entry.Times.Select(x => x.Value.Stamp.ToString()));

                        foreach (var item in entry.Message.Data)
                        {
                            list.AddRange(item.Coordinates.Select(x => Transform(x)));
                        }
                        w.WriteLine(string.Join(",", list));
                    }
                }
            }
        }

        /// <summary>
        /// UTC time coordinates are written as DateTime ticks, which are 100-nanosecond units
        /// counted from DateTime.MinValue. Trigger time coordinates are written as their raw stamp,
        /// and anything else by ToString.
        /// </summary>
        private string Transform(ICoordinate c)
        {
            if (c is IUTCTimeCoordinate)
            {
                return ((IUTCTimeCoordinate) c).UtcDateTime.Ticks.ToString();
            }
            else if (c is ITriggerTimeCoordinate)
            {
                return ((ITriggerTimeCoordinate) c).Stamp.ToString();
            }
            return c.ToString();
        }

        #region Configuration

        /// <summary>
        /// Matches the first item case-insensitively. Exactly two items set the file name; any
        /// other count falls back to timestamps.txt, so extra items are ignored.
        /// </summary>
        internal static void Parse(FrameBuilderConfiguration frameBuilderConfiguration, string[] items)
        {
            if (items[0].ToLower().Equals("generate-timestamp-file"))
            {
                frameBuilderConfiguration.WriteTimestamps = true;

                if (items.Count() == 2)
                {
                    frameBuilderConfiguration.TimestampFile = items[1];
                }
                else
                {
                    frameBuilderConfiguration.TimestampFile = "timestamps.txt";
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Converts seconds since the Unix epoch into a UTC DateTime.
        /// </summary>
        private static DateTime FromUnixTime(long unixTime)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epoch.AddSeconds(unixTime);
        }
    }
}
