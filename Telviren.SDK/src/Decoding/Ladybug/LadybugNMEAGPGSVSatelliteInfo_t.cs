/*
 * Describes one satellite in view as a 6-byte sequential record (ID at 0, azimuth at 2, elevation
 * at 3, SNR at 4), which is the stride of the 60-entry GSV array.
 */
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /**
     * Structure for the SatelliteInfo structure found in LadybugNMEAGPGSV.cs
     */
    [StructLayout(LayoutKind.Sequential)]
    public struct LadybugNMEAGPGSVSatelliteInfo_t
    {
        public ushort wSatelliteID;
        public byte btSatelliteAzimuthDegrees;
        public byte btSatelliteElevationDegrees;
        public ushort wSatelliteSNR;
    };
}
