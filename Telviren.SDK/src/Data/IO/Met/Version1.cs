/*
 * Fills the list with one Profiel per PROFIEL element. Each element's content goes into a separate
 * buffer: the text before its first '<' is the header, and each METING child becomes a Meting.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Data.IO.Met
{
    public class Version1
    {
        public static void Read(StringBuffer _buffer, List<Profiel> list)
        {
            while (_buffer.NextNode("PROFIEL"))
            {
                StringBuffer profielBuf = new StringBuffer(_buffer.NodeValue());
                Profiel profiel = new Profiel();
                // read XYZ
                string header = profielBuf.ReadUntil("<");
                profiel.ReadHeaderItems(header);

                while (profielBuf.NextNode("METING"))
                {
                    profiel.Metingen.Add(new Meting(profielBuf.NodeValue()));
                    profielBuf.RemoveNode();
                }

				list.Add (profiel);
                // This moves the outer cursor past the profile. Without it, the next NextNode call
                // would match the same PROFIEL again.
                _buffer.RemoveNode();
            }
        }
    }
}
