/*
 * Maps a native 120-byte (960-bit) GGA fix record at explicit byte offsets: validity flag, time of
 * day, position, quality, satellite count, dilution, altitude, geoid separation, differential age
 * and a counter. The offsets follow native alignment, so bytes 1–7, 11, 14–15, 34–35, 37–39 and
 * 66–67 are gaps.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /**
     * Defines e structure for the GPGGA NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 960 / 8)]
    public struct LadybugNMEAGPGGA
    {

        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        [FieldOffset(8)]
        public byte ucGGAHour;

        [FieldOffset(9)]
        public byte ucGGAMinute;

        [FieldOffset(10)]
        public byte ucGGASecond;

        [FieldOffset(12)]
        public ushort wGGASubSecond;

        [FieldOffset(16)]
        public double dGGALatitude;

        [FieldOffset(24)]
        public double dGGALongitude;

        [FieldOffset(32)]
        public ushort wGGAGPSQualityIndicator;

        [FieldOffset(36)]
        public byte ucGGANumberOfSatellites;

        [FieldOffset(40)]
        public double dGGAHorizontalDilutionOfPrecision;

        [FieldOffset(48)]
        public double dGGAAltitude;

        [FieldOffset(56)]
        public double dGGAGeoidSeperationMeters;

        [FieldOffset(64)]
        public ushort wGGAAgeOfDifferentialGPSData;

        [FieldOffset(68)]
        public uint ulCount;

        [FieldOffset(72)]
        public Reserved ulReserved;

        /// <summary>
        /// This 48-byte block at offset 72 fills bytes 72 to 119, ending exactly at the declared
        /// 120-byte size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 384 / 8)]
        [UnsafeValueType]
        public struct Reserved
        {
            public uint FixedElementField;
        }
    };
}
