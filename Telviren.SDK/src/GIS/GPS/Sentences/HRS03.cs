/*
 * Updates an existing GPSReading in place from an HRS03 sentence. Time, position and height go
 * into the reading's own FixedGpsData, and heading, roll and pitch go into its own CrescentVector.
 * Text after '*' is dropped and the rest is split on commas. A running field index decides what
 * each non-empty field sets: field 1 is time, 2 latitude, 3 longitude, 4 height, 5 heading, 6
 * roll, 7 pitch and 8 heading again. Both objects are assigned back to the reading at the end.
 */
using System;
using Telviren.SDK.GIS.GPS;
using Utils = Telviren.SDK.Utils.String;
using Checksum = Telviren.SDK.Utils.String.Checksum;
using Telviren.SDK.GIS.GPS.Parsers;
using Telviren.SDK.GIS;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    public class HRS03
    {
        public static void Update(GPSReading.TalkerID id, GPSReading gpsReading, string p)
        {
            GgaData fixedGpsData = gpsReading.FixedGpsData;
            PashrData crescentVector = gpsReading.CrescentVector;

            /**
             * Clean out all the junk that follows the '*'
             */
            int div = 0;
            // A '*' at index 0, or no '*' at all, leaves p whole. Otherwise the checksum and
            // anything after it are cut off.
            int endOfSentenceIndex = p.IndexOf("*");
            if (endOfSentenceIndex > 0)
            {
                //Should always be postive
                p = p.Substring(0, endOfSentenceIndex);
            }

            bool hasRollBeenSet = false;
            bool hasPitchBeenSet = false;
            bool hasHeadingBeenSet = false;

            foreach (var part in p.Split(','))
            {
                string str = part.Trim();
                if (string.IsNullOrEmpty(str))
                {
                    // Empty fields still advance div, so div always equals the field's position in
                    // the sentence. For example, "$HRS03,,1.5" puts 1.5 in case 2 as the latitude.
                    ++div;
                    continue;
                }

                DateTime? utcTime;
                Dms latDms;
                Dms longDms;

                //Timestamp
                switch (div)
                {
                    case 1:

                        utcTime = DateTime.MinValue;
                        UtcParser.TryParse(part, ref utcTime);
                        if (utcTime.HasValue)
                        {
                            crescentVector.UtcTime = utcTime;
                            fixedGpsData.UtcTime = utcTime.Value;
                        }
                        break;
                    case 2: //Latitude

                        // Dms turns decimal degrees into the ddmm.mmmm form held in Value and
                        // keeps the sign apart, so "-10.375" gives South and Degrees 1022.5. An
                        // unreadable number leaves IsValid false, and the latitude is then left as
                        // it was.
                        latDms = new Dms(str);
                        if (latDms.IsValid)
                        {
                            fixedGpsData.Position.Latitude = new PositionalDegree();
                            fixedGpsData.Position.Latitude.Direction = (latDms.IsNegative ? Direction.South : Direction.North);
                            fixedGpsData.Position.Latitude.Degrees = (decimal)latDms.Value;
                        }
                        break;
                    case 3: //Longitude

                        longDms = new Dms(str);
                        if (longDms.IsValid)
                        {
                            fixedGpsData.Position.Longitude = new PositionalDegree();
                            fixedGpsData.Position.Longitude.Direction = (longDms.IsNegative ? Direction.West : Direction.East);
                            fixedGpsData.Position.Longitude.Degrees = (decimal)longDms.Value;
                        }
                        break;
                    case 4: //Height 

                        fixedGpsData.Elevation = new Elevation();
                        fixedGpsData.Elevation.UnitType = UnitType.Meters;
                        // decimal.Parse throws on a non-numeric height, heading, roll or pitch,
                        // and the exception leaves Update. Any fields read before it have already
                        // been written into the reading's objects.
                        fixedGpsData.Elevation.Value = decimal.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    case 5:
                        crescentVector.Heading = decimal.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
                        hasHeadingBeenSet = true;
                        break;

                    case 6:
                        crescentVector.Roll = decimal.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
                        hasRollBeenSet = true;
                        break;
                    case 7:
                        crescentVector.Pitch = decimal.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
                        hasPitchBeenSet = true;
                        break;
                    case 8:
                        // Fields are read left to right, so field 8 overwrites any heading taken
                        // from field 5.
                        crescentVector.Heading = decimal.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
                        hasHeadingBeenSet = true;
                        break;
                    default:
                        break;
                }

                ++div;
            }

            gpsReading.FixedGpsData = fixedGpsData;
            // The CrescentVector is assigned back only when field 5, 6, 7 or 8 was read.
            if (hasRollBeenSet || hasPitchBeenSet || hasHeadingBeenSet)
            {
                gpsReading.CrescentVector = crescentVector;
            }
        }

    }
}
