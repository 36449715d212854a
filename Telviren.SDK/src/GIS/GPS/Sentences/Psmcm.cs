/*
 * Builds a new CrescentVector from a PSMCM sentence and always stores it in the GPSReading. The
 * text before '*' is split on commas. Only when exactly NUM_ENTRIES fields result are fields 1, 2
 * and 3 read as roll, pitch and yaw, with the yaw stored as Heading. Otherwise the stored vector
 * has none of them set.
 */
using System;
using System.Linq;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    public class Psmcm
    {
        private static int NUM_ENTRIES = 13;    // 16 - 3 for Heave and 1 for Surge and Sway combined into 1 xy vector

        /// <summary>
        /// Names field positions starting from 0. Update casts each index to this enum, and only
        /// ROLL_D, PITCH_D and YAW_D are read.
        /// </summary>
        private enum Token : int
        {
            SENTENCE = 0,
            ROLL_D,                   //$PSMCM,0.07,0.00,290.10,0.07,0.00,0.00,8068618.349750,-4183351.151960,4288543.844430,8068618.349750,-4183351.151960,4288543.844430,65435,0.00,0.00*29
            PITCH_D,
            YAW_D,
            ROLL_DS,
            PITCH_DS,
            YAW_DS,
            SURGE_M,
            SWAY_M,
            HEAVE_M,
            SURGE_MS,
            SWAY_MS,
            HEAVE_MS,
            IMU_SERIAL,
            AX,
            AY,
            AZ
        };

        public static void Update(GPSReading gpsReading, string input)
        {
            String csvData = input.Substring(0, input.IndexOf('*'));
            string[] entries = csvData.Split(',');
            PashrData cVector = new PashrData();

            if (entries.Count() == NUM_ENTRIES)        // excludes $PSSN,PSMCM
            {
                for (int i = 0; i != entries.Count(); i++)
                {
                    switch ((Token)i)
                    {
                        case Token.ROLL_D:
                            // An empty field is skipped and stays unset. A non-numeric one makes
                            // decimal.Parse throw, so Update leaves before the reading is changed.
                            if (string.IsNullOrEmpty(entries[i])) continue;
                            cVector.Roll = decimal.Parse(entries[i], CultureInfo.InvariantCulture);
                            break;
                        case Token.PITCH_D:
                            if (string.IsNullOrEmpty(entries[i])) continue;
                            cVector.Pitch = decimal.Parse(entries[i], CultureInfo.InvariantCulture);
                            break;
                        case Token.YAW_D:
                            if (string.IsNullOrEmpty(entries[i])) continue;
                            // Example: fields 1 to 3 holding "0.07", "0.00" and "290.10" give Roll
                            // 0.07, Pitch 0.00 and Heading 290.10.
                            cVector.Heading = decimal.Parse(entries[i], CultureInfo.InvariantCulture);
                            break;
                        default:
                            break;
                    }
                }
            }

            gpsReading.CrescentVector = cVector;
        }
    }
}
