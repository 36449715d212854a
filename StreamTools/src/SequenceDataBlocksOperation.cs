/*
 * Splits a stream whose items carry several data blocks into one stream file per block position.
 * Items are read back to back as Fixed32 length-prefixed BaseType messages. The first item fixes
 * how many output files are created and names each after its block's first stream index. Every
 * item is then written once per block, each copy holding only that block, until the input ends or
 * any read or write throws.
 */
using System.Collections.Generic;
using System.IO;

using Telviren.SDK.ProtocolBuffers;

using ProtoBuf;

namespace StreamTools
{
    internal class SequenceDataBlocksOperation : OperationBase, IOperation
    {
        public string StreamName { get; set; }

        public void Execute()
        {
            var streamFile = new FileInfo(StreamName);
            Execute(streamFile);
        }

        private void Execute(FileInfo streamFile)
        {
            bool outputStreamsCreated = false;
            long offset;
            var outputStreams = new List<Stream>();
            using (Stream stream = File.Open(streamFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Any exception, such as a truncated final item, ends the loop, leaving what was
                // already written in place.
                while (stream.Position < stream.Length && stream.CanRead)
                {
                    try
                    {
                        offset = stream.Position;
                        BaseType item = Serializer.DeserializeWithLengthPrefix<BaseType>(stream, PrefixStyle.Fixed32);
                        long endOffset = stream.Position;
                        // Only the first item decides the outputs; e.g. "cam.dat" with blocks for
                        // stream indices 3 and 7 yields "cam_3.dat" and "cam_7.dat", overwritten
                        // if present.
                        if (!outputStreamsCreated)
                        {
                            for (int i = 0; i < item.Data.Count; i++)
                            {
                                string streamFileName = Path.Combine(streamFile.DirectoryName, Path.GetFileNameWithoutExtension(streamFile.FullName)) + "_" + item.Data[i].StreamIndices[0] + ".dat";
                                outputStreams.Add(File.Open(streamFileName, FileMode.Create));
                            }
                            outputStreamsCreated = true;
                        }

                        for (int i = 0; i < item.Data.Count; i++)
                        {
                            // Cloning keeps the original item's Data intact for the remaining
                            // iterations, since Clear would otherwise empty it.
                            BaseType toWrite = Serializer.DeepClone(item);
                            toWrite.Data.Clear();
                            toWrite.Data.Add(item.Data[i]);
                            Serializer.SerializeWithLengthPrefix(outputStreams[i], toWrite, PrefixStyle.Fixed32);
                            outputStreams[i].Flush();
                        }
                    }
                    catch
                    {
                        break;
                    }
                }
            }

            foreach (Stream outputStream in outputStreams)
            {
                outputStream.Dispose();
            }
        }
    }
}
