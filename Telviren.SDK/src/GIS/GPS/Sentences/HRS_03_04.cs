/*
 * Parses both HRS03 and HRS04 sentences into new FixedGpsData and CrescentVector objects and puts
 * both into the GPSReading. This replaces the earlier objects even when no attitude field was
 * present. One switch serves both types by shifting the field index: for HRS04 the index is used
 * as is, and for any other talker ID one is added, so HRS03 field 1 lands where HRS04 field 2
 * does.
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
    public class HRS_03_04
    {
        public static void Update(GPSReading.TalkerID id, GPSReading gpsReading, string p)
        {
            PashrData crescentVector = new PashrData();
            GgaData fixedGpsData = new GgaData();
            fixedGpsData.Position = new Position();

            // Example: in an HRS03 sentence the time sits at field 1, so div 1 plus offset 1
            // reaches case 2. In HRS04 it sits at field 2, with offset 0.
            int timestampOffset = (id == GPSReading.TalkerID.HRS04 ? 0 : 1);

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

            foreach (var part in p.Split(','))
            {
                string str = part.Trim();
                if (string.IsNullOrEmpty(str))
                {
                    // Empty fields still count, which keeps the positions fixed when a value is
                    // missing.
                    ++div;
                    continue;
                }

                DateTime? utcTime;
                Dms latDms;
                Dms longDms;

                // Cases by shifted index: 2 is time, 3 latitude, 4 longitude, 5 height in meters,
                // 6 heading, 7 pitch, 8 roll, and 9 heading again, which overwrites case 6.
                switch (div + timestampOffset)
                {
                    case 2:

                        utcTime = DateTime.MinValue;
                        UtcParser.TryParse(part, ref utcTime);
                        if (utcTime.HasValue)
                        {
                            crescentVector.UtcTime = utcTime;
                            fixedGpsData.UtcTime = utcTime.Value;
                        }
                        break;
                    case 3: //Latitude

                        // Dms gives ddmm.mmmm and a sign, so "-10.375" becomes South 1022.5. An
                        // unreadable value leaves the latitude unset.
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
                        // A non-numeric height or attitude value makes decimal.Parse throw out of
                        // Update before the reading is changed.
                        fixedGpsData.Elevation.Value = decimal.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    case 6:
                        crescentVector.Heading = decimal.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    case 7:
                        crescentVector.Pitch = decimal.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    case 8:
                        crescentVector.Roll = decimal.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    case 9:
                        crescentVector.Heading = decimal.Parse(str, CultureInfo.InvariantCulture);
                        break;
                    default:
                        break;
                }

                ++div;
            }

            gpsReading.FixedGpsData = fixedGpsData;
            // This is assigned on every completed call, so an update without attitude fields
            // leaves the reading with an empty CrescentVector.
            gpsReading.CrescentVector = crescentVector;
        }
    }
}
