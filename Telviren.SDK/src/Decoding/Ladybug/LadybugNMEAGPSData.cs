/*
 * Aggregates one decoded record of each supported NMEA sentence into a 2344-byte native block,
 * followed by a 1024-byte reserved area, and concatenates their text forms. Each offset is the
 * previous one plus that struct's size (for example, ZDA at 848 + 72 = 920 for VTG). The one
 * exception is a 4-byte gap after the 428-byte GSV at 296, which places RMC at 728.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{

    /**
     * Defines a structure to hold data that has been decoded from an NMEA message
     */
    [StructLayout(LayoutKind.Explicit, Size = 18752 / 8)]
    public struct LadybugNMEAGPSData
    {

        [FieldOffset(0)]
        public LadybugNMEAGPGGA dataGPGGA;
        [FieldOffset(120)]
        public LadybugNMEAGPGSA dataGPGSA;
        [FieldOffset(296)]
        public LadybugNMEAGPGSV dataGPGSV;
        [FieldOffset(728)]
        public LadybugNMEAGPRMC dataGPRMC;
        [FieldOffset(848)]
        public LadybugNMEAGPZDA dataGPZDA;
        [FieldOffset(920)]
        public LadybugNMEAGPVTG dataGPVTG;
        [FieldOffset(1032)]
        public LadybugNMEAGPGLL dataGPGLL;
        [FieldOffset(1128)]
        public LadybugNMEAGPHDT dataGPHDT;
        [FieldOffset(1216)]
        public LadybugNMEAPRDID dataPRDID;

        [FieldOffset(1320)]
        public Reserved ulReserved;

        [StructLayout(LayoutKind.Sequential, Size = 8192 / 8)]
        [UnsafeValueType]
        public struct Reserved
        {
            public uint FixedElementField;
        }

        /// <summary>
        /// StringBuilder.Append calls each struct's ToString. GGA and GSA define none, so they
        /// contribute only their type names, which run together with no separator.
        /// </summary>
        public override String ToString()
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();

            result.Append(dataGPGGA);
            result.Append(dataGPGSA);
            result.Append(dataGPGSV);
            result.Append(dataGPRMC);
            result.Append(dataGPZDA);
            result.Append(dataGPVTG);
            result.Append(dataGPGLL);
            result.Append(dataGPHDT);
            result.Append(dataPRDID);

            return result.ToString();
        }
    };
}
