/*
 * Merges one stream spread over several recordings into a single data file and index file. Index
 * entries from all input .idx files are loaded and sorted. Each item is then copied from its
 * source .dat file into the output data file, and its entry's offset is rewritten to the new
 * position. The rewritten entries are written last as the new index, so the data file must be
 * written first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Telviren.SDK.ProtocolBuffers;

using ProtoBuf;

namespace StreamTools
{
    internal class StreamsMerger : OperationBase, IOperation
    {
        private readonly List<string> _input = new List<string>();

        public string Output { get; set; }

        public List<string> Input
        {
            get
            {
                return _input;
            }
        }

        public string StreamName { get; set; }

        public void Execute()
        {
            var indexEntries = FetchAllIndexEntries(Input);
            indexEntries = SortIndexEntries(indexEntries, true);

            // Entries whose item fails to deserialize are left out of the returned list and so out
            // of the new index.
            var processed = WriteDataFile(indexEntries);
            WriteIndexFile(processed);
        }

        private void WriteIndexFile(List<IndexEntry> indexEntries)
        {
            var indexName = Path.Combine(Output, StreamName + ".idx");
            Console.WriteLine("Writing {0}:", indexName);
            using (var indices = File.Open(indexName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                var ctr = 0;
                foreach (IndexEntry entry in indexEntries)
                {
                    // Index entries use a Base128 length prefix, while data items use Fixed32.
                    Serializer.SerializeWithLengthPrefix(indices, entry, PrefixStyle.Base128);
                    // Progress is printed every 1000 entries to limit console output.
                    if (++ctr%1000 == 0)
                    {
                        Console.Write("\r{0:0.0}%", 100.0*ctr/indexEntries.Count);
                    }
                }
                Console.WriteLine("\r{0:0.0}%", 100.0*ctr/indexEntries.Count);
            }
        }

        private List<IndexEntry> WriteDataFile(List<IndexEntryFromFile> indexEntries)
        {
            var processed = new List<IndexEntry>();
            var dataName = Path.Combine(Output, StreamName + ".dat");
            Console.WriteLine("Writing {0}:", dataName);
            using (var data = File.Open(dataName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                Stream currentInput = null;
                string currentInputPath = null;
                var ctr = 0;
                foreach (var entry in indexEntries)
                {
                    // The source file stays open while consecutive entries come from the same
                    // index path and is reopened whenever the path changes.
                    if (currentInput == null || entry.Path != currentInputPath)
                    {
                        if (currentInput != null)
                        {
                            currentInput.Dispose();
                        }
                        currentInput = File.Open(GetDatFileName(entry.Path), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        currentInputPath = entry.Path;
                    }

                    // The offset is taken before writing, so it points at the item's length
                    // prefix, where readers seek.
                    var newOffset = (ulong) data.Position;

                    currentInput.Seek((long) entry.IndexEntry.Offset, SeekOrigin.Begin);
                    Telviren.SDK.ProtocolBuffers.BaseType baseType;
                    try
                    {
                        baseType = Serializer.DeserializeWithLengthPrefix<BaseType>(currentInput, PrefixStyle.Fixed32);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        continue;
                    }
                    Serializer.SerializeWithLengthPrefix(data, baseType, PrefixStyle.Fixed32);

                    // The entry object is updated in place and reused for the new index.
                    entry.IndexEntry.Offset = newOffset;
                    processed.Add(entry.IndexEntry);

                    if (++ctr % 100 == 0)
                    {
                        Console.Write("\r{0:0.0}%", 100.0 * ctr / indexEntries.Count);
                    }
                }
                Console.WriteLine("\r{0:0.0}%", 100.0 * ctr / indexEntries.Count);
                if (currentInput != null)
                {
                    currentInput.Dispose();
                }
            }
            return processed;
        }

        /// <summary>
        /// Maps an index path to its data file, e.g. "run1/Cam.idx" to "run1/Cam.dat".
        /// </summary>
        private string GetDatFileName(string path)
        {
            return Path.ChangeExtension(path, ".dat");
        }
    }
}
