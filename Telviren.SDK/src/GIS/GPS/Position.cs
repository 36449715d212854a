/*
 * Holds a latitude and longitude as two PositionalDegree values and writes and reads them as
 * "lat;lon". Each half uses the "degrees,direction" form that PositionalDegree.ToString writes.
 * Parse splits on ';' and hands each half to PositionalDegree.Parse, so the output of ToString
 * parses back.
 */
using System;

namespace Telviren.SDK.GIS.GPS
{
    public class Position
    {
        protected PositionalDegree _latitude = new PositionalDegree();
        protected PositionalDegree _longitude = new PositionalDegree();

        public PositionalDegree Latitude { get { return _latitude; } set { _latitude = value; } }
        public PositionalDegree Longitude { get { return _longitude; } set { _longitude = value; } }

        public override string ToString()
        {
            return _latitude.ToString() + ";" + _longitude.ToString();
        }

        public static Position Parse(string inputString)
        {
            var position = new Position();
            string[] components = inputString.Split(';');
            // Fewer than two ';' parts throws, and extra parts are ignored. A half without a comma
            // becomes a default PositionalDegree instead of an error.
            if (components.Length < 2) { throw new FormatException(); }
            position.Latitude = PositionalDegree.Parse(components[0]);
            position.Longitude = PositionalDegree.Parse(components[1]);
            return position;
        }

        /// <summary>
        /// Checks whether a value can be parsed into a Position object
        /// </summary>
        /// <param name="inputString"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static bool Parse(string inputString, out Position position)
        {
            // This overload is named Parse, yet it catches any exception and returns false with a
            // null position.
            try { position = Parse(inputString); return true; }
            catch (Exception) { position = null; return false; }
        }
    }
}
