using System;
using System.Linq;
using System.Linq.Expressions;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// Hemisphere Clock messages.
    /// </summary>
    public class HRS10
    {
        // $HRS10,2rr,tttttt.ttt,m,ssss,hh,mm,ss,ppppppppp,rrrrrrrrr*hh

        public static bool TryGet(string nmea, out TimeSpan span)
        {
            // span stays TimeSpan.MinValue whenever false is returned.
            span = TimeSpan.MinValue;

            int idx = nmea.IndexOf('*');
            if (idx < 0)
                return false;

            String csvData = nmea.Substring(0, idx);
            String[] entries = csvData.Split(',');

            // Fields 5, 6 and 7 are hours, minutes and seconds. Field 9 is added as milliseconds,
            // so values over 999 carry into seconds, e.g. 1500 adds 1.5 s.
            if (entries.Count() == 10 && entries[0] == "$HRS10")
            {
                try
                {
                    int prev = int.Parse(entries[8]);
                    int count = int.Parse(entries[9]);
                    span = new TimeSpan(0, int.Parse(entries[5]), int.Parse(entries[6]), int.Parse(entries[7]), count);
                    // When field 9 is below field 8, the gap is added in whole seconds rounded up,
                    // e.g. 900 then 100 adds 1 s.
                    if (count < prev)
                    {
                        int dif = (int)System.Math.Ceiling((double)((prev - count) / 1000.0));
                        span = span.Add(TimeSpan.FromSeconds(dif));
                    }
                }
                catch (Exception e)
                {
                    // Any non-numeric field lands here, so the parse fails with false instead of
                    // throwing.
                    Console.WriteLine(e);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// This will update the clock message.
        /// </summary>
        /// <param name="gpsReading"></param>
        /// <param name="nmea"></param>
        public static bool Update(GPSReading gpsReading, string nmea)
        {
            TimeSpan span;
            if (TryGet(nmea, out span))
            {
                // The date stays at DateTime.MinValue's day, and a span of 24 hours or more moves
                // it forward.
                gpsReading.Summary.UtcDateTime = DateTime.MinValue + span;
                return true;
            }
            return false;
        }
    }
}
