/*
 * Maps a native 88-byte HDT heading record at explicit offsets and renders it as text. A
 * seven-byte gap after the validity flag places the double heading at offset 8. The counter at 16
 * and the 64-byte reserved block at 20 end at byte 83, and Size adds four trailing bytes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{

    /**
     * Defines e structure for the GPHDT NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 704 / 8)]
    public struct LadybugNMEAGPHDT
    {

        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        [FieldOffset(8)]
        public double heading;

        [FieldOffset(16)]
        public uint ulCount;

        [FieldOffset(20)]
        public Reserved ulReserved;

        [StructLayout(LayoutKind.Sequential, Size = 512 / 8)]
        [UnsafeValueType]
        public struct Reserved
        {
            public uint FixedElementField;
        }

        public override String ToString()
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();

            result.Append("HDT:\n");
            result.AppendFormat("\tValid data: {0}\n", bValidData);

            result.AppendFormat("\tHeading: {0}\n", heading);
            result.AppendFormat("\tCount: {0}\n", ulCount);

            return result.ToString();
        }
    };
}
