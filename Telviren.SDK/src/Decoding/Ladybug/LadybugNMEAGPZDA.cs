/*
 * Maps a native 72-byte ZDA date-and-time record at explicit offsets and renders it as labeled
 * text. Every field before the counter is packed without gaps from byte 1 to 11. The counter sits
 * at 12, and the 56-byte reserved block fills 16 to 71 exactly.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /**
     * Defines e structure for the GPZDA NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 576 / 8)]
    public struct LadybugNMEAGPZDA
    {

        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        [FieldOffset(1)]
        public byte ucZDAHour;

        [FieldOffset(2)]
        public byte ucZDAMinute;

        [FieldOffset(3)]
        public byte ucZDASecond;

        [FieldOffset(4)]
        public ushort wZDASubSecond;

        [FieldOffset(6)]
        public byte ucZDADay;

        [FieldOffset(7)]
        public byte ucZDAMonth;

        [FieldOffset(8)]
        public ushort wZDAYear;

        /// <summary>
        /// Both zone fields are unsigned bytes, so they hold only values from 0 to 255.
        /// </summary>
        [FieldOffset(10)]
        public byte ucZDALocalZoneHour;

        [FieldOffset(11)]
        public byte ucZDALocalZoneMinute;

        [FieldOffset(12)]
        public uint ulCount;

        [FieldOffset(16)]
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

            // The header ends with a space instead of a newline, so the tab and the validity line
            // follow on the same line as ZDA:.
            result.AppendFormat("ZDA: ");
            result.AppendFormat("\tValid data: {0}\n", bValidData);

            // The Millisecond label prints the raw wZDASubSecond value unchanged.
            result.AppendFormat("\tHour / Minute / Second / Millisecond: {0} / {1} / {2} / {3}\n",
                                ucZDAHour, ucZDAMinute, ucZDASecond, wZDASubSecond);

            result.AppendFormat("\tDay / Month / Year: {0} / {1} / {2}\n", ucZDADay, ucZDAMonth, wZDAYear);

            result.AppendFormat("\tLocal hour / minute: {0} / {1}\n", ucZDALocalZoneHour, ucZDALocalZoneMinute);
            result.AppendFormat("\tCount: {0}\n", ulCount);

            return result.ToString();
        }
    };
}
