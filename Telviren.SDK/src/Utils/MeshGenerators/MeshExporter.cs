/*
 * Writes a list of mesh vertices to a file in the chosen format. Only the tab-separated ASC text
 * layout is implemented, holding one position per line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Telviren.SDK.Utils.MeshGenerators
{
    public class MeshExporter
    {
        public static void Save(string path, List<MeshVertex> mesh, MeshFormat fmt)
        {
            switch (fmt)
            {
                // Asc is the only handled case, so any other MeshFormat value falls through the
                // switch and no file is written.
                case MeshFormat.Asc:
                    {
                        SaveAsAsc(path, mesh);
                    }
                    break;
            }
        }

        /// <summary>
        /// Each vertex becomes one line "X&lt;tab&gt;Y&lt;tab&gt;Z". U, V and W are not written, so
        /// the quad layout and texture coordinates are lost.
        /// </summary>
        private static void SaveAsAsc(string path, List<MeshVertex> mesh)
        {
            var sb = new StringBuilder();

            foreach (MeshVertex vertex in mesh)
            {
                sb.Append(vertex.Coord.X.ToString());
                sb.Append("\t");
                sb.Append(vertex.Coord.Y.ToString());
                sb.Append("\t");
                sb.Append(vertex.Coord.Z.ToString());
                sb.Append(Environment.NewLine);
            }

            string output = sb.ToString();

            // replace decimal seperator with a '.'
            output = output.Replace(',', '.');

            // Overwrites any existing file at the path.
            File.WriteAllText(path, output);
        }
    }
}
