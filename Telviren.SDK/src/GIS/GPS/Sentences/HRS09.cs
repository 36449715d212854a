/*
 * Copies time, roll, pitch and heading from an HRS09 sentence into the GPSReading's
 * CrescentVector, first creating that object when it is null. The text before '*' is split on
 * commas. Only when exactly eleven fields result are they read: field 1 as UTC time, 5 as roll, 6
 * as pitch and 7 as heading. The other fields are skipped.
 */
using System;
using System.Linq;
using System.Globalization;
using Telviren.SDK.GIS.GPS.Parsers;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// GPS Gyro Compass
    /// </summary>
    class HRS09
    {
        public static void Update(GPSReading gpsReading, string nmea)
        {
            // With no '*', IndexOf gives -1 and Substring throws before anything is written.
            String csvData = nmea.Substring(0, nmea.IndexOf('*'));
            string[] entries = csvData.Split(',');

            // SIRF SDKNAV HRS09
            // 0: $HRS09		     = Message ID $HRS09
            // 1: (hhmmss)           = UTC time since midnight
            // 2: 0		             = not used
            // 3: 0		             = not used
            // 4: 0		             = not used
            // 5:                    = Roll (heel)
            // 6:                    = Pitch (trim)
            // 7:                    = Heading 
            // 8: 0		             = not used
            // 9: 0		             = not used
            // 10:                   = Time of reading since start of week

            if (gpsReading.CrescentVector == null)
                gpsReading.CrescentVector = new PashrData();

            // data refers to the reading's own object, so each assignment below changes the
            // reading directly. Fields that fail to parse keep their earlier values.
            PashrData data = gpsReading.CrescentVector;

            if (entries.Count() == 11)          // NMEA message items count is 11
            {
                for (int i = 0; i != 11; i++)
                {
                    switch (i)
                    {
                        case 1:
                            DateTime? utc = DateTime.Now;
                            // continue moves the for loop on to the next field, skipping the
                            // assignment when the time is not a number.
                            if (UtcParser.TryParse(entries[i], ref utc) == false) continue;
                            data.UtcTime = utc;
                            break;
                        case 5:
                            decimal roll;
                            if (decimal.TryParse(entries[i], NumberStyles.Any, CultureInfo.InvariantCulture, out roll) == false) continue;
                            data.Roll = roll;
                            break;
                        case 6:
                            decimal pitch;
                            if (decimal.TryParse(entries[i], NumberStyles.Any, CultureInfo.InvariantCulture, out pitch) == false) continue;
                            data.Pitch = pitch;
                            break;
                        case 7:
                            decimal heading;
                            // Example: "$HRS09,123519,0,0,0,1.5,-0.3,270.0,0,0,345600*hh" sets
                            // Roll 1.5, Pitch -0.3 and Heading 270.0.
                            if (decimal.TryParse(entries[i], NumberStyles.Any, CultureInfo.InvariantCulture, out heading)) data.Heading = heading;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
