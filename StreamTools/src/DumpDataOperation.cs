/*
 * Extracts the raw payload bytes of a Fixed32-prefixed BaseType stream file. With no extension,
 * all payloads go into one ".bin" file beside the input. With an extension, each record gets its
 * own file in a "dump" subdirectory. The factory reads the file from arguments[1], an optional
 * extension from [2] and an optional message limit from [3]. DumpData then loops over the records
 * until the input ends, the limit is hit or a record fails.
 */
using System;
using System.Linq;
using System.IO;
using ProtoBuf;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.Messages;
using Telviren.SDK.Data;

namespace StreamTools {
    class DumpDataOperationFactory : IOperationFactory {
        public string Name {
            get { return "DumpData"; }
        }

        public IOperation Create(string[] arguments) {
            if (arguments.Length < 2) {
                Console.WriteLine("Usage: {0} <file.dat> optional: [extension for separated files] [no of msg]", Name);
                return null;
            }

            DumpDataOperation operation = new DumpDataOperation();
            operation.StreamName = arguments[1];
            if (arguments.Length >= 3) {
                operation.GenerateSeparatedFiles = arguments[2];
            }
            // The limit is read only with exactly four arguments, and int.Parse throws on
            // non-numeric text.
            if (arguments.Length == 4) {
                operation.NoOfMessages = int.Parse(arguments[3]);
            }

            return operation;
        }
    }

    class DumpDataOperation : OperationBase, IOperation {

        public DumpDataOperation() {

        }

        /// <summary>
        /// Null or empty means one combined ".bin" file; any other value is the extension of
        /// per-record files.
        /// </summary>
        public string GenerateSeparatedFiles { get; set; }

        /// <summary>
        /// The limit is compared with extensionSuffix, which only grows in per-record mode, so in
        /// single-file mode it never stops the loop.
        /// </summary>
        public int? NoOfMessages { get; set; }

        public string StreamName { get; set; }

        public void Execute() {
            FileInfo streamFile = new FileInfo(StreamName);
            DumpData(streamFile);
        }

        private void DumpData(FileInfo streamFile) {
            long extensionSuffix = 0;
            string outputDir = string.IsNullOrEmpty(GenerateSeparatedFiles) ? streamFile.DirectoryName : Path.Combine(streamFile.DirectoryName, "dump");
            if (!Directory.Exists(outputDir)) {
                Directory.CreateDirectory(outputDir);
            }

            using (var inputStream = File.Open(streamFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                while (inputStream.Position < inputStream.Length && inputStream.CanRead && (NoOfMessages == null || extensionSuffix < NoOfMessages.Value)) {
                    try {
                        var baseType = Serializer.DeserializeWithLengthPrefix<BaseType>(inputStream, PrefixStyle.Fixed32);
                        // Input "cam.dat" with extension "jpg" yields cam_0.jpg, cam_1.jpg and so
                        // on; otherwise every record targets cam.bin.
                        string separatedFileExtension = !string.IsNullOrEmpty(GenerateSeparatedFiles) ? "_" + extensionSuffix++ + "." + GenerateSeparatedFiles : ".bin";
                        string outPath = Path.Combine(outputDir, Path.GetFileNameWithoutExtension(streamFile.FullName)) + separatedFileExtension;
                        foreach (var data in baseType.Data) {
                            // Append mode makes all data items of one record land in the same
                            // file, and an existing cam.bin from an earlier run is extended rather
                            // than replaced.
                            using (var outputFile = new FileStream(outPath, FileMode.Append, FileAccess.Write)) {
                                outputFile.Write(data.Buffer, 0, data.Buffer.Length);
                            }
                        }
                    } catch (Exception e) {
                        // A failing record prints its message and ends the dump, keeping what was
                        // already written.
                        Console.WriteLine(e.Message);
                        break;
                    }
                }
            }
        }
    }
}
