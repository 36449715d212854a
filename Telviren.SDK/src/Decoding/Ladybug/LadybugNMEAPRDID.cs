/*
 * Maps a native 104-byte PRDID attitude record (pitch, roll, heading) at explicit offsets and
 * renders it as labeled text. Padding after the validity flag aligns the three doubles at 8, 16
 * and 24. The counter at 32 and the 64-byte reserved block at 36 end at byte 99, and Size adds
 * four trailing bytes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{

    /**
     * Defines e structure for the PRDID proprietary NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 832 / 8)]
    public struct LadybugNMEAPRDID
    {

        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        [FieldOffset(8)]
        public double pitch;

        [FieldOffset(16)]
        public double roll;

        [FieldOffset(24)]
        public double heading;

        [FieldOffset(32)]
        public uint ulCount;

        [FieldOffset(36)]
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

            result.Append("PRDID:\n");
            result.AppendFormat("\tValid data: {0}\n", bValidData);

            result.AppendFormat("\tPitch: {0}\n", pitch);
            result.AppendFormat("\tRoll: {0}\n", roll);
            result.AppendFormat("\tHeading: {0}\n", heading);
            result.AppendFormat("\tCount: {0}\n", ulCount);

            return result.ToString();
        }
    };
}
