/*
 * Maps a native 176-byte GSA record at explicit offsets: a validity flag, two mode bytes, and an
 * 80-byte satellite-channel block at offset 4 that ends where wGSAMatchesMade begins at 84. Three
 * dilution values, a counter and a 60-byte reserved block ending at byte 175 follow. With no
 * ToString override, LadybugNMEAGPSData prints only this type's name.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /**
     * Defines e structure for the GPGSA NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 1408 / 8)]
    public struct LadybugNMEAGPGSA
    {

        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        [FieldOffset(1)]
        public byte ucActiveMode;

        [FieldOffset(2)]
        public byte ucMode;

        [FieldOffset(4)]
        public LadybugNMEAGPGSASatelliteChannel_t activeSateliteChannel;

        [FieldOffset(84)]
        public ushort wGSAMatchesMade;

        [FieldOffset(88)]
        public double dGSAPositionalDilutionOfPrecision;

        [FieldOffset(96)]
        public double dGSAHorizontalDilutionOfPrecision;

        [FieldOffset(104)]
        public double dGSAVericalDilutionOfPrecision;

        [FieldOffset(112)]
        public uint ulCount;

        [FieldOffset(116)]
        public Reserved ulReserved;

        [StructLayout(LayoutKind.Sequential, Size = 480 / 8)]
        [UnsafeValueType]
        public struct Reserved
        {
            public uint FixedElementField;
        }

    };
}
