/*
 * Converts signed decimal degrees into degree, minute, second and tenth parts, and into the
 * ddmm.mmmm number used in NMEA positions. Dms does the splitting from either a number or a
 * numeric string. NmeaDms pairs a latitude Dms with a longitude Dms and derives the N/S and E/W
 * letters from their signs.
 */
using System;
using System.Globalization;

namespace Telviren.SDK.GIS
{
    public class NmeaDms
    {
        public NmeaDms(double latitude, double longitude)
        {
            Latitude = new Dms(latitude);
            Longitude = new Dms(longitude);
        }

        public char NS
        {
            get { return Latitude.IsNegative ? 'S' : 'N'; }
        }
        public char EW
        {
            get { return Longitude.IsNegative ? 'W' : 'E'; }
        }

        public Dms Latitude { get; private set; }
        public Dms Longitude { get; private set; }



    }

    public class Dms
    {
        public double Value { get; private set; }
        public bool IsNegative { get; private set; }

        public double Degrees { get; private set; }
        public double Minutes { get; private set; }
        public double Seconds { get; private set; }
        public double Tenths { get; private set; }

        public bool IsValid { get; private set; }

        public Dms(string val)
        {
            this.IsValid = true;
            try
            {
                double origVal = double.Parse(val, CultureInfo.InvariantCulture);
                Parse(origVal);
            }
            catch (Exception e)
            {
                // Only the string constructor can mark the value invalid, which happens when
                // double.Parse fails on null or non-numeric text.
                this.IsValid = false;
            }
        }

        public Dms(double value)
        {
            this.IsValid = true;
            try
            {
                Parse(value);
            }
            catch (Exception e)
            {
                this.IsValid = true;
            }
        }

        /// <summary>
        /// Example: 10.375 gives Degrees 10 and fractional minutes 22.5, so Minutes is 22,
        /// fractional seconds 30, Seconds 30, Tenths 0 and Value 1022.5. -10.375 gives the same
        /// parts with IsNegative true.
        /// </summary>
        private void Parse(double value)
        {
            this.IsNegative = (value < 0);
            value = System.Math.Abs(value);
            this.Degrees = System.Math.Floor(value);
            double fractionalMinutes = (value - this.Degrees) * 60;
            double fractionalSeconds = (fractionalMinutes - System.Math.Floor(fractionalMinutes)) * 60;
            double fractionalTenths = (fractionalSeconds - System.Math.Floor(fractionalSeconds)) * 10;
            this.Minutes = System.Math.Floor(fractionalMinutes);
            this.Seconds = System.Math.Floor(fractionalSeconds);
            this.Tenths = System.Math.Floor(fractionalTenths);
            this.Value = this.Degrees * 100 + fractionalMinutes;
        }

        public override string ToString()
        {
            // Joins degrees, minutes, a '.', seconds and tenths, so 10.375 prints as 1022.300.
            return (this.Degrees).ToString() + this.Minutes.ToString() + "." + this.Seconds.ToString() + this.Tenths.ToString();
        }
    }
}
