/*
 * Writes a heading into a GPSReading. Only sentences with exactly six comma-separated fields are
 * used, and field 1 is parsed with invariant culture. A parse failure is ignored, though
 * CrescentVector may already have been created by then.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    public class Hchdg
    {
        public static void Update(GPSReading gpsReading, string nmea)
        {
            string[] token = nmea.Split(',');
            if (token.Count() == 6)
                try
                {
                    if (gpsReading.CrescentVector == null)
                        gpsReading.CrescentVector = new PashrData();

                    gpsReading.CrescentVector.Heading = decimal.Parse(token[1], CultureInfo.InvariantCulture);
                }
                catch (Exception) { ;}
        }
    }
}
