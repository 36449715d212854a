// Stand-in for SharpKml (SharpKml.Base): KML colour and coordinate values.
using System.Globalization;

namespace SharpKml.Base
{
    /// <summary>KML colour, written as aabbggrr hex.</summary>
    public struct Color32
    {
        public Color32(byte alpha, byte blue, byte green, byte red)
        {
            Alpha = alpha; Blue = blue; Green = green; Red = red;
        }

        public byte Alpha { get; }
        public byte Blue { get; }
        public byte Green { get; }
        public byte Red { get; }

        public static Color32 Parse(string value)
        {
            var v = uint.Parse(value.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }

        public override string ToString()
        {
            return Alpha.ToString("x2") + Blue.ToString("x2") + Green.ToString("x2") + Red.ToString("x2");
        }
    }

    /// <summary>Position: latitude and longitude in degrees, altitude in metres when given.</summary>
    public class Vector
    {
        public Vector() { }
        public Vector(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public Vector(double latitude, double longitude, double altitude) : this(latitude, longitude) { Altitude = altitude; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
    }
}
