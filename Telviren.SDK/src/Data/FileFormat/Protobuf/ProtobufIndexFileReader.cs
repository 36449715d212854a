/*
 * Reads the index file of each device in a recording into a collection that has one
 * ProtobufIndexSignal per device. Each file is a run of Base128 length-prefixed IndexEntry
 * records. Each record is turned into a message and kept, with its time and geographic
 * coordinates, only if it carries a grabber time. Reading a device stops at the first record that
 * cannot be read or transformed, and the entries read before it are kept.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;

using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Data.FileFormat.Signals;
using Telviren.SDK.Data.Types;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using static Telviren.SDK.ProtocolBuffers.Coordinates.Time;
using Telviren.SDK.Messages;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    internal class ProtobufIndexFileReader : IIndexFileReader<ProtobufIndexEntry>
    {
        private IRecordingInfo _recordingInfo;

        public ProtobufIndexFileReader(IRecordingInfo recordingInfo)
        {
            _recordingInfo = recordingInfo;
        }

        public IIndexSignalCollection<ProtobufIndexEntry> ReadEntries<TIndexEntry>() where TIndexEntry : ProtobufIndexEntry
        {
            var result = new IndexSignalCollection<ProtobufIndexEntry>();

            var info = new ProtobufRecordingInfo(_recordingInfo);

            foreach (string device in info.Devices)
            {
                List<ProtobufIndexEntry> entries = new List<ProtobufIndexEntry>();

                var idx_path = Path.Combine(_recordingInfo.Path, device + ".idx");

                // FileShare.ReadWrite lets the file be opened while another process still has it
                // open for writing.
                using (var idx_stream = File.Open(idx_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // CanRead stays true while the stream is open, so the loop ends only through
                    // one of the breaks.
                    while(idx_stream.CanRead)
                    {
                        IndexEntry ie;

                        try
                        {
                            ie = ProtoBuf.Serializer.DeserializeWithLengthPrefix<ProtocolBuffers.IndexEntry>(idx_stream, ProtoBuf.PrefixStyle.Base128);
                        }
                        catch(System.Exception)
                        {
                            // incomplete or empty frame
                            break;
                        }

                        // A null result means no further record was found, which is the normal end
                        // of the file.
                        if (ie == null)
                        {
                            break;
                        }

                        try
                        {
                            IMessage message = MessageTransformFactory.TransformMessage(ie);

                            var times = ie.Coordinates.ValuesWithBase<Time>();
                            var geo = ie.Coordinates.ValuesWithBase<Geographic>();

                            var times2 = times.Select(x => x.Value);
                            // Any format counts as long as its source is Grabber. The first such
                            // time becomes GrabberStamp, and records without one are left out.
                            var time = times2.FirstOrDefault(x => x.Source == TimeSource.Grabber);

                            if (time != null)
                            {

                                var entry = new ProtobufIndexEntry()
                                {
                                    Device = device,
                                    GrabberStamp = time.ToDateTime(),
                                    Offset = (long)ie.Offset,
                                    Times = times.ToList(),
                                    Geographic = geo.ToList(),
                                    Message = message
                                };

                                entries.Add(entry);
                            }
                        }
                        catch
                        {
                            // A failure here ends reading of the whole file, not just this record,
                            // so the device's later records are not read.
                            break;
                        }
                    }

                    // A position short of the length means reading stopped before the end; the
                    // rest of the file is left unread and is only reported on the console.
                    if (idx_stream.Position != idx_stream.Length)
                    {
                        System.Console.WriteLine("regenerate idx file");
                    }
                }

                // Added even when no entry was read, so every device listed in the recording gets
                // a signal.
                result.Add(new ProtobufIndexSignal(device, entries));
            }

            return result;
        }

        public IIndexSignalCollection ReadEntries()
        {
            return ReadEntries<ProtobufIndexEntry>();
        }
    }
}
