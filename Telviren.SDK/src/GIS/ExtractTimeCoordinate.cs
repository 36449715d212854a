using System;
using Telviren.SDK.GIS.GPS.Sentences;

namespace Telviren.SDK.GIS
{
    public static class ExtractTimeCoordinate
    {
        /// <summary>
        /// Given NMEA input string of any type, this function extracts the UTC time field of the input string,
        /// and if parse is successful, returns a nullable double value with the UTC time in seconds.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static double? Extract(string input)
        {
            string[] entries = input.Split(',');
            int timeIndex = 1;

            try
            {
                if (entries[timeIndex] == "EVT")
                {
                    return ParseEvtMessageId(entries);
                }

                if (input.StartsWith("$PSSN")) timeIndex = 2;
                // The hhmmss field is converted to seconds, e.g. "123519.00" gives 45319.
                double raw = double.Parse(entries[timeIndex], System.Globalization.CultureInfo.InvariantCulture);
                return System.Math.Floor(raw / 10000) * 3600 + (System.Math.Floor(raw / 100) % 100) * 60 + raw % 100;
            }
            catch (Exception e) { }

            return null;
        }


        private static double ParseEvtMessageId(string[] blocks)
	    {
	        DateTime epochDate = new DateTime(1980, 1, 6);
	        // Field 5 counts weeks and field 6 days, both added to epochDate.
	        TimeSpan blk5   = TimeSpan.FromDays(int.Parse(blocks[5]) * 7 + int.Parse(blocks[6]));
	        TimeSpan blk7   = TimeSpan.FromSeconds(int.Parse(blocks[7].Split(new char[] {'*'})[0]));
            // Field 2 must have exactly six fraction digits, otherwise ParseExact throws and
            // Extract returns null.
            TimeSpan blk2   = TimeSpan.ParseExact(blocks[2], @"hhmmss\.ffffff", System.Globalization.CultureInfo.InvariantCulture);
		    DateTime date   = (epochDate + blk5) + blk2;
		
		    return SecondsOfWeek(date);
	    }
	
	    /// <summary>
	    /// Seconds since the preceding Sunday midnight, e.g. Monday 01:00:00 gives 90000.
	    /// </summary>
	    private static double SecondsOfWeek(DateTime t)
	    {
		    var sunday = new DateTime(t.Year, t.Month, t.Day, 0, 0, 0);
		    while (sunday.DayOfWeek != DayOfWeek.Sunday) sunday = sunday.AddDays(-1);
		    return (t - sunday).TotalSeconds;
	    }
    }
}
