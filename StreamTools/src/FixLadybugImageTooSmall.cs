/*
 * Scans Ladybug stream files, stored as length-prefixed protobuf blocks of frames, for compressed
 * frames whose JPEG offset/size table has a zero-size entry, and can rebuild those frames with a
 * replacement image. Execute takes either one file, or every ladybug*.dat under a directory, and
 * passes each file to Fix; in the directory case it also opens a CSV log. Fix reads the codec
 * properties to learn the camera model and data format, and loads the replacement JPEG if one was
 * named. For each frame it copies the binary header into CompressedImageDataHeader, lets Patch
 * rewrite the table, and writes the header and image bytes back into the frame buffer. Whole
 * blocks are then re-serialized into a copy in a sibling fix folder.
 */
using Telviren.SDK.Decoding.Ladybug;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Data;
using ProtoBuf;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace StreamTools
{
    class FixLadybugImageTooSmall : OperationBase, IOperation
    {
        /// <summary>
        /// Values are cast straight from the codec properties' Resolution field, so they must match
        /// those codes; Fix continues only for Ladybug5p and Ladybug6.
        /// </summary>
        public enum LadybugCameraVersion
        {
            Ladybug2 = 4,
            Ladybug3 = 8,
            Ladybug5 = 9,
            Any = 11,

            Ladybug5p = 12,
            Ladybug6 = 13
        }

        /// <summary>
        /// Semicolon-separated log with one row per frame that had invalid entries. AutoFlush
        /// pushes each row to disk as soon as it is written, so rows logged before an
        /// Environment.Exit or an exception are kept.
        /// </summary>
        class Writer : IDisposable
        {
            StreamWriter _sw;

            public Writer(string path)
            {
                _sw = new StreamWriter(path);
                _sw.AutoFlush = true;
                _sw.WriteLine("filename;frame;seq_id;amount");
            }

            public void WriteLine(string line)
            {
                _sw.WriteLine(line);
            }

            public void Dispose()
            {
                _sw.Dispose();
            }
        }

        /// <summary>
        /// Binary header at the start of each compressed frame buffer, with fields at fixed byte
        /// offsets and a total size of 1024 bytes, which is how much ToStruct copies. The code
        /// passes SequenceId and the JPEG table through Swap before using them.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public unsafe struct CompressedImageDataHeader
        {
            [FieldOffset(0)]
            public uint Timestamp;

            [FieldOffset(4)]
            public fixed byte Reserved[4];

            [FieldOffset(8)]
            public uint Datasize;

            [FieldOffset(12)]
            public fixed byte Reserved2[4];

            [FieldOffset(16)]
            public fixed byte Fingerprint[4];

            [FieldOffset(20)]
            public uint VersionNo;

            [FieldOffset(24)]
            public uint TimeSeconds;

            [FieldOffset(28)]
            public uint TimeMicroSeconds;

            [FieldOffset(32)]
            public uint SequenceId;

            [FieldOffset(36)]
            public uint RefreshRate;

            [FieldOffset(40)]
            public fixed uint Gain[6];

            [FieldOffset(64)]
            public uint WhiteBalance;

            [FieldOffset(68)]
            public uint BayerGain;

            [FieldOffset(72)]
            public uint BayerMap;

            [FieldOffset(76)]
            public uint Brightness;

            [FieldOffset(80)]
            public uint Gamma;

            [FieldOffset(84)]
            public uint HeadSerialNumber;

            [FieldOffset(88)]
            public fixed uint Shutter[6];

            [FieldOffset(112)]
            public fixed byte  Reserved3[6*4];

            [FieldOffset(136)]
            public fixed byte Reserved4[158 * 4];

            [FieldOffset(768)]
            public fixed byte Reserved5[14 * 4];

            [FieldOffset(824)]
            public uint GPSOffset;

            [FieldOffset(828)]
            public uint GPSSize;

            /// <summary>
            /// 24 entries, each an offset followed by a size; entry k sits at elements 2k and 2k+1.
            /// Patch and JpegHasInvalidSize treat the entries as six groups of four.
            /// </summary>
            [FieldOffset(832)]
            public fixed uint  JpegDataOffsetSize[24 * 2];

            /// <summary>
            /// Reverses the byte order of a 32-bit value, so 0x11223344 becomes 0x44332211.
            /// Applying it twice gives back the original, which Patch relies on when it writes
            /// values back.
            /// </summary>
            public static uint Swap(uint x)
            {
                // swap adjacent 16-bit blocks
                x = (x >> 16) | (x << 16);
                // swap adjacent 8-bit blocks
                return ((x & 0xFF00FF00) >> 8) | ((x & 0x00FF00FF) << 8);
            }

            /// <summary>
            /// Returns entry index (0 to 23) of the table with both values byte-reversed into
            /// usable numbers; fixed pins the buffer so it can be read through a pointer.
            /// </summary>
            public unsafe Tuple<uint, uint> JpegOffsetSize(int index)
            {
                uint offset, size;

                fixed (uint* arr = JpegDataOffsetSize)
                {
                    offset = arr[index * 2];
                    size = arr[index * 2 + 1];
                }

                return new Tuple<uint, uint>(Swap(offset), Swap(size));
            }

            /// <summary>
            /// True if any of the four entries in group index, that is entries index*4 to
            /// index*4+3, has size zero.
            /// </summary>
            public bool JpegHasInvalidSize(int index)
            {
                bool invalid = false;

                for (int i = 0; i < 4; i++)
                {
                    if (JpegOffsetSize(index * 4 + i).Item2 == 0)
                    {
                        invalid = true;
                    }
                }

                return invalid;
            }

            /// <summary>
            /// Rebuilds the table in place and returns the indices it rewrote. It walks all 24
            /// entries in order with a running offset that starts at entry 0's offset. From the
            /// first zero-size entry on, every entry, zero or not, gets the running offset and the
            /// given size. After each entry the running offset grows by that entry's size, possibly
            /// the new one, and is then rounded up to a multiple of 8. Because the struct is a
            /// value type, only this copy changes until Persist writes it back.
            /// </summary>
            public unsafe HashSet<int> Patch(uint size)
            {
                HashSet<int> invalidIndex = new HashSet<int>();

                fixed (uint* arr = JpegDataOffsetSize)
                {
                    bool invalidIndexFound = false;
                    uint offset = Swap(arr[0]);

                    for (int i = 0; i < 6; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            // The raw size is tested without Swap because zero reads as zero in
                            // either byte order. Once invalidIndexFound is set it stays set, so
                            // every later entry is replaced too.
                            if (invalidIndexFound || arr[(i * 4 + j) * 2 + 1] == 0)
                            {
                                invalidIndexFound = true;
                                arr[(i * 4 + j) * 2 + 0] = Swap(offset);
                                arr[(i * 4 + j) * 2 + 1] = Swap(size);
                                invalidIndex.Add(i * 4 + j);
                            }

                            offset += Swap(arr[(i * 4 + j) * 2 + 1]);
                            // Rounds up to the next multiple of 8: a running offset of 1250 gives
                            // 1250 % 8 = 2, then (8 - 2) % 8 = 6, so 1256. An offset of 1256 gives
                            // (8 - 0) % 8 = 0 and is left alone.
                            offset += (8 - offset % 8) % 8;
                        }
                    }
                }

                return invalidIndex;
            }
        }

        /// <summary>
        /// Set only when StreamName is a directory; for a single file it stays null, and the ?.
        /// call skips the CSV row.
        /// </summary>
        Writer _sw;

        public FixLadybugImageTooSmall()
        {
        }

        public string StreamName { get; set; }

        public string JpegName { get; set; }

        /// <summary>
        /// Copies the size of T in bytes, starting at offset, into a fresh array and pins that
        /// array so PtrToStructure can read it as T; the handle is freed at once. data must hold at
        /// least offset plus that size in bytes, or ArraySegment throws.
        /// </summary>
        public static T ToStruct<T>(byte[] data, int offset = 0) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            GCHandle h = GCHandle.Alloc(new ArraySegment<byte>(data, offset, size).ToArray(), GCHandleType.Pinned);
            var s = (T)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(T));
            h.Free();
            return s;
        }

        /// <summary>
        /// Marshals the struct into unmanaged memory, copies those bytes into a managed array of
        /// exactly Marshal.SizeOf(T) bytes, then frees the unmanaged block.
        /// </summary>
        public static byte[] ToBytes<T>(T s) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            byte[] arr = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(s, ptr, true);
            Marshal.Copy(ptr, arr, 0, size);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }

        /// <summary>
        /// Reverses ToStruct: the marshalled struct overwrites data starting at offset. Fix uses it
        /// to store the patched header back into the frame buffer.
        /// </summary>
        public static void Persist<T>(byte[] data, int offset, T s) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            var bs = ToBytes(s);
            Buffer.BlockCopy(bs, 0, data, offset, size);
        }

        /// <summary>
        /// StreamName may be a file or a directory. For a directory, the CSV log is created at its
        /// top level, and every matching file in any subfolder is fixed in turn, all sharing that
        /// one log.
        /// </summary>
        public void Execute()
        {
            FileAttributes attr = File.GetAttributes(StreamName);

            if (attr.HasFlag(FileAttributes.Directory))
            {
                DirectoryInfo di = new DirectoryInfo(StreamName);
                _sw = new Writer(Path.Combine(di.FullName, "ladybug_image_too_small_test.csv"));

                string[] names = Directory.GetFiles(StreamName, "ladybug*.dat", SearchOption.AllDirectories);
        
                foreach (var name in names)
                {
                    Fix(new FileInfo(name));
                }
            }
            else
            {
                Fix(new FileInfo(StreamName));
            }
        }

        /// <summary>
        /// Processes one stream file. The repaired copy goes to a fix folder next to the file,
        /// under the same name. It is created only when a replacement JPEG of non-zero length was
        /// loaded; otherwise the pass only reports invalid frames. frameNumber counts frames across
        /// all blocks of this file.
        /// </summary>
        void Fix(FileInfo streamFile)
        {
            // Starting DataFormat at RAW is what makes the first frame read the codec properties.
            // Once a non-RAW format is set, later frames skip that step.
            LadybugCameraVersion CameraVersion = LadybugCameraVersion.Any;
            LadybugDataFormat DataFormat = LadybugDataFormat.RAW;
            int frameNumber = 0;
            int jpegSize = 0;
            byte[] jpeg = null;

            // FileShare.ReadWrite lets the file be opened even while another process still has it
            // open for writing.
            using (Stream stream = File.Open(streamFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                string fixDirectory = Path.Combine(streamFile.DirectoryName, "fix");
                string fixStreamFile = Path.Combine(fixDirectory, Path.GetFileName(streamFile.FullName));
                Stream fixStream = null;

                while (stream.Position < stream.Length && stream.CanRead)
                {
                    try
                    {
                        // Each block starts with a 4-byte length, and a zero length is treated as
                        // the end of the data. Jumping to the end and throwing lets the catch
                        // report it and stops the loop.
                        if (Serializer.TryReadLengthPrefix(stream, PrefixStyle.Fixed32, out var l) && l == 0)
                        {
                            stream.Position = stream.Length;
                            throw new InvalidDataException();
                        }

                        // Steps back over the prefix just read, because
                        // DeserializeWithLengthPrefix reads the prefix itself.
                        stream.Position -= sizeof(int);

                        BaseType globalBase = Serializer.DeserializeWithLengthPrefix<BaseType>(stream, PrefixStyle.Fixed32);

                        foreach (Data data in globalBase.Data)
                        {
                            if (DataFormat == LadybugDataFormat.RAW)
                            {
                                // The codec properties are stored as protobuf extension field 100
                                // on the codec's Properties.
                                var properties = Extensible.GetValue<LadybugCodecProperties>(data.Metadata.Codec.Properties, 100);
                                CameraVersion = (LadybugCameraVersion)properties.Resolution;
                                DataFormat = (LadybugDataFormat)properties.DataFormat;

                                Console.WriteLine("CameraVersion: {0} \nDataFormat: {1}", CameraVersion, DataFormat);

                                // Moving to the end of the stream ends the outer loop after this
                                // block; continue skips only the current frame.
                                if (CameraVersion != LadybugCameraVersion.Ladybug5p && CameraVersion != LadybugCameraVersion.Ladybug6)
                                {
                                    Console.WriteLine("Unsupported camera version!");
                                    stream.Position = stream.Length;
                                    continue;
                                }

                                if (!string.IsNullOrEmpty(JpegName))
                                {
                                    // The literal "embedded" picks an image resource by camera
                                    // version and data format; any other value is read as a file
                                    // path.
                                    if (JpegName == "embedded")
                                    {
                                        var currentAssembly = Assembly.GetExecutingAssembly();
                                        var resourcePath = "StreamTools.Resources.";

                                        switch ( CameraVersion )
                                        {
                                            case LadybugCameraVersion.Ladybug5p:
                                                {
                                                    switch (DataFormat)
                                                    {
                                                        case LadybugDataFormat.JPEG8:
                                                            resourcePath += "1232x1024_8.jpg"; break;

                                                        case LadybugDataFormat.JPEG12:
                                                        case LadybugDataFormat.JPEG12_PLANAR:
                                                            resourcePath += "1232x1024_12.jpg"; break;
                                                    }
                                                    break;
                                                }
                                            case LadybugCameraVersion.Ladybug6:
                                                {
                                                    switch (DataFormat)
                                                    {
                                                        case LadybugDataFormat.JPEG8:
                                                            resourcePath += "2048x1496_8.jpg"; break;

                                                        case LadybugDataFormat.JPEG12:
                                                        case LadybugDataFormat.JPEG12_PLANAR:
                                                            resourcePath += "2048x1496_12.jpg"; break;
                                                    }
                                                    break;
                                                }
                                            default:
                                                {
                                                    resourcePath = "";
                                                    break;
                                                }
                                        }

                                        if(string.IsNullOrEmpty(resourcePath))
                                        {
                                            Console.WriteLine("Unsupported device or format.");
                                            // Exits the whole process with code 1, not just the
                                            // current file.
                                            Environment.Exit(1);
                                        }
                                        
                                        var resourceStream = currentAssembly.GetManifestResourceStream(resourcePath);

                                        using (var ms = new MemoryStream())
                                        {
                                            resourceStream.CopyTo(ms);
                                            jpeg = ms.ToArray();
                                        }

                                        jpegSize = jpeg.Length;
                                    }
                                    else
                                    {
                                        jpeg = File.ReadAllBytes(JpegName);
                                        jpegSize = jpeg.Length;
                                    }
                            

                                    if (jpegSize > 0)
                                    {
                                        if (!Directory.Exists(fixDirectory))
                                        {
                                            Directory.CreateDirectory(fixDirectory);
                                        }

                                        // FileMode.Create replaces any existing file at that path.
                                        fixStream = File.Open(fixStreamFile, FileMode.Create);
                                    }
                                }

                            }

                            CompressedImageDataHeader header = ToStruct<CompressedImageDataHeader>(data.Buffer, 0);

                            // With jpegSize 0, Patch still finds and lists the invalid entries. It
                            // writes size 0 only into its copy, and that copy is never persisted.
                            var result = header.Patch((uint)jpegSize);

                            if (result.Count > 0)
                            {
                                // The sequence id is stored byte-reversed like the table, so it is
                                // swapped before it is printed and logged.
                                uint sId = CompressedImageDataHeader.Swap(header.SequenceId);
                                Console.WriteLine($"\rInvalid frame {frameNumber} Id {sId} Indices {string.Join(" ", result)}");
                                _sw?.WriteLine($"{streamFile};{frameNumber};{sId};{result.Count()}");

                                if (jpegSize > 0)
                                {
                                    Persist(data.Buffer, 0, header);

                                    // The new buffer ends right after the image slot of the entry
                                    // that result.Last() returns. Example: a slot offset of 9000
                                    // and a 4000-byte JPEG give 13000 bytes, and up to the first
                                    // 9000 are copied from the old buffer, including the patched
                                    // header.
                                    int arrSize = (int)(header.JpegOffsetSize(result.Last()).Item1 + jpegSize);
                                    byte[] newBuffer = new byte[arrSize];
                                    Buffer.BlockCopy(data.Buffer, 0, newBuffer, 0, Math.Min(data.Buffer.Length, arrSize - jpegSize));

                                    foreach (int index in result)
                                    {
                                        // The same replacement bytes go into every patched slot at
                                        // its new offset. Slots are jpegSize apart, rounded up to
                                        // 8, so they do not overlap.
                                        Buffer.BlockCopy(jpeg, 0, newBuffer, (int)header.JpegOffsetSize(index).Item1, jpegSize);
                                    }

                                    data.Buffer = newBuffer;
                                }
                            }
                            else
                            {
                                Console.Write($"\rProcessing frame {frameNumber}");
                            }

                            // Every block, patched or not, is written to the repaired copy once,
                            // after its last frame, so it keeps all frames in order.
                            if (jpegSize > 0 && data == globalBase.Data.Last())
                            {
                                Serializer.SerializeWithLengthPrefix(fixStream, globalBase, PrefixStyle.Fixed32);
                                fixStream.Flush();
                            }

                            frameNumber++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in a block, including the end marker above, is printed, and
                        // the loop goes on from the current stream position.
                        Console.WriteLine("\nError: {0}", ex.Message);
                    }
                }
                
                if (jpegSize > 0)
                {
                    Console.WriteLine($"\rDone writing patched file to '{fixStreamFile}'.");
                }
            }
        }
    }
}
