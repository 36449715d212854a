/*
 * Rewrites a length-prefixed protobuf stream file into a sibling file, setting the stream indices
 * of each record's first data item to the single value in StreamIndex. Execute resolves StreamName
 * to a file and passes it to GenerateIndexEntry. GenerateIndexEntry copies Fixed32-prefixed
 * BaseType records one by one until the input ends or a record fails.
 */
using System.IO;
using ProtoBuf;
using Telviren.SDK.Interfaces.Messages;

namespace StreamTools {
    class ChangeStreamIndexOperation : OperationBase, IOperation {

        public ChangeStreamIndexOperation() {
            StreamIndex = "1";

        }

        public string StreamIndex { get; set; }

        public string StreamName {get; set;}

        public void Execute() {
            FileInfo streamFile = new FileInfo(StreamName);
            GenerateIndexEntry(streamFile);
        }

        private void GenerateIndexEntry(FileInfo streamFile) {
            // StreamIndex is appended to the name without its extension, so "rec/cam.dat" with
            // index "2" becomes "rec/cam2.dat".
            string outputPath = Path.Combine(streamFile.DirectoryName, Path.GetFileNameWithoutExtension(streamFile.FullName)) + StreamIndex + ".dat";
            var outputStream = File.Open(outputPath, FileMode.Create);
            using (var inputStream = File.Open(streamFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                while(inputStream.Position < inputStream.Length && inputStream.CanRead) {
                    try {
                        var baseType = Serializer.DeserializeWithLengthPrefix<Telviren.SDK.ProtocolBuffers.BaseType>(inputStream, PrefixStyle.Fixed32);

                        // Only Data[0] is changed, and records without data are copied unchanged.
                        if (baseType.Data.Count > 0) {
                            var data = baseType.Data[0];
                            data.StreamIndices.Clear();
                            data.StreamIndices.Add(StreamIndex);
                        }
                        Serializer.SerializeWithLengthPrefix(outputStream, baseType, PrefixStyle.Fixed32);
                        outputStream.Flush();
                    } catch {
                        break;
                    }
                }
            }
        }
    }
}
