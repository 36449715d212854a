/*
 * Reads a text mesh file that may hold several meshes sharing one grid size. The first line is a
 * "cols N rows M" header, followed by rows*cols lines of comma-separated x,y,z per mesh.
 * LoadMultiMeshFile opens the file and hands the stream to LoadMultiMeshFileFromStream. That
 * method switches the thread culture to en-us while parsing, remaps each point's axes, assigns UVs
 * from its grid position, and turns every grid into a flat quad list with four vertices per cell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Telviren.SDK.Utils.MeshGenerators
{
    public class MeshImporter
    {
        /// <summary>
        /// Load a mesh file with multiple meshes
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static List<List<MeshVertex>> LoadMultiMeshFile(string path)
        {
            if (!File.Exists(path))
            {
                // Fails before any stream is opened, so the finally block has nothing to dispose.
                throw new FileNotFoundException("file not found", path);
            }

            FileStream fs = null;

            try
            {
                // FileShare.Read lets other readers keep the file open at the same time.
                fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                return LoadMultiMeshFileFromStream(fs);
            }
            finally
            {
                if (fs != null)
                {
                    // The StreamReader inside the stream loader has normally closed this stream
                    // already; calling Dispose a second time on a FileStream has no further
                    // effect.
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Load a multi mesh stream
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static List<List<MeshVertex>> LoadMultiMeshFileFromStream(Stream s)
        {
            //
            // number parsing depends on culture
            //
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;
            try
            {
                // double.Parse and int.Parse below use the current culture, so en-us is forced to
                // make '.' the decimal separator. The finally block restores the caller's culture
                // even when parsing throws.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");

                if (!s.CanRead)
                {
                    throw new ArgumentException("supplied stream cannot be read", "s");
                }


                // Disposing this reader also closes the caller's stream s, so the stream cannot be
                // reused after this call.
                var sr = new StreamReader(s);
                List<string> lines = new List<string>();

                string line = sr.ReadLine();
                while (line != null)
                {
                    lines.Add(line);
                    line = sr.ReadLine();
                }

                sr.Dispose();

                string[] linesArray = lines.ToArray();
                List<List<MeshVertex>> result = new List<List<MeshVertex>>();

                // Both stay 0 when the input is empty, and then the length check below fails and
                // an empty list is returned.
                int rows = 0;
                int cols = 0;
                // first line informs the extend of the mesh
                if (linesArray.Length > 1)
                {
                    // Split() with no arguments splits on whitespace. Exactly four tokens are
                    // required, but only tokens 1 and 3 are read, as cols and rows; the keywords
                    // themselves are not checked.
                    string[] colStr = linesArray[0].Split();
                    if ((colStr.Length != 4))
                    {
                        throw new FormatException("file should start with 'cols <nr_cols> rows <nr_rows>'");
                    }

                    cols = int.Parse(colStr[1]);
                    rows = int.Parse(colStr[3]);
                }

                // do we have enough lines for all meshes
                if (linesArray.Length > (rows * cols))
                {
                    // pos starts past the header and is never reset, so each mesh continues
                    // reading where the previous one stopped.
                    int pos = 1;

                    // Integer division drops any trailing partial mesh. With cols 3 and rows 2
                    // there are 6 lines per mesh: 13 lines give (13-1)/6 = 2 meshes, and 15 lines
                    // also give 2, with the last 2 lines ignored.
                    int numMeshes = (linesArray.Length - 1) / (rows * cols);
                    for (int mi = 0; mi < numMeshes; mi++)
                    {
                        List<MeshVertex> points = new List<MeshVertex>();
                        for (int r = 0; r < rows; r++)
                        {
                            for (int c = 0; c < cols; c++)
                            {
                                // Each line must split on commas into exactly three values, or a
                                // FormatException is thrown.
                                string[] coords = linesArray[pos].Split(',');
                                if (coords.Length != 3)
                                {
                                    throw new FormatException("coordinates should consist of 3 floating point values");
                                }

                                MeshVertex v = new MeshVertex();

                                double z = double.Parse(coords[2]);
                                double y = double.Parse(coords[1]);
                                double x = double.Parse(coords[0]);

                                // The file's (x, y, z) is stored as (-y, z, x).
                                v.Coord.X = -1.0 * y;
                                v.Coord.Y = z;
                                v.Coord.Z = x;
                                // U is c/cols, so the last column never reaches 1; with cols 4 the
                                // U values are 0, .25, .5, .75. V is flipped so that row 0 gets 1,
                                // and with rows 2 the V values are 1 and 0.5.
                                v.U = c / (double)cols;
                                v.V = 1.0 - (r / (double)rows);

                                points.Add(v);
                                pos++;
                            }
                        }

                        // Each of the (rows-1)*(cols-1) cells adds its corners in the order TL,
                        // TR, BR, BL. A 3x2 grid gives 2 quads and 8 vertices; shared corners are
                        // repeated as separate struct copies.
                        List<MeshVertex> quads = new List<MeshVertex>();
                        for (int r = 0; r < rows - 1; r++)
                        {
                            for (int c = 0; c < cols - 1; c++)
                            {
                                MeshVertex topLeft = GetRowColumnVertex(points, r, c, cols);
                                MeshVertex topRight = GetRowColumnVertex(points, r, c + 1, cols);
                                MeshVertex bottomRight = GetRowColumnVertex(points, r + 1, (c + 1), cols);
                                MeshVertex bottomLeft = GetRowColumnVertex(points, r + 1, c, cols);

                                quads.Add(topLeft);
                                quads.Add(topRight);
                                quads.Add(bottomRight);
                                quads.Add(bottomLeft);
                            }
                        }

                        result.Add(quads);
                    }
                }

                return result;
            }
            finally 
            {
                Thread.CurrentThread.CurrentCulture = ci;
            }

            
        }

        /// <summary>
        /// Grid points are stored row by row, so (r, c) maps to index r*cols + c.
        /// </summary>
        private static MeshVertex GetRowColumnVertex(List<MeshVertex> points, int r, int c, int cols)
        {
            return points[r * cols + c];
        }
    }
}
