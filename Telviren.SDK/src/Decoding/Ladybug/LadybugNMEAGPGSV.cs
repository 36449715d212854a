using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{

    /**
     * Defines e structure for the GPGSV NMEA message
     */
    /// <remarks>
    /// Sequential, so that the array can be marshalled inline: the fields fall at offsets 0, 1,
    /// 2, 3, 4 (60 entries of 6 bytes), 364 and 368, while the runtime places the array's
    /// reference where it may in memory.
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Size = 3424 / 8)]
    public struct LadybugNMEAGPGSV
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;

        public byte ucGSVNumberOfSentences;

        public byte ucGSVSequenceNumber;

        /// <summary>
        /// One byte, so the counter wraps above 255.
        /// </summary>
        public byte ucNumberOfSatellitesInView;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
        public LadybugNMEAGPGSVSatelliteInfo_t[] satelliteInfo;

        public uint ulCount;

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
