using System;
using System.Linq;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// Stand Alone Gyro
    /// </summary>
    class HRS08
    {
        public static void Update(GPSReading gpsReading, string nmea)
        {
            // A message without '*' makes Substring(0, -1) throw ArgumentOutOfRangeException
            // before the try below.
            String csvData = nmea.Substring(0, nmea.IndexOf('*'));
            String[] entries = csvData.Split(',');

            // SIRF SDKNAV HRS08
            // Example: $HRS08,hhmmss.sss,0.000,000.000*3C
            // After *: <CR><LF>
            // 0: $HRS08
            // 1: (hhmmss.sss) UTC time gyro measurement, increments through the day. (02:10:03.123 = 02:10:03.1 hr:min:sec)
            // 2: (0.000) is the last delta heading or Z-axis (yaw) gyro measurement (0.000 is first reading only, not a deviation of 0 degrees).
            // 3: (000.000) is the current heading of this individual HRS08 measurement (090.000 = 90 degrees).

            if (entries.Count() == 4)
            {
                // Only a message with exactly four fields is read. A heading that fails to parse
                // is swallowed and the earlier Heading stays.
                try
                {
                    // CrescentVector is created before parsing, so it may exist even when the
                    // parse then fails.
                    if (gpsReading.CrescentVector == null)
                    {
                        gpsReading.CrescentVector = new PashrData();
                    }
                    gpsReading.CrescentVector.Heading = decimal.Parse(entries[3], CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    //do nothing..not important
                }
            }
        }
    }
}
