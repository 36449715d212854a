/*
 * Geographic coordinate whose values can come from setters, from a protocol-buffer Geographic
 * message, or lazily from an NMEA string. Each getter whose backing field is still null calls
 * Parse, which runs ParseNMEA at most once. That parse fills only fields that are still null, so
 * explicitly set values take priority over values from the sentence. GPSReading does the decoding:
 * roll, pitch and heading come from its CrescentVector, and latitude and longitude come from the
 * first filled position.
 */
using System;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.GIS.GPS;

namespace Telviren.SDK.Messages.Coordinates
{
	/// <summary>
	/// Geographic coordinate, can be parsed by invoking the Parse-Method.
	/// </summary>
	public class GeographicCoordinate : Coordinate, IGeographicCoordinate
	{
        /// <summary>
        /// Latitude of this Coordinate.
        /// </summary>
        public double? Latitude
        {
            // A null latitude triggers a parse on first access; once the parse has run, null means
            // the sentence gave no usable value.
            get
            {
                if (!_latitude.HasValue)
                    Parse();
                return _latitude;
            }
            set
            {
                _latitude = value;
            }
        }

        /// <summary>
        /// Longitude of this Coordinate.
        /// </summary>
        public double? Longitude
        {
            get
            {
                if (!_longitude.HasValue)
                    Parse();
                return _longitude;
            }
            set
            {
                _longitude = value;
            }

        }

        /// <summary>
        /// Altitude of this Coordinate.
        /// </summary>
        public double? Altitude
        {
            get
            {
                if (!_altitude.HasValue)
                    Parse();
                return _altitude;
            }
            set
            {
                _altitude = value;
            }
        }

        /// <summary>
        /// Roll follows the same lazy pattern as the position values.
        /// </summary>
        public double? Roll
        {
            get
            {
                if (!_roll.HasValue)
                    Parse();
                return _roll;
            }
            set
            {
                _roll = value;
            }
        }
        public double? Pitch
        {
            get
            {
                if (!_pitch.HasValue)
                    Parse();
                return _pitch;
            }
            set
            {
                _pitch = value;
            }
        }
        /// <summary>
        /// ParseNMEA never sets _yaw, so Yaw is non-null only when set directly or taken from the
        /// protocol-buffer message; reading it still triggers a parse.
        /// </summary>
        public double? Yaw
        {
            get
            {
                if (!_yaw.HasValue)
                    Parse();
                return _yaw;
            }
            set
            {
                _yaw = value;
            }
        }

        /// <summary>
        /// NMEA-Transmission (decodable by GPSReading).
        /// </summary>
        public string NMEA { get; private set; }

        /// <summary>
        /// Set only from the protocol-buffer message.
        /// </summary>
        public string EPSG { get; private set; }

	    private double? _latitude;
        private double? _longitude;
        private double? _altitude;

	    private double? _roll;
        private double? _pitch;
        private double? _yaw;
        /// <summary>
        /// Receives the heading from the parsed sentence.
        /// </summary>
        private double? _heading;
        
        private GPSReading _gps;

        /// <summary>
        /// Set before the parse is attempted, so a failed or empty parse is never retried.
        /// </summary>
        private bool _isParsed;

        /// <summary>
        /// Manual parsing for the NMEA String.
        /// </summary>
        public void Parse()
        {
            // Calling Parse explicitly has the same effect as the first getter access, and does
            // nothing afterwards.
            if (!_isParsed)
                ParseNMEA();
        }

        /// <summary>
        /// Converts a nullable decimal to a nullable double, keeping null as null.
        /// </summary>
        private double? Decimal2Double(decimal? value)
        {
            if(value.HasValue)
                return Convert.ToDouble(value);
            return null;
        }

        public GeographicCoordinate(bool systemCoordinate) : base(systemCoordinate) { }

	    /// <summary>
	    /// Only stores the sentence; nothing is parsed until a getter or Parse runs.
	    /// </summary>
	    public GeographicCoordinate(string nmea, bool systemCoordinate)
            : base(systemCoordinate)
        {
            NMEA = nmea;
        }

        /// <summary>
        /// Copies only the fields the message marks as specified; the others stay null and can
        /// later be filled from the NMEA sentence, if the message carried one.
        /// </summary>
        public GeographicCoordinate(bool systemCoordinate, ProtocolBuffers.Coordinates.Geographic geographic) :base(systemCoordinate) {

            if (geographic.YSpecified)
                Latitude = geographic.Y;
            if (geographic.XSpecified)
                Longitude = geographic.X;
            if (geographic.ZSpecified)
                Altitude = geographic.Z;
            if (geographic.NMEASpecified)
                NMEA = geographic.NMEA;
            if (geographic.RollSpecified)
                Roll = geographic.Roll;
            if (geographic.PitchSpecified)
                Pitch = geographic.Pitch;
            if (geographic.YawSpecified)
                Yaw = geographic.Yaw;
            if (geographic.EPSGSpecified)
                EPSG = geographic.EPSG;
        }

        private void ParseNMEA()
        {
            try {
                _isParsed = true;
              // A null NMEA is parsed as an empty string.
              _gps = GPSReading.Parse(NMEA ?? string.Empty);
            }
            catch (FormatException)
            {
                // On a FormatException, every still-null value stays null; because _isParsed is
                // already true, the parse is not attempted again.
                return;
            }

            if (_gps != null)
            {
                // Each value is taken from the sentence only if it was not already set, so set
                // values are never overwritten.
                if (!_roll.HasValue && _gps.CrescentVector.Roll != null)
                    _roll = Decimal2Double(_gps.CrescentVector.Roll.Value);
                if (!_pitch.HasValue && _gps.CrescentVector.Pitch != null)
                    _pitch = Decimal2Double(_gps.CrescentVector.Pitch.Value);
                if (!_heading.HasValue && _gps.CrescentVector.Heading != null)
                    _heading = Decimal2Double(_gps.CrescentVector.Heading.Value);
            }
            // The summary position is preferred; the fixed GPS data position is used when the
            // summary's position is not filled.
            Position pos = FindFilledPosition(_gps.Summary.Position, _gps.FixedGpsData.Position);
            if (pos != null) {
                if (!_latitude.HasValue)
                    _latitude = pos.Latitude.ToDouble();
                if (!_longitude.HasValue)
                    _longitude = pos.Longitude.ToDouble();
            }
        }

        /// <summary>
        /// Returns the first position whose latitude and longitude degrees are both non-zero, or
        /// null when none qualifies; for example, a summary with zero latitude degrees falls
        /// through to the fixed GPS data position.
        /// </summary>
        private static Position FindFilledPosition(params Position[] positions)
        {
            foreach (Position position in positions)
            {
                if ((position.Latitude.Degrees != 0) &&
                    (position.Longitude.Degrees != 0))
                {
                    return position;
                }
            }

            return null;
        }
    }
}
