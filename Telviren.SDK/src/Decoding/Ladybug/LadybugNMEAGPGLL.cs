/*
 * Maps a native 96-byte GLL position record at explicit offsets and renders it as indented text.
 * Latitude and longitude sit at 8 and 16, followed by the time-of-day bytes and the sub-second
 * value. The reserved block runs from 36 to 91, and the declared Size adds four more bytes to
 * reach 96.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{

    /**
     * Defines e structure for the GPGLL NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 768 / 8)]
    public struct LadybugNMEAGPGLL
    {

        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        [FieldOffset(8)]
        public double dGLLLatitude;

        [FieldOffset(16)]
        public double dGLLLongitude;

        [FieldOffset(24)]
        public byte ucGLLHour;

        [FieldOffset(25)]
        public byte ucGLLMinute;

        [FieldOffset(26)]
        public byte ucGLLSecond;

        [FieldOffset(28)]
        public ushort wGLLSubSecond;

        /// <summary>
        /// A raw status byte kept separate from bValidData. ToString prints it as a number, so a
        /// byte of 65 shows as 65.
        /// </summary>
        [FieldOffset(30)]
        public byte ucGLLDataValid;

        [FieldOffset(32)]
        public uint ulCount;

        [FieldOffset(36)]
        public Reserved ulReserved;

        [StructLayout(LayoutKind.Sequential, Size = 448 / 8)]
        [UnsafeValueType]
        public struct Reserved
        {
            public uint FixedElementField;
        }

        public override String ToString()
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();

            result.Append("GLL:\n");
            result.AppendFormat("\tValid data: {0}\n", bValidData);

            result.AppendFormat("\tLatitude / Longitude: {0} / {1}\n", dGLLLatitude, dGLLLongitude);

            // The Millisecond label prints wGLLSubSecond exactly as stored, with no unit
            // conversion.
            result.AppendFormat("\tHour / Minute / Second / Millisecond: {0} / {1} / {2} / {3}\n",
                                ucGLLHour, ucGLLMinute, ucGLLSecond, wGLLSubSecond);

            result.AppendFormat("\tData valid: {0}\n", ucGLLDataValid);
            result.AppendFormat("\tCount: {0}\n", ulCount);

            return result.ToString();
        }
    };
}
