/*
 * Maps a native 120-byte RMC record at explicit offsets and renders it as labeled text. Small
 * fields are packed tightly from byte 1 to 6 (time, sub-second, status byte), and the five doubles
 * sit on 8-byte boundaries. The date bytes and year occupy 40 to 43, the reserved block covers 60
 * to 115, and Size adds the last four bytes.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{

    /**
     * Defines e structure for the GPRMC NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 960 / 8)]
    public struct LadybugNMEAGPRMC
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        [FieldOffset(1)]
        public byte ucRMCHour;

        [FieldOffset(2)]
        public byte ucRMCMinute;

        [FieldOffset(3)]
        public byte ucRMCSecond;

        [FieldOffset(4)]
        public ushort wRMCSubSecond;

        [FieldOffset(6)]
        public byte ucRMCDataValid;

        [FieldOffset(8)]
        public double dRMCLatitude;

        [FieldOffset(16)]
        public double dRMCLongitude;

        [FieldOffset(24)]
        public double dRMCGroundSpeed;

        [FieldOffset(32)]
        public double dRMCCourse;

        [FieldOffset(40)]
        public byte ucRMCDay;

        [FieldOffset(41)]
        public byte ucRMCMonth;

        [FieldOffset(42)]
        public ushort wRMCYear;

        [FieldOffset(48)]
        public double dRMCMagVar;

        [FieldOffset(56)]
        public uint ulCount;

        [FieldOffset(60)]
        public Reserved ulReserved;

        [StructLayout(LayoutKind.Sequential, Size = 448 / 8)]
        [UnsafeValueType]
        public struct Reserved
        {
            public uint FixedElementField;
        }

        public override String ToString()
        {
            StringBuilder result = new StringBuilder();

            result.AppendFormat("RMC:\n");
            result.AppendFormat("\tValid data: {0}\n", bValidData);

            // The Millisecond label prints the raw wRMCSubSecond value; nothing converts it.
            result.AppendFormat("\tHour / Minute / Second / Millisecond: {0} / {1} / {2} / {3}\n",
                                ucRMCHour, ucRMCMinute, ucRMCSecond, wRMCSubSecond);

            // Convert.ToChar maps the byte to the char with the same code, so 65 prints as A. A
            // zero byte yields the null character, which prints invisibly.
            result.AppendFormat("\tData valid: {0}\n", Convert.ToChar(ucRMCDataValid));

            result.AppendFormat("\tLatitude / Longitude: {0} / {1}\n", dRMCLatitude, dRMCLongitude);
            result.AppendFormat("\tGround speed: {0}\n", dRMCGroundSpeed);
            result.AppendFormat("\tCourse: {0}\n", dRMCCourse);
            // Prints the stored day, month and year in that order without validating them.
            result.AppendFormat("\tDay / Month / Year: {0} / {1} / {2}\n", ucRMCDay, ucRMCMonth, wRMCYear);
            result.AppendFormat("\tMagnetic variation: {0}\n", dRMCMagVar);
            result.AppendFormat("\tCount: {0}\n", ulCount);

            return result.ToString();
        }

    }
}
