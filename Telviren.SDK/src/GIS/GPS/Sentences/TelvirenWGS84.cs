/*
 * Reads HRS01/HRS02 lines into a fresh GgaData holding time, latitude, longitude and elevation and
 * a fresh PashrData holding time, heading, pitch and roll, then replaces FixedGpsData and
 * CrescentVector on the reading with them. GPSReading handles these after $GPGGA and $PASHR, so
 * they override those values, while PRDID and PTCF come later and can replace the heading data
 * again.
 */
using Telviren.SDK.GIS.GPS.Parsers;
using System;
using System.Globalization;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    public static class TelvirenWGS84
    {
        /// <summary>
        /// Reads HRS01/HRS02 fields by position. HRS01 has its (empty) quality field where HRS02
        /// has its time; both go on with latitude. Empty fields still advance the index so later
        /// positions stay aligned.
        /// </summary>
        public static void Update(GPSReading.TalkerID id, GPSReading gpsReading, string p)
        {
            var pashrData = new PashrData();
            var fixedGps = new GgaData();
            fixedGps.Position = new Position();
            int fieldIdx = 0;

            // trim off CRC if it exists
            var crcIndex = p.IndexOf("*");
            // The test is greater than zero, so a line without a '*' is read whole.
            if (crcIndex > 0)
            {
                p = p.Substring(0, crcIndex);
            }

            // Fields are numbered from the header, which is field 0.
            foreach (var field in p.Split(','))
            {
                var value = field.Trim();
                // Trim turns whitespace-only fields into "", so they count as empty and are
                // skipped while still advancing the index.
                if (value == null || value == "")
                {
                    fieldIdx++;
                    continue;
                }
                else
                {
                    switch (fieldIdx)
                    {
                        case 1:
                            // HasValue, not TryParse's return, decides whether the time is stored;
                            // utcTime starts at DateTime.MinValue, and the untrimmed field is what
                            // gets parsed.
                            DateTime? utcTime = DateTime.MinValue;
                            UtcParser.TryParse(field, ref utcTime);
                            if (utcTime.HasValue)
                            {
                                pashrData.UtcTime = utcTime;
                                fixedGps.UtcTime = utcTime.Value;
                            }
                            break;
                        case 2:
                            var lat = new Dms(value);
                            if (lat.IsValid)
                            {
                                fixedGps.Position.Latitude = new PositionalDegree();
                                // The hemisphere comes from the sign of the parsed value: negative
                                // means South here and West for longitude.
                                fixedGps.Position.Latitude.Direction = lat.IsNegative ? Direction.South : Direction.North;
                                fixedGps.Position.Latitude.Degrees = (decimal)((double)lat.Value);
                            }
                            break;
                        case 3:
                            var lon = new Dms(value);
                            if (lon.IsValid)
                            {
                                fixedGps.Position.Longitude = new PositionalDegree();
                                fixedGps.Position.Longitude.Direction = lon.IsNegative ? Direction.West : Direction.East;
                                fixedGps.Position.Longitude.Degrees = (decimal)((double)lon.Value);
                            }
                            break;
                        case 4:
                            fixedGps.Elevation = new Elevation();
                            fixedGps.Elevation.UnitType = UnitType.Meters;
                            // Elevation is stored in metres; NumberStyles.Float accepts exponents,
                            // and a non-numeric value here or in fields 5 to 7 throws out of
                            // Update.
                            fixedGps.Elevation.Value = decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                            break;
                        case 5:
                            pashrData.Heading = decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                            break;
                        case 6:
                            pashrData.Pitch = decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                            break;
                        case 7:
                            pashrData.Roll = decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                            break;
                    }
                    fieldIdx++;
                }
            }
            // Both are assigned even when every field was empty, leaving a Position with no
            // latitude or longitude set.
            gpsReading.FixedGpsData = fixedGps;
            gpsReading.CrescentVector = pashrData;
        }
    }
}
