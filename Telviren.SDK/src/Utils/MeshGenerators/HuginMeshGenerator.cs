using Telviren.SDK.Data.Types;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Telviren.SDK.Utils.MeshGenerators
{
    /// <summary>
    /// Wraps the external transform tool for one stitching project; camera and panorama sizes are
    /// read once from the project file in the constructor.
    /// </summary>
    public class HuginMeshGenerator
    {
        /*        
         Generate Hugin 3d mesh using utility: C:\Program Files\Hugin\bin\PTTranopt.exe
        
         Install Hugin: https://wiki.panotools.org/Hugin_Tools_for_Windows,
         
         Utility to generate mesh transformation: https://wiki.panotools.org/Panotools_optimisation
           PanoTrafoExe.exe [-i] [-r] d-file image-nr < input > output
           The program will take the control points from stdin and generates the mapping points on stdout. Alternatively stdin and stdout can be specified directly, in this case -r should be used (reverse triangulation)

         Input format: u,v coordinates
         Output format: x,y,z coordinates

        PanoTrafoExe.exe [-i] [-r] d-file image-nr < input > output
  The program will take the control points from stdin and generates the mapping points 
        on stdout. Alternatively stdin and stdout can be specified directly, in this case -r 
        should be used (reverse triangulation).

        The input format expectes a uv coordinate:

	(float) (float)
	(float) (float)
	(float) (float)
        
        The mesh generator for a 3d mesh:
        1. 4 vertices form a quad
        2. X, Y, Z, UV

	(float) (float) (float) (float) (float)
	(float) (float) (float) (float) (float)
	(float) (float) (float) (float) (float)
        
         */

        private string _projectFile;
        private string _panoTrafoExe;

        private List<Size> _cameraSize;
        private Size _panoramaSize;

        public HuginMeshGenerator(string projectFile, string panoTrafoExe)
        {
            _projectFile = projectFile;
            _panoTrafoExe = panoTrafoExe;

            _cameraSize = new List<Size>();

            // Parsing runs here, so a missing file, a line without a "w"/"h" token or a
            // non-integer value fails construction.
            ParseHuginProjectFile();
        }

        
        public int NumCams()
        {
            if(_cameraSize != null)
            {
                return _cameraSize.Count;
            }

            return 0;
        }

        /// <summary>
        /// Only lines starting with "i" count as cameras, in file order, so camera number N is the
        /// Nth such line.
        /// </summary>
        private void ParseHuginProjectFile()
        {
            List<string> lines = File.ReadAllLines(_projectFile).ToList();

            // find camera images
            List<string> images = lines.FindAll((l) => l.StartsWith("i"));           
            foreach(string image  in images)
            {
                int width = GetIntParameter(image, "w");
                int height = GetIntParameter(image, "h");

                _cameraSize.Add(new Size(width, height));
            }
            
            // find panorama size
            string panorama = lines.FirstOrDefault((l) => l.StartsWith("p"));
            // If no line starts with "p", panorama is null and GetIntParameter throws.
            int panoW = GetIntParameter(panorama, "w");
            int panoH = GetIntParameter(panorama, "h");            
            _panoramaSize = new Size(panoW, panoH);
        }

        /// <summary>
        /// Takes the first space-separated token that starts with prefix; a missing token gives
        /// null and throws, and a non-integer value throws on int.Parse.
        /// </summary>
        private int GetIntParameter(string line, string prefix)
        {
            List<string> lineParts = line.Split(' ').ToList();
            string trimmed = lineParts.FirstOrDefault((lc) => lc.StartsWith(prefix));
            string valueStr = trimmed.Substring(prefix.Length);
            return int.Parse(valueStr);
        }

        /// <summary>
        /// Samples a horizontalVertices x verticalVertices grid over the camera image, sends it
        /// through the tool, and returns four vertices per quad. Example: a 4000x3000 camera with
        /// 5x4 vertices gives steps of 800 and 750 pixels, and the last sample falls one step short
        /// of the image edge.
        /// </summary>
        public List<Vertex> Generate(int cameraNr, int horizontalVertices, int verticalVertices)
        {
            double basisVertexVertical = _cameraSize[cameraNr].Height/ (double)verticalVertices;
            double basisVertexHorizontal = _cameraSize[cameraNr].Width/ (double)horizontalVertices;

            var input = new StringBuilder();
            var lines = new List<string>();
            for (int v = 0; v < verticalVertices; v++)
            {
                double vert = v * basisVertexVertical;
                for (int h = 0; h < horizontalVertices; h++)
                {
                    double horz = h * basisVertexHorizontal;
                    input.AppendLine(string.Format("{0} {1}", horz, vert));
                }
            }

            // replace decimal seperator with a '.'
            string inputs = input.ToString();
            // Numbers are formatted in the current culture, so a comma decimal separator is turned
            // into a period for the tool; this relies on the space-separated format never using
            // commas otherwise.
            inputs = inputs.Replace(',', '.');

            Process proc = new Process();
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardInput = true;
            proc.StartInfo.FileName = _panoTrafoExe;
            proc.StartInfo.Arguments = string.Format("\"{0}\" {1}", _projectFile, cameraNr);
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            proc.Start();
            // Stdout is read asynchronously before stdin is written, so the tool cannot stall on a
            // full output pipe while this side is still writing.
            Task<string> outputTask = proc.StandardOutput.ReadToEndAsync();
            proc.StandardInput.Write(inputs);
            // Closing stdin signals end of input; the tool waits for it before finishing.
            proc.StandardInput.Close();
            proc.WaitForExit();
            string output = outputTask.Result;
            List<Vertex> vertices = new List<Vertex>();
            string[] fileLines = output.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-us");
            int lineNr = 0;
            for (int v = 0; v < verticalVertices; v++)
            {
                double vert = v * basisVertexVertical;
                for (int h = 0; h < horizontalVertices; h++)
                {
                    double horz = h * basisVertexHorizontal;

                    // Output lines are taken in the same order as the input samples; fewer output
                    // lines than samples throws here.
                    string[] split = fileLines[lineNr++].Split(' ');

                    double lon = double.Parse(split[0], ci);
                    double lat = double.Parse(split[1], ci);

                    // Maps panorama pixels to angles. For a 2000x1000 panorama, lon 1500 gives
                    // +pi/2, and lat 0 gives +pi/2, which is the top row.
                    double lon_rad = System.Math.PI * (lon - _panoramaSize.Width / 2d) / (_panoramaSize.Width / 2d);
                    double lat_rad = -System.Math.PI / 2 * (lat - _panoramaSize.Height / 2d) / (_panoramaSize.Height / 2d);

                    // Places each point on a sphere of radius 10, with Y as the up axis.
                    float x = 10 * (float)(System.Math.Cos(lat_rad) * System.Math.Cos(lon_rad));
                    float y = 10 * (float)(System.Math.Sin(lat_rad));
                    float z = 10 * (float)(System.Math.Cos(lat_rad) * System.Math.Sin(lon_rad));

                    float um = (float)(horz / _cameraSize[cameraNr].Width);
                    float vm = (float)(vert / _cameraSize[cameraNr].Height);
                    Vertex vertex = new Vertex(x, y, z, um, vm);

                    vertices.Add(vertex);
                }
            }

            return GenerateQuads(vertices, horizontalVertices, verticalVertices);
        }

        /// <summary>
        /// Expects grid in row-major order; every cell adds topLeft, topRight, bottomRight,
        /// bottomLeft. A 5x4 grid gives 4*3 cells, which is 48 vertices.
        /// </summary>
        private static List<Vertex> GenerateQuads(List<Vertex> grid, int horizontal_segments, int vertical_segments)
        {
            List<Vertex> quads = new List<Vertex>();
            for (int r = 0; r < vertical_segments - 1; r++)
            {
                for (int c = 0; c < horizontal_segments - 1; c++)
                {
                    Vertex topLeft = GetRowColumnVertex(grid, r, c, horizontal_segments);
                    Vertex topRight = GetRowColumnVertex(grid, r, c + 1, horizontal_segments);
                    Vertex bottomRight = GetRowColumnVertex(grid, r + 1, c + 1, horizontal_segments);
                    Vertex bottomLeft = GetRowColumnVertex(grid, r + 1, c, horizontal_segments);

                    quads.Add(topLeft);
                    quads.Add(topRight);
                    quads.Add(bottomRight);
                    quads.Add(bottomLeft);
                }
            }

            return quads;
        }

        private static Vertex GetRowColumnVertex(List<Vertex> points, int r, int c, int cols)
        {
            return points[r * cols + c];
        }
    }
}
