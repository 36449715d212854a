/*
 * Scans a stream's .dat file message by message, rebuilding index entries from the messages that
 * deserialize and verify, and logging a defect for each spot where they don't. Repair drives the
 * flow: CheckEntireStream walks the data and calls FindNextValidPacketOffset to resynchronize
 * after a bad message. If the result is flagged for rewriting, Repair raises the fixing-problems
 * event and, unless a handler cancels, RewriteIndexFile replaces the .idx file with the rebuilt
 * entries. Progress goes out through OnStepProgress throughout, and the inherited Cancelled flag
 * ends both scanning loops early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.FileFormat.Common;
using Telviren.SDK.Data.FileFormat.Legacy;
using Telviren.SDK.Interfaces;
using Telviren.SDK.ProtocolBuffers;
using ProtoBuf;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    /// <summary>
    /// This class is capable of verifying & repairing recordings.<para>
    /// This includes finding a correct place to continue reading & write index files</para>
    /// </summary>
    internal class ProtobufRecordingRepairer : RecordingRepairerBase, IRecordingRepairer
    {
        /// <summary>
        /// Holds the outcome of one check pass: the rebuilt index entries, every defect found,
        /// whether the index must be rewritten, and how far the scan got.
        /// </summary>
        private class CheckStreamResult
        {
            public bool RequiresRewriting { get; set; }
            /// <summary>
            /// Set to 1 once the scan loop exits; when no later valid message can be found, it is
            /// instead the failing offset divided by the file length.
            /// </summary>
            public double FractionProcessed { get; set; }
            public List<IndexEntry> NewIndexEntries { get; set; }
            public List<IRecordingStreamDefect> Problems { get; private set; }

            public CheckStreamResult()
            {
                NewIndexEntries = new List<IndexEntry>();
                RequiresRewriting = false;
                Problems = new List<IRecordingStreamDefect>();
            }
        }

        /// <summary>
        /// Constructor for inititate a new instance of the <see cref="ProtobufRecordingRepairer"/> class.
        /// </summary>
        /// <param name="recordingInfo">The recording information.</param>
        public ProtobufRecordingRepairer(IRecordingInfo recordingInfo)
            : base(recordingInfo)
        {

        }

        /// <summary>
        /// The stream argument is a bare stream name, and its data file is &lt;stream&gt;.dat under
        /// Recording.Path; a missing file throws ArgumentException. Defects found near the end of
        /// the file are collected but do not set RequiresRewriting, so in that case no index is
        /// written.
        /// </summary>
        public override void Repair(string stream)
        {
            var datPath = System.IO.Path.Combine(Recording.Path, stream + ".dat");
            if (!System.IO.File.Exists(datPath)) throw new ArgumentException("Nonexistant stream '" + stream + "'", "stream");

            var result = CheckEntireStream(stream, datPath);
            if (result.RequiresRewriting)
            {
                var args = new RecordingRepairerFixingProblemsEventArgs(result.Problems);
                OnFixingProblems(this, args);
                // A handler can set Cancel to leave the existing index file untouched even though
                // problems were found.
                if (!args.Cancel)
                {
                    RewriteIndexFile(stream, result.NewIndexEntries);
                }
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing index, so the file ends up holding exactly these
        /// entries in order, each with a Base128 length prefix as ProtobufRecordingStreamWriter
        /// writes them. With 4 entries the reported progress is 0, 0.25, 0.5, 0.75.
        /// </summary>
        private void RewriteIndexFile(string streamName, List<IndexEntry> entries)
        {
            RecordingRepairerProgress progress = new RecordingRepairerProgress("Rewriting index for " + streamName, 0);
            OnStepProgress(this, progress);
            var idxPath = System.IO.Path.Combine(Recording.Path, streamName + ".idx");
            using (var idxStream = System.IO.File.Open(idxPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    Serializer.SerializeWithLengthPrefix(idxStream, entries[i], PrefixStyle.Base128);
                    progress.Progress = (double)i / entries.Count;
                    OnStepProgress(this, progress);
                }
            }
        }

        private CheckStreamResult CheckEntireStream(string streamName, string datPath)
        {
            var result = new CheckStreamResult();

            RecordingRepairerProgress progress = new RecordingRepairerProgress("Checking " + System.IO.Path.GetFileName(datPath), 0);
            OnStepProgress(this, progress);
            using (var stream = System.IO.File.Open(datPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                // Each pass reads one message starting at idxPosition and either indexes it or
                // skips ahead past the damage.
                while (stream.CanRead && stream.Position < stream.Length && !Cancelled)
                {
                    var idxPosition = stream.Position;
                    var isMessageValid = true;

                    BaseType message = null;
                    try
                    {
                        // The Fixed32 prefix matches the .dat format the writer produces; a
                        // corrupt prefix or body throws and is counted as invalid, the same as a
                        // message that fails VerifyMessage.
                        message = Serializer.DeserializeWithLengthPrefix<BaseType>(stream, PrefixStyle.Fixed32);
                        isMessageValid = VerifyMessage(message);
                    }
                    catch (Exception)
                    {
                        isMessageValid = false;
                    }

                    if (!isMessageValid)
                    {
                        // 10 MB is 10,485,760 bytes, measured from where the failed read left the
                        // position. A broken message followed by 5 MB of data is still logged as a
                        // defect but does not trigger an index rewrite.
                        if (stream.Length - stream.Position > 1024 * 1024 * 10)
                        {
                            //Only requires rewriting if the broken message is more than 10 MB from the end of the recording.
                            //This is to solve the following problem:
                            //- If recording gets killed: it gets killed while continously pushing more messages.
                            //- When it's started it waits with writing new messages until after it has written this 'broken' message
                            result.RequiresRewriting = true;
                        }
                        result.Problems.Add(
                            new RecordingStreamDefect(
                                Recording, 
                                streamName, 
                                "No valid message at offset {0}", idxPosition));

                        // Resumes at the next offset where a valid message begins; if none is
                        // found in the scanned window, the pass returns early with the entries
                        // gathered so far.
                        long nextPacketOffset = FindNextValidPacketOffset(stream, idxPosition);
                        if (nextPacketOffset >= 0)
                        {
                            stream.Seek(nextPacketOffset, SeekOrigin.Begin);
                        }
                        else
                        {
                            result.FractionProcessed = (double)idxPosition / stream.Length;
                            return result;
                        }
                    }
                    else
                    {
                        // The entry covers the whole prefixed message. For example, a message at
                        // offset 100 that ends at 160 gets offset 100 and size 60.
                        var indexEntry = ProtobufIndexEntryFactory.GetIndexEntry(message, (ulong)idxPosition, (uint)(stream.Position - idxPosition));
                        result.NewIndexEntries.Add(indexEntry);
                    }

                    progress.Progress = (double)stream.Position / stream.Length;
                    OnStepProgress(this, progress);
                }
            }

            result.FractionProcessed = 1;
            return result;
        }

        /// <summary>
        /// Copies up to 100 MB (104,857,600 bytes) from start into memory and tests each byte
        /// offset, beginning with start itself, until the validator accepts one. It returns the
        /// absolute offset start + i, or -1 when no offset in the window passes or the scan is
        /// cancelled.
        /// </summary>
        private long FindNextValidPacketOffset(System.IO.Stream stream, long start)
        {
            stream.Seek(start, SeekOrigin.Begin);

            // Capping at 100 MB keeps the length within int range, and near the end of the file
            // only the remaining bytes are read.
            var maxReadLen = (int)System.Math.Min(1024 * 1024 * 100, stream.Length - stream.Position);

            byte[] buffer = new byte[maxReadLen];
            stream.Read(buffer, 0, maxReadLen);

            RecordingRepairerProgress progress = new RecordingRepairerProgress("Scanning for solution for broken message at offset " + start, -1);
            OnStepProgress(this, progress);
            using (var memoryStream = new MemoryStream(buffer))
            {
                for (int i = 0; i < buffer.Length; i++)
                {
                    if (Cancelled)
                        break;

                    memoryStream.Seek(i, SeekOrigin.Begin);
                    try
                    {
                        if (ProtobufMessageValidator<BaseType>.ValidMessageAtCurrentPosition(memoryStream))
                        {
                            return start + i;
                        }
                    }
                    catch (Exception)
                    {}
                }

                return -1;
            }
        }

        /// <summary>
        /// A message passes only if it deserialized, has a non-empty SourceId, and holds at least
        /// one coordinate.
        /// </summary>
        private bool VerifyMessage(BaseType message)
        {
            return message != null
                    && !String.IsNullOrEmpty(message.SourceId)
                    && message.Coordinates.Any();
        }
    }
}
