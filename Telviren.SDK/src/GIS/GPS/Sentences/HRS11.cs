using System;
using System.Text;
using System.Linq;
using System.Linq.Expressions;
using Telviren.SDK.Utils.String;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// Hemisphere System Timestamp from timetag of recorded GPS message.
    /// </summary>
    public class HRS11
    {
        // Format:
        // $HRS11,epoch,epoch description*hh\r\n
        // 1) $HRS11 = message identifier
        // 2) epoch
        // 3) Epoch description = a short String that further clarifies the EPOCH.  
        // 4) *hh = message checksum
        // \r\n = message terminator

        public static string Create(ulong epoch, String desc)
        {
            // desc is appended as is. A comma in it adds a field, and TryGet then rejects the
            // message because it needs exactly three.
            StringBuilder sb = new StringBuilder("$HRS11,");
            sb.Append(epoch);
            sb.Append(",");
            sb.Append(desc);
            return Checksum.TryAppend(sb.ToString());
        }

        public static bool TryGet(string nmea, out TimeSpan span)
        {
            span = TimeSpan.MinValue;

            int idx = nmea.IndexOf('*');
            if (idx < 0)
            {
                return false;
            }

            String csvData = nmea.Substring(0, idx);
            string[] entries = csvData.Split(',');

            if (entries.Count() == 3 && entries[0] == "$HRS11")
            {
                long interval = 0;
                // Create takes a ulong but this parses a long, so epochs above long.MaxValue read
                // back as false.
                if (long.TryParse(entries[1], out interval))
                {
                    // The epoch counts microseconds and a tick is 100 ns, hence times 10, e.g.
                    // 1500000 gives 1.5 s.
                    span = TimeSpan.FromTicks(interval * 10);
                    return true;
                }
            }

            return false;
        }
    }
}
