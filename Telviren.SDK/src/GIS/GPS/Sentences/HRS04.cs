/*
 * Builds fresh FixedGpsData and CrescentVector objects from an HRS04 sentence and places them in
 * the GPSReading, replacing what it held before. After the text following '*' is cut off, the rest
 * is split on commas and the fields are counted by position. Field 2 is time, 3 latitude, 4
 * longitude, 5 height in meters, 6 heading, 7 roll, 8 pitch and 9 heading again. Fields 0 and 1,
 * and any past 9, are ignored.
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
    public class HRS04
    {
        public static void Update(GPSReading.TalkerID id, GPSReading gpsReading, string p)
        {
            // Because these objects are new, no value the reading held before is carried over. A
            // sentence without a latitude never assigns Position.Latitude in the new data.
            PashrData crescentVector = new PashrData();
            GgaData fixedGpsData = new GgaData();
            fixedGpsData.Position = new Position();

            /**
             * Clean out all the junk that follows the '*'
             */
            int div = 0;
            int endOfSentenceIndex = p.IndexOf("*");
            if (endOfSentenceIndex > 0)
            {
                //Should always be postive
                p = p.Substring(0, endOfSentenceIndex);
            }

            bool hasHeadingBeenSet = false;

            foreach (var part in p.Split(','))
            {
                string str = part.Trim();
                if (string.IsNullOrEmpty(str))
                {
                    // Counting empty fields keeps div equal to the field's index, so a blank time
                    // field does not shift the latitude into case 2.
                    ++div;
                    continue;
                }

                DateTime? utcTime;
                Dms latDms;
                Dms longDms;

                //Timestamp
                switch (div)
                {
                    case 2:

                        utcTime = DateTime.MinValue;
                        // The untrimmed part is passed. UtcParser splits hhmmss, so 123519 becomes
                        // 12:35:19 on today's UTC date.
                        UtcParser.TryParse(part, ref utcTime);
                        if (utcTime.HasValue)
                        {
                            crescentVector.UtcTime = utcTime;
                            fixedGpsData.UtcTime = utcTime.Value;
                        }
                        break;
                    case 3: //Latitude

                        // Decimal degrees become ddmm.mmmm, with the sign carried as the
                        // direction: "10.375" gives North and 1022.5.
                        latDms = new Dms(str);
                        if (latDms.IsValid)
                        {
                            fixedGpsData.Position.Latitude = new PositionalDegree();
                            fixedGpsData.Position.Latitude.Direction = (latDms.IsNegative ? Direction.South : Direction.North);
                            fixedGpsData.Position.Latitude.Degrees = (decimal)latDms.Value;
                        }
                        break;
                    case 4: //Longitude

                        longDms = new Dms(str);
                        if (longDms.IsValid)
                        {
                            fixedGpsData.Position.Longitude = new PositionalDegree();
                            fixedGpsData.Position.Longitude.Direction = (longDms.IsNegative ? Direction.West : Direction.East);
                            fixedGpsData.Position.Longitude.Degrees = (decimal)longDms.Value;
                        }
                        break;
                    case 5: //Height 

                        fixedGpsData.Elevation = new Elevation();
                        fixedGpsData.Elevation.UnitType = UnitType.Meters;
                        fixedGpsData.Elevation.Value = decimal.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    case 6:
                        // Any of fields 6 to 9 raises hasHeadingBeenSet, so one readable attitude
                        // field is enough for the new CrescentVector to replace the old one.
                        crescentVector.Heading = decimal.Parse(str, CultureInfo.InvariantCulture);
                        hasHeadingBeenSet = true;
                        break;
                    case 7:
                        crescentVector.Roll = decimal.Parse(str, CultureInfo.InvariantCulture);
                        hasHeadingBeenSet = true;
                        break;
                    case 8:
                        crescentVector.Pitch = decimal.Parse(str, CultureInfo.InvariantCulture);
                        hasHeadingBeenSet = true;
                        break;
                    case 9:
                        // A heading in field 9 overwrites one read from field 6.
                        crescentVector.Heading = decimal.Parse(str, CultureInfo.InvariantCulture);
                        hasHeadingBeenSet = true;
                        break;
                    default:
                        break;
                }

                ++div;
            }

            // FixedGpsData is replaced on every call that reaches this point. A non-numeric height
            // or attitude field makes decimal.Parse throw before this point, so the reading is
            // left untouched.
            gpsReading.FixedGpsData = fixedGpsData;
            if (hasHeadingBeenSet)
            {
                gpsReading.CrescentVector = crescentVector;
            }
        }
    }
}
