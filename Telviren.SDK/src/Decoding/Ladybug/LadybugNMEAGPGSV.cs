using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{

    /**
     * Defines e structure for the GPGSV NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 3424 / 8)]
    public struct LadybugNMEAGPGSV
    {

        /// <summary>
        /// The MarshalAs attribute after the blank line still applies to bValidData.
        /// </summary>
        [FieldOffset(0)]

        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        [FieldOffset(1)]
        public byte ucGSVNumberOfSentences;

        [FieldOffset(2)]
        public byte ucGSVSequenceNumber;

        /// <summary>
        /// One byte, so the counter wraps above 255.
        /// </summary>
        [FieldOffset(3)]
        public byte ucNumberOfSatellitesInView;

        // 8, not 4: a reference field must sit on a pointer-size boundary on 64-bit runtimes.
        [FieldOffset(8)]
        public LadybugNMEAGPGSVSatelliteInfo_t[] satelliteInfo;

        [FieldOffset(364)]
        public uint ulCount;

        [FieldOffset(368)]
        public Reserved ulReserved;

        [StructLayout(LayoutKind.Sequential, Size = 480 / 8)]
        [UnsafeValueType]
        public struct Reserved
        {
            public uint FixedElementField;
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GPGSV:\n");
            sb.AppendFormat("\tValid data: {0}\n", bValidData);
            sb.AppendFormat("\tNumber of sentences: {0}\n", ucGSVNumberOfSentences);
            sb.AppendFormat("\tSequence number: {0}\n", ucGSVSequenceNumber);
            sb.AppendFormat("\tNumber of satellites in view: {0}\n", ucNumberOfSatellitesInView);
            sb.AppendFormat("\tCount: {0}\n", ulCount);

            // Prints a fixed four entries. A null satelliteInfo prints none; otherwise it must hold at least four
            // elements, or this throws.
            for (int i = 0; satelliteInfo != null && i < 4; ++i)
            {
                sb.AppendFormat("\tSatellite {0} ID: {1}\n", i, satelliteInfo[i].wSatelliteID);
                sb.AppendFormat("\tSatellite {0} Azimuth: {1}\n", i, satelliteInfo[i].btSatelliteAzimuthDegrees);
                sb.AppendFormat("\tSatellite {0} Elevation: {1}\n", i, satelliteInfo[i].btSatelliteElevationDegrees);
                sb.AppendFormat("\tSatellite {0} SNR: {1}\n", i, satelliteInfo[i].wSatelliteSNR);
            }

            return sb.ToString();
        }

    };
}
