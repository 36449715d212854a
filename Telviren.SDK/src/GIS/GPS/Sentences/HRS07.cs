/*
 * Update and UpdateWithClock take a GPSReading and an HRS07 sentence but contain no statements, so
 * calling either leaves the reading unchanged.
 */
using System;
using Telviren.SDK.GIS.GPS;
using Utils = Telviren.SDK.Utils.String;
using Checksum = Telviren.SDK.Utils.String.Checksum;
using Telviren.SDK.GIS.GPS.Parsers;
using Telviren.SDK.GIS;
using Telviren.SDK.Utils.String;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    public class HRS07
    {
        public static void Update(GPSReading.TalkerID id, GPSReading gpsReading, string p)
        {
        }

        internal static void UpdateWithClock(GPSReading gpsReading, string p)
        {
        }
    }
}
