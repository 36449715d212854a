/*
 * Builds a GeographicCoordinate from the protocol-buffer Geographic message. When an NMEA sentence
 * is present it is parsed first for orientation and position. Any X, Y and Z values that are
 * specified then overwrite longitude, latitude and altitude, so the numeric fields take precedence
 * over the sentence.
 */
namespace Telviren.SDK.Messages
{
	#region using directives

	using System;

	using Telviren.SDK.Data.Types;
	using Telviren.SDK.ProtocolBuffers.Coordinates;
	using Telviren.SDK.ProtocolBuffers.Data;
    using Telviren.SDK.GIS.GPS;

	#endregion

	public static class GeographicCoordinateFactory
	{
		public static Telviren.SDK.Messages.Coordinates.GeographicCoordinate Transform(bool systemCoordinate, Geographic geographic)
		{
            try
            {
                var result = new Telviren.SDK.Messages.Coordinates.GeographicCoordinate(geographic.NMEA, systemCoordinate);
                if (geographic.NMEASpecified)
                    ParseNMEA(geographic.NMEA, result);

                if (geographic.XSpecified)
                    result.Longitude = geographic.X;
                if (geographic.YSpecified)
                    result.Latitude = geographic.Y;
                if (geographic.ZSpecified)
                    result.Altitude = geographic.Z;

                return result;
                
            }
            catch (Exception)
            {
                // Any exception during construction or parsing discards everything gathered so far
                // and returns a coordinate constructed with false.
                return new Telviren.SDK.Messages.Coordinates.GeographicCoordinate(false);
            }
		}

        private static void ParseNMEA(string nmea, Telviren.SDK.Messages.Coordinates.GeographicCoordinate coordinate)
        {
            GPSReading nmeaReading = null;
            try
            {
                nmeaReading = GPSReading.Parse(nmea ?? string.Empty);
            }
            catch (FormatException)
            {
                // An unparsable sentence leaves the coordinate exactly as it was constructed.
                return;
            }
            if (nmeaReading != null)
            {
                // Orientation from the sentence only fills Roll, Pitch and Yaw that are still
                // null; Heading supplies Yaw.
                if (coordinate.Roll == null && nmeaReading.CrescentVector.Roll.HasValue)
                    coordinate.Roll = Decimal2Double(nmeaReading.CrescentVector.Roll.Value);
                if (coordinate.Pitch == null && nmeaReading.CrescentVector.Pitch.HasValue)
                    coordinate.Pitch = Decimal2Double(nmeaReading.CrescentVector.Pitch.Value);
                if (coordinate.Yaw == null && nmeaReading.CrescentVector.Heading.HasValue)
                    coordinate.Yaw = Decimal2Double(nmeaReading.CrescentVector.Heading.Value);
            }


            // The summary position is tried before the fixed GPS position, and whichever one
            // passes FindFilledPosition overwrites latitude and longitude.
            Position position = FindFilledPosition(nmeaReading.Summary.Position, nmeaReading.FixedGpsData.Position);

            if (position != null)
            {
                coordinate.Latitude = position.Latitude.ToDouble();
                coordinate.Longitude = position.Longitude.ToDouble();
            }

        }

        /// <summary>
        /// Keeps null as null; otherwise performs a plain decimal-to-double conversion.
        /// </summary>
        private static double? Decimal2Double(decimal? value)
        {
            if (value.HasValue)
                return Convert.ToDouble(value);

            return null;
        }

        private static Position FindFilledPosition(params Position[] positions)
        {
            foreach (var p in positions)
            {
                // A position counts as filled only when both degree parts are nonzero. For
                // example, a position with latitude degrees 0 and longitude degrees 12 is skipped,
                // and the next candidate is tried.
                if (p.Latitude.Degrees != 0 && p.Longitude.Degrees != 0)
                    return p;
            }
            return null;
        }

	}
}
