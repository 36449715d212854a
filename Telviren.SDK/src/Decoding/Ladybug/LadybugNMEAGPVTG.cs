/*
 * Maps a native 112-byte VTG course-and-speed record at explicit offsets and renders it as labeled
 * text. Padding after the flag at 0 aligns the four doubles (true track, magnetic track, knots,
 * km/h) at 8, 16, 24 and 32. The counter follows at 40, the reserved block covers 44 to 107, and
 * Size adds the last four bytes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{

    /**
     * Defines e structure for the GPVTG NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 896 / 8)]
    public struct LadybugNMEAGPVTG
    {

        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        [FieldOffset(8)]
        public double dVTGTrackMadeGood;

        [FieldOffset(16)]
        public double dVTGMagneticTrackMadeGood;

        [FieldOffset(24)]
        public double dVTGGroundSpeedKnots;

        [FieldOffset(32)]
        public double dVTGGroundSpeedKilometersPerHour;

        [FieldOffset(40)]
        public uint ulCount;

        [FieldOffset(44)]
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

            result.Append("VTG:\n");
            result.AppendFormat("\tValid data: {0}\n", bValidData);

            result.AppendFormat("\tTrack: {0}\n", dVTGTrackMadeGood);
            result.AppendFormat("\tMagnetic track: {0}\n", dVTGMagneticTrackMadeGood);
            // Both speeds print as stored; the text form does not convert either one into the
            // other.
            result.AppendFormat("\tGround speed (knots): {0}\n", dVTGGroundSpeedKnots);
            result.AppendFormat("\tGround speed (km/h): {0}\n", dVTGGroundSpeedKilometersPerHour);
            result.AppendFormat("\tCount: {0}\n", ulCount);

            return result.ToString();
        }

    }
}
