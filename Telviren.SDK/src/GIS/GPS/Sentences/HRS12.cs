/*
 * Makes an HRS12 sentence. The given time text goes unchanged after "$HRS12,", and the result is
 * whatever Checksum.TryAppend returns for that string.
 */
using System.Text;
using System.Linq;
using System.Linq.Expressions;
using Telviren.SDK.Utils.String;

namespace Telviren.SDK.GIS.GPS.Sentences
{
    /// <summary>
    /// Hemisphere Time of Day (TOD)  messages.
    /// </summary>
    public class HRS12
    {
        public static string Create(string time)
        {
            StringBuilder sb = new StringBuilder("$HRS12,");
            sb.Append(time);
            return Checksum.TryAppend(sb.ToString());
        }
    }
}
