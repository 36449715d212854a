using System.Collections.Generic;
using System.Runtime.InteropServices;
using Telviren.SDK.Decoding.Ladybug;

namespace Telviren.SDK.Decoding
{
    /// <summary>
    /// 1024-byte header for image data. 
    /// It contains "extra" information that is not in the jpeg header.
    /// 
    /// The Fingerprint field is used to detect a version number.
    /// If the field matches a known version (currently only version 0)
    /// then the rest of the header contents (VersionNo and on) are used.
    /// If a mismatch is detected, then default values will be used for the remainder 
    /// of the header.
    /// This is to effectivly emulate a version 0 header in the case of images from 
    /// earlier systems (pre 12 Sep 2005) where the field either had zeros or junk which 
    /// hence would cause an exception.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct CompressedImageDataHeader
    {
        [FieldOffset(0)]
        public uint Timestamp;

        // Reserved (4 bytes)

        [FieldOffset(4)]
        public fixed byte Reserved[4];

        [FieldOffset(8)]
        public uint Datasize;

        // Reserved (4 bytes)

        [FieldOffset(12)]
        public fixed byte Reserved2[4];

        // Fingerprint (4 bytes)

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

        //Reserved
        [FieldOffset(112)]
        public fixed byte Reserved3[24];

        //Reserved
        [FieldOffset(136)]
        public fixed byte Reserved4[632];

        // Reserved
        [FieldOffset(768)]
        public fixed byte Reserved5[56];

        /// <summary>
        /// Only the part of the header at and after VersionNo is subject to the fingerprint rule
        /// described above.
        /// </summary>
        [FieldOffset(824)]
        public uint GPSOffset; //represents start in the ros image index up to 4 datasets

        [FieldOffset(828)]
        public uint GPSSize;

        /// <summary>
        /// Holds 24 big-endian offset and size pairs, 48 values in all, read through JpegOffsetSize
        /// and Patch.
        /// </summary>
        [FieldOffset(832)]
        public fixed uint JpegDataOffsetSize[48];

        /// <summary>
        /// Reverses byte order, e.g. 0x11223344 becomes 0x44332211; the stored offsets and sizes
        /// are big-endian.
        /// </summary>
        public static uint Swap(uint x)
        {
            // swap endianness
            return ((x & 0xff) << 24) + ((x & 0xff00) << 8) + ((x & 0xff0000) >> 8) + ((x & 0xff000000) >> 24);
        }

        
        // returns <offset, byte length> pair
        public unsafe System.Tuple<uint, uint> JpegOffsetSize(int index)
        {
            // Pairs are stored as offset then size, so entry n sits at 2n and 2n+1; index must be
            // 0 to 23, and no bounds check is made.
            uint o, s;
            fixed (uint* a = JpegDataOffsetSize)
            {
                o = a[index*2];
                s = a[index*2+1];
            }

            return new System.Tuple<uint, uint>(Swap(o), Swap(s));
        }
        
        /// <summary>
        /// Checks the four entries of one group, so index must be 0 to 5; true if any of the four
        /// has a zero size.
        /// </summary>
        public bool JpegHasInvalidSize(int index)
        {
            bool invalid = false;
            for (int i = 0; i < 4; i++)
            {
                if (JpegOffsetSize(index * 4 + i).Item2 == 0)
                {
                    // invalid size detected
                    invalid = true;
                }
            }

            return invalid;
        }
        
        /// <summary>
        /// From the first zero size onward, every later entry is rewritten with a computed offset
        /// and the given size, and the indices changed are returned.
        /// </summary>
        public unsafe HashSet<int> Patch(uint size)
        {
            HashSet<int> invalidIndices = new HashSet<int>();
            fixed (uint* a = JpegDataOffsetSize)
            {
                bool foundCorruptedSize = false;
                // Running offset starts at the first entry's offset and is kept in host byte
                // order.
                uint jpegDataOffset = Swap(a[0]);

                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        // Once one corrupted size is found, every later entry is treated as
                        // corrupted too, even if its own size is nonzero.
                        if (foundCorruptedSize || a[(i*4 + j)*2 + 1] == 0)
                        {
                            foundCorruptedSize = true;

                            // patch all following sizes with appropriate sizes..
                            a[(i*4 + j)*2 + 0] = Swap(jpegDataOffset);
                            a[(i*4 + j)*2 + 1] = Swap(size);

                            invalidIndices.Add(i*4 + j);
                        }

                        // Moves past this entry, using the patched size if it was replaced.
                        jpegDataOffset += Swap(a[(i*4 + j)*2 + 1]);
                        // Rounds up to a multiple of 8, e.g. 1001 becomes 1008 and 1008 stays
                        // 1008.
                        jpegDataOffset += (8 - (jpegDataOffset%8))%8;
                    }
                }
            }

            return invalidIndices;
        }
    }
}
