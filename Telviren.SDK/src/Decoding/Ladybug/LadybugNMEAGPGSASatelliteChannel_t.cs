using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /**
     * Structure for the SatelliteChannel structure found in LadybugNMEAGPGSA.cs
     */
    [StructLayout(LayoutKind.Sequential, Size = 640 / 8)]
    [UnsafeValueType]
    public struct LadybugNMEAGPGSASatelliteChannel_t
    {
        /// <summary>
        /// Only the first four bytes are named; Size keeps the full 80 bytes for marshaling.
        /// </summary>
        public uint FixedElementField;
    };
}
