/*
 * Geographic coordinate whose values are fixed at construction. The constructors chain, each one
 * adding further values, so any value not passed stays null. The two richest constructors also
 * build a comma-separated NMEA-style sentence from the values, using Converter and Checksum. The
 * other constructors leave NMEA as an empty string.
 */
using System;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Utils.String;

namespace Telviren.SDK.Messages.Coordinates {
    /// <summary>
    /// Geographic Coordinate
    /// </summary>
    public class GeoGraphicCoordinateSimple : Coordinate, IGeographicCoordinate {

        public GeoGraphicCoordinateSimple(bool systemCoordinate)
            : base(systemCoordinate)
        {
            // Every other constructor chains here, so NMEA starts empty rather than null.
            NMEA = "";
        }

        public GeoGraphicCoordinateSimple(bool systemCoordinate, double lat, double lon)
            : this(systemCoordinate)
        {
            Latitude = lat;
            Longitude = lon;
        }

        public GeoGraphicCoordinateSimple(bool systemCoordinate, double lat, double lon, double alt)
            : this(systemCoordinate, lat, lon)
        {
            Altitude = alt;
        }

        public GeoGraphicCoordinateSimple(bool systemCoordinate, double lat, double lon, double alt, double yaw)
            : this(systemCoordinate, lat, lon, alt)
        {
            Yaw = yaw;
        }

        /// <summary>
        /// Chains only to the base constructor and sets all six values itself instead of going
        /// through the shorter overloads.
        /// </summary>
        public GeoGraphicCoordinateSimple(bool systemCoordinate, double lat, double lon, double alt, double roll, double pitch, double yaw)
            : this(systemCoordinate)
        {
            Latitude = lat;
            Longitude = lon;
            Altitude = alt;
            Roll = roll;
            Pitch = pitch;
            Yaw = yaw;
            var QualityString = string.Empty;

            // Field order is latitude, longitude, altitude, yaw, pitch, roll, which differs from
            // the parameter order roll, pitch, yaw; QualityString fills the slot right after the
            // sentence tag.
            var nmea = "$HRS01," + QualityString + ","
                       + Converter.IC(lat) + ","
                       + Converter.IC(lon) + ","
                       + Converter.IC(alt) + ","
                       + Converter.IC(yaw) + ","
                       + Converter.IC(pitch) + ","
                       + Converter.IC(roll);
            // The sentence passes through Checksum.TryAppend, and its result is what NMEA holds.
            NMEA = Checksum.TryAppend(nmea);
        }

        public GeoGraphicCoordinateSimple(bool systemCoordinate, DateTime utc, double lat, double lon, double alt, double roll, double pitch, double yaw)
            : this(systemCoordinate)
        {
            Latitude = lat;
            Longitude = lon;
            Altitude = alt;
            Roll = roll;
            Pitch = pitch;
            Yaw = yaw;

            // Same layout as the $HRS01 sentence, except that the second field is the UTC time as
            // formatted by Converter.UTC.
            var nmea = "$HRS02," + Converter.UTC(utc) + ","
                       + Converter.IC(lat) + ","
                       + Converter.IC(lon) + ","
                       + Converter.IC(alt) + ","
                       + Converter.IC(yaw) + ","
                       + Converter.IC(pitch) + ","
                       + Converter.IC(roll);
            NMEA = Checksum.TryAppend(nmea);
        }

        /// <summary>
        /// Setters are private, so these values change only through the constructors.
        /// </summary>
        public double? Latitude { get; private set; }

        public double? Longitude { get; private set; }

        public double? Altitude { get; private set; }

        public double? Roll { get; private set; }

        public double? Pitch { get; private set; }

        public double? Yaw { get; private set; }

        public string NMEA { get; private set; }

        public string EPSG { get; private set; } //Provide EPSG for target Coordinate-System
    }
}
