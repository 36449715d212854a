/*
 * Shared helpers for the operations. They read length-prefixed protobuf files lazily, take
 * timestamps from index entries and list stream names in a recording directory. They also sort
 * index entries by time with an optional consecutiveness check, and match recording frames to
 * index file entries. Subclasses call FetchStream and GetTime directly. GetFrames combines the SDK
 * Recording with its index file reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.ProtocolBuffers;
using ProtoBuf;
using Telviren.SDK.Messages;
using Telviren.SDK.Data;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace StreamTools {

    internal class OperationBase {

        protected List<IndexEntryFromFile> FetchAllIndexEntries(IEnumerable<string> paths) {
            List<IndexEntryFromFile> entries = new List<IndexEntryFromFile>();
            foreach (var inputFile in paths) {
                // Each entry is tagged with its source path so SortIndexEntries can check how the
                // streams interleave.
                entries.AddRange(FetchStream<IndexEntry>(inputFile, PrefixStyle.Base128).Select(x => new IndexEntryFromFile(x, inputFile)));
            }

            return entries;
        }

        /// <summary>
        /// As an iterator, the file is opened only when enumeration starts, and the finally closes
        /// it when enumeration ends or is disposed early. A record that fails to deserialize
        /// silently ends the sequence, so a truncated tail is dropped.
        /// </summary>
        protected IEnumerable<T> FetchStream<T>(string inputFile, PrefixStyle prefixStyle) {
            var inputStream = File.Open(inputFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try {
                while(inputStream.Position < inputStream.Length && inputStream.CanRead) {
                    T obj = default(T);
                    try {
                        obj = Serializer.DeserializeWithLengthPrefix<T>(inputStream, prefixStyle);
                    } catch {
                        break;
                    }

                    yield return obj;
                }
            } finally {
                inputStream.Close();
                inputStream.Dispose();
            }
        }

        /// <summary>
        /// Returns the time as UTC, unlike GetTime, and First throws if the message has no UTC time
        /// coordinate.
        /// </summary>
        protected DateTime GetTimeForIndexEntry(IndexEntry indexEntry) {
            var message = MessageTransformFactory.TransformMessage(indexEntry);
            var timeCoordinate = message.Coordinates.OfType<IUTCTimeCoordinate>().First();
            return timeCoordinate.UtcDateTime;
        }

        /// <summary>
        /// Yields the names of the ".idx" files without extension, and nothing at all for a missing
        /// directory.
        /// </summary>
        protected IEnumerable<string> GetStreamNamesFromRecording(string recordingPath) {
            DirectoryInfo directory = new DirectoryInfo(recordingPath);
            if (!directory.Exists) {
                yield break;
            }

            var files = directory.GetFiles("*.idx");
            foreach (FileInfo file in files) {
                yield return Path.GetFileNameWithoutExtension(file.Name);
            }
        }

        protected List<IndexEntryFromFile> SortIndexEntries(List<IndexEntryFromFile> indexEntries, bool checkConsecutive) {
            var idxEntries = indexEntries.OrderBy(x => GetTimeForIndexEntry(x.IndexEntry)).ToList();

            // Each time the sorted run switches to another path, that path is recorded. Seeing a
            // recorded path again throws: paths A,B,C pass, but A,B,C,B throws at the second B.
            if (checkConsecutive) {
                List<string> paths = new List<string>();
                string previous = null;
                foreach (IndexEntryFromFile entry in idxEntries) {
                    if (entry.Path != previous && previous != null) {
                        if (paths.Contains(entry.Path)) {
                            throw new InvalidOperationException("Streams are not consecutive");
                        }

                        paths.Add(entry.Path);
                    }

                    previous = entry.Path;
                }
            }

            return idxEntries;
        }

        protected DateTime GetTime(IndexEntry indexEntry) {
            return GetTime(MessageTransformFactory.TransformMessage(indexEntry));
        }

        protected DateTime GetTime(IMessage message) {
            // Converts to local time, so its ordering matches GetTimeForIndexEntry, but printed
            // values differ from UTC.
            return message.Coordinates.OfType<IUTCTimeCoordinate>().First().UtcDateTime.ToLocalTime();
        }

        public List<OperationFrame> GetFrames(string path) {
            var recording = new Recording(path);
            var indexFileReader = IndexFileReaderFactory.GetReaderForRecording(recording.RecordingInfo);
            var entryList = indexFileReader.ReadEntries().SelectMany(x => x).ToList();
            // Grouping by device and sorting each group by Offset keeps the lists in the order the
            // comparer needs for BinarySearch.
            var streamLookup = entryList.ToLookup(x => x.Device, x => x).ToDictionary(x => x.Key, x => x.OrderBy(y => y.Offset).ToList());
            List<OperationFrame> frames = new List<OperationFrame>();
            foreach (var frame in recording.Frames) {
                var opFrame = new OperationFrame {
                    Stamp = frame.Stamp
                };

                foreach (var imageEntry in frame.ImageIndex) {
                    // An image entry whose file has no index entries throws KeyNotFoundException
                    // here, before the offset search.
                    var streamEntries = streamLookup[imageEntry.File];
                    var index = streamEntries.BinarySearch(new IndexFileEntry(imageEntry), new IndexFileEntryComparer());
                    var entry = index >= 0 ? streamEntries[index] : null;
                    if (entry == null) {
                        throw new InvalidOperationException("Could not find corresponding entry");
                    }

                    opFrame.Add(entry);
                }

                frames.Add(opFrame);
            }

            return frames;
        }

        /// <summary>
        /// The index file entries of one frame, in the frame's image index order, together with the
        /// frame's stamp.
        /// </summary>
        public class OperationFrame : List<IIndexFileEntry> {

            public DateTime Stamp { get; set; }
        }

        /// <summary>
        /// Orders by Device, then Offset; within one device's list only the offsets decide.
        /// </summary>
        private class IndexFileEntryComparer : IComparer<IIndexFileEntry> {

            public int Compare(IIndexFileEntry x, IIndexFileEntry y) {
                int result = x.Device.CompareTo(y.Device);
                if (result == 0) {
                    result = x.Offset.CompareTo(y.Offset);
                }

                return result;
            }
        }

        /// <summary>
        /// A search key built from an image index entry, and GrabberStamp stays default because the
        /// comparer ignores it.
        /// </summary>
        protected class IndexFileEntry : IIndexFileEntry {
            public IndexFileEntry(IImageIndexEntry imageIndexEntry) {
                this.Device = imageIndexEntry.File;
                this.Offset = imageIndexEntry.Offset;
            }

            public string Device { get; set; }

            public System.DateTime GrabberStamp { get; set; }

            public long Offset { get; set; }
        }

        /// <summary>
        /// Pairs an index entry with the path of the file it was read from.
        /// </summary>
        protected class IndexEntryFromFile {

            public IndexEntry IndexEntry { get; set; }

            public string Path { get; set; }

            public IndexEntryFromFile(IndexEntry indexEntry, string path) {
                this.IndexEntry = indexEntry;
                this.Path = path;
            }
        }
    }
}
