/*
 * Copies chosen slices of a recording into a new recording. The constructor parses range strings
 * given either as percentages of the recording's index entries or as time-of-day pairs. Execute
 * loads the index entries of every stream in the input recording and opens one writer per stream
 * in the output recording. For each range it copies every stream's samples whose time of day falls
 * within it, reading each sample from the stream's .dat file at the offset its index entry holds.
 * All ranges append to the same writers, which are disposed after the last range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.FileFormat.Protobuf;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;
using Telviren.SDK.ProtocolBuffers;

using ProtoBuf;

namespace StreamTools
{
    internal class Sample : OperationBase, IOperation
    {
        /// <summary>
        /// Each entry has either the fraction pair or the time pair set; strings that match neither
        /// form are dropped during parsing.
        /// </summary>
        private List<Range> Ranges { get; set; }
        private string Input { get; set; }
        private string Output { get; set; }

        public Sample(string input, string output, IEnumerable<string> ranges)
        {
            Input = input;
            Output = output;
            Ranges = ParseRanges(ranges).ToList();
        }

        private IEnumerable<Range> ParseRanges(IEnumerable<string> ranges)
        {
            // Matches forms such as "10%-25.5%"; each number is divided by 100, giving Start 0.1
            // and End 0.255.
            var regex = new Regex(@"^([-+]?[0-9]*\.?[0-9]+)%-([-+]?[0-9]*\.?[0-9]+)%$", RegexOptions.Compiled);
            foreach (string s in ranges)
            {
                Match match = regex.Match(s);
                if (match.Success)
                {
                    yield return new Range
                    {
                        Start = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture)/100,
                        End = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture)/100
                    };
                }
                else
                {
                    // Fallback form is "hh:mm:ss-hh:mm:ss"; a string that splits into other than
                    // two parts, or whose halves fail TimeSpan.TryParse, yields no range.
                    string[] split = s.Split('-');
                    TimeSpan timeStart;
                    TimeSpan timeEnd;

                    if (split.Length == 2 && TimeSpan.TryParse(split[0], out timeStart) && TimeSpan.TryParse(split[1], out timeEnd))
                    {
                        yield return new Range {StartTime = timeStart, EndTime = timeEnd};
                    }
                }
            }
        }

        public void Execute()
        {
            List<string> streamNames = GetStreamNamesFromRecording(Input).ToList();
            // Index files sit beside the data files in the input directory, one "<stream>.idx" per
            // stream.
            List<string> indexFiles = streamNames.Select(x => Path.Combine(Input, x + ".idx")).ToList();
            List<IndexEntryFromFile> indices = FetchAllIndexEntries(indexFiles);
            List<IndexEntryFromFile> sorted = SortIndexEntries(indices, false);
            List<IMessage> messages = sorted.Select(x => MessageTransformFactory.TransformMessage(x.IndexEntry)).ToList();
            // An empty recording produces no output and creates no writer.
            if (!messages.Any())
            {
                return;
            }

            DateTime firstTime = GetTimeForIndexEntry(indices[0].IndexEntry);
            firstTime.ToLocalTime();

            DirectoryInfo outputDir = new DirectoryInfo(Output);
            // The output path is split into parent directory and final name for the writer.
            RecordingWriter writer = new RecordingWriter(outputDir.Parent.FullName, outputDir.Name);
            Dictionary<string, ProtobufRecordingStreamWriter> streamWriters = new Dictionary<string, ProtobufRecordingStreamWriter>();
            // Writers are created once, before the range loop, so every range appends to the same
            // per-stream output.
            foreach(string streamName in streamNames)
            {
                ProtobufRecordingStreamWriter streamWriter = (ProtobufRecordingStreamWriter)writer.GetStreamWriter(streamName);
                streamWriters[streamName] = streamWriter;
            }

            // Keys are index file names without extension, which equal the stream names used to
            // build the paths above, so the lookup by stream name below matches.
            Dictionary<string, List<IndexEntry>> indexEntries = indices.GroupBy(x => Path.GetFileNameWithoutExtension(x.Path)).ToDictionary(x => x.Key, x => x.Select(y => y.IndexEntry).ToList());
            
            foreach (Range range in Ranges)
            {
                int startIndex = 0;
                int endIndex = indices.Count - 1;
                TimeSpan rangeStartTime = new TimeSpan();
                TimeSpan rangeEndTime = new TimeSpan();

                // Percentage ranges are converted to times: with 1000 entries, 10%-20% picks
                // indices 100 and 200 and uses those messages' times of day; End is clamped to the
                // last index, so 100% picks index 999.
                if (range.Start != null && range.End != null)
                {
                    startIndex = (int) Math.Floor(indices.Count*range.Start.Value);
                    endIndex = Math.Min((int) Math.Floor(indices.Count*range.End.Value), indices.Count - 1);
                    rangeStartTime = GetTime(messages[startIndex]).TimeOfDay;
                    rangeEndTime = GetTime(messages[endIndex]).TimeOfDay;

                    Console.WriteLine("Processing {0}% --> {1}% ({2} --> {3})", (int)(range.Start*100), (int)(range.End*100), rangeStartTime, rangeEndTime);
                }
                else if (range.StartTime != null && range.EndTime != null)
                {
                    rangeStartTime = range.StartTime.Value;
                    rangeEndTime = range.EndTime.Value;

                    Console.WriteLine("Processing {0} --> {1}", rangeStartTime, rangeEndTime);
                }
                else
                {
                    // A range with neither pair complete is skipped.
                    continue;
                }
                
                foreach (string streamName in streamNames)
                {
                    WriteStream(streamName, streamWriters[streamName], indexEntries[streamName], rangeStartTime, rangeEndTime);
                }
            }

            foreach (ProtobufRecordingStreamWriter streamWriter in streamWriters.Values)
            {
                streamWriter.Dispose();
            }
        }

        /// <summary>
        /// Walks forward from startIndex while the distance to the target time shrinks and returns
        /// the entry just before it grows, i.e. the first local minimum; returns -1 if the distance
        /// never grows.
        /// </summary>
        private int FindIndex(List<IndexEntryFromFile> entries, TimeSpan time, int startIndex)
        {
            TimeSpan minDiff = TimeSpan.MaxValue;
            for (int i = Math.Max(startIndex, 0); i < entries.Count; i++)
            {
                TimeSpan diff = (GetTime(entries[i].IndexEntry).TimeOfDay - time).Duration();
                if (diff > minDiff)
                {
                    return i - 1;
                }
                minDiff = diff;
            }
            return -1;
        }

        private void WriteStream(string streamName, ProtobufRecordingStreamWriter streamWriter, List<IndexEntry> indexEntries, TimeSpan rangeStartTime, TimeSpan rangeEndTime)
        {
            Console.WriteLine("Writing {0}", streamName);
            // Only the time of day is compared, so the date part of each entry is ignored; the
            // interval is start-inclusive and end-exclusive.
            List<IndexEntry> relevant = indexEntries.Where(x => { DateTime dt = GetTime(x); return dt.TimeOfDay >= rangeStartTime && GetTime(x).TimeOfDay < rangeEndTime; }).ToList();

            // FileShare.ReadWrite lets the data file be read while another process still has it
            // open for writing.
            using (Stream inputData = File.Open(Path.Combine(Input, streamName + ".dat"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                for (int i = 0; i < relevant.Count; i++)
                {
                    IndexEntry entry = relevant[i];
                    
                    TimeSpan currentTime = GetTime(entry).TimeOfDay;
                    if (currentTime >= rangeStartTime && currentTime <= rangeEndTime)
                    {
                        inputData.Seek((long)entry.Offset, SeekOrigin.Begin);
                        // Each sample is a Fixed32 length-prefixed BaseType at the offset stored
                        // in the index.
                        BaseType baseType = Serializer.DeserializeWithLengthPrefix<BaseType>(inputData, PrefixStyle.Fixed32);
                        streamWriter.Write(baseType);
                    }
                    // The carriage return rewrites the same console line with the fraction done.
                    Console.Write("\r{0:0.00%}", (double) i/relevant.Count);
                }
                Console.Write("\r{0:0.00%}", 1.0);
                Console.WriteLine();
            }
        }

        /// <summary>
        /// Holds one requested slice, either as fractions of the entry count or as times of day.
        /// </summary>
        private class Range
        {
            public double? Start { get; set; }
            public double? End { get; set; }

            public TimeSpan? StartTime { get; set; }
            public TimeSpan? EndTime { get; set; }
        }
    }
}
