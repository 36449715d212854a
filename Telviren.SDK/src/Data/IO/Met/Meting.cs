/*
 * Parses one comma-separated measurement of exactly six fields. Field 0 becomes a Codering, field
 * 1 is not read, and fields 2 to 5 become X, Y, Z1 and Z2. Any failure is logged and leaves Valid
 * false. Values parsed before the failure keep what was set.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Telviren.SDK.Data.IO.Met
{
    public class Meting
    {
        public static int ENTRIES_CNT = 6;

        public bool Valid { get; set; }
        public Codering ProfielPunt { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z1 { get; set; }
        public double Z2 { get; set; }

        public Meting(string input)
        {
            try
            {
                var splitted = input.Split(',');
                // For example "a,b,1,2,3,4" splits into six parts and passes. A trailing comma
                // would add a seventh part and be rejected.
                if (splitted.Count() != ENTRIES_CNT)
                {
                    throw new Exception("invalid input string");
                }

                ProfielPunt = ParseEnum<Codering>(splitted[0]);
                // Invariant culture means a dot is always the decimal separator, whatever the
                // machine locale.
                X = double.Parse(splitted[2], CultureInfo.InvariantCulture);
                Y = double.Parse(splitted[3], CultureInfo.InvariantCulture);
                Z1 = double.Parse(splitted[4], CultureInfo.InvariantCulture);
                Z2 = double.Parse(splitted[5], CultureInfo.InvariantCulture);

                Valid = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Valid = false;
            }
        }


        /// <summary>
        /// Matching ignores case. An unknown name throws, and the constructor catches this and
        /// marks the measurement invalid.
        /// </summary>
        public static T ParseEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
