using Telviren.SDK.Interfaces.Geometries;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Point cloud loaded from a PLY text file, exposed as a multi-point whose coordinates are only
    /// its two bounding-box corners.
    /// </summary>
    public class PointCloud : IMultiPoint

    {
        public IEnumerable<IPoint> Points
        { get
            {
                return _points.AsEnumerable();
            } 
        }

        /// <summary>
        /// Kept in the order the data lines appear in the file.
        /// </summary>
        private List<IPoint> _points;
        /// <summary>
        /// Always two entries: index 0 holds the minimum corner, index 1 the maximum corner.
        /// </summary>
        private ICoordinate[] _boundingbox;

        public int SRID
        {
            get
            {
                // We have no SRID
                return -1;
            }
        }

        public string ToWkt()
        {
            return null;
        }

        public byte[] ToWkb()
        {
            return null;
        }

        public string ToWkt(bool EmitZ)
        {
            return null;
        }

        public string ToWkt(bool EmitZ, bool EmitSRID)
        {
            return null;
        }

        public string ToWkt(bool EmitZ, bool EmitSRID, bool EmitM)
        {
            return null;
        }

        public byte[] ToWkb(bool EmitZ)
        {
            return null;
        }

        public byte[] ToWkb(bool EmitZ, bool EmitSRID)
        {
            return null;
        }

        public byte[] ToWkb(bool EmitZ, bool EmitSRID, bool EmitM)
        {
            return null;
        }

        /// <summary>
        /// Yields the two bounding-box corners, not the individual points; a new or empty cloud
        /// gives two points at the origin.
        /// </summary>
        public IEnumerable<ICoordinate> Coordinates
        {
            get 
            {
                return _boundingbox.AsEnumerable();
            }
        }

        public int CompareTo(object obj)
        {
            return 0;
        }

        public int CompareTo(IGeometry other)
        {
            return 0;
        }

        public bool Equals(IGeometry other)
        {
            return true;
        }

        /// <summary>
        /// /// Constructor
        /// </summary>
        public PointCloud()
        {
            _points = new List<IPoint>();

            // Uninitialized boundingbox. 
            _boundingbox = new ICoordinate[2];
            // Both corners stay at the origin until a PLY load finds at least one data line.
            _boundingbox[0] = new PointCloudCoordinate(0, 0, 0);
            _boundingbox[1] = new PointCloudCoordinate(0, 0, 0);
        }
        
        /// <summary>
        /// Reads a PLY from a file
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static PointCloud ReadFromPly(string fileName)
        {
            // Setup some initial data so that the first (correct) data point gets assigned the right bounding box
            double minZ = Double.MaxValue;
            // Minimums start at Double.MaxValue and maximums at Double.MinValue (the most negative
            // double), so the first parsed point sets every bound.
            double minY = Double.MaxValue;
            double minX = Double.MaxValue;
            double maxZ = Double.MinValue;
            double maxY = Double.MinValue;
            double maxX = Double.MinValue;
            
            // Prepare an empty variable for a pointcloud
            PointCloud returnValue = new PointCloud();



            // Load all lines in a file to memory
            List<string> allLines = File.ReadAllLines(fileName).ToList();
            // Check for header end
            int dataOffset = allLines.FindIndex(l => l.StartsWith("end_header", StringComparison.OrdinalIgnoreCase));

            // Variable to holde the currently processed line in the PLY file
            PointCloudPoint currentPoint = null;

            // Check if the end_header is present in the PLY file and if there is any data present after it
            if (dataOffset > -1)
            {
                // iterate data
                for (int i = dataOffset + 1; i < allLines.Count; i++)
                {
                    // Parse the PLY file line in a PointCloudPoint
                    currentPoint = ParseLine(allLines[i]);
                    if (currentPoint == null) { continue; }

                    // Update bounding box
                    if (currentPoint.Coordinates.First().X < minX) { minX = currentPoint.Coordinates.First().X; }
                    if (currentPoint.Coordinates.First().Y < minY) { minY = currentPoint.Coordinates.First().Y; }
                    if (currentPoint.Coordinates.First().Z < minZ) { minZ = currentPoint.Coordinates.First().Z; }
                    if (currentPoint.Coordinates.First().X > maxX) { maxX = currentPoint.Coordinates.First().X; }
                    if (currentPoint.Coordinates.First().Y > maxY) { maxY = currentPoint.Coordinates.First().Y; }
                    if (currentPoint.Coordinates.First().Z > maxZ) { maxZ = currentPoint.Coordinates.First().Z; }
                    // Both corners are rebuilt after every point, so they always match the points
                    // read so far.
                    returnValue._boundingbox[0] = new PointCloudCoordinate(minX, minY, minZ);
                    returnValue._boundingbox[1] = new PointCloudCoordinate(maxX, maxY, maxZ);

                    // Add data point to pointcloud
                    returnValue._points.Add(currentPoint);
                }
            }

            // A file with no end_header line yields an empty cloud rather than an error.
            return returnValue;
        }

        /// <summary>
        /// Maps value onto a blue-to-red ramp after clamping it to [min, max]; e.g. value 5 with
        /// min 0 and max 10 gives v 0.5, so b = r = 128 (127.5 rounds to even).
        /// </summary>
        public static int[] HeatMapColor(decimal value, decimal min, decimal max)
        {
            if( value > max)
            {
                value = max;
            }
            if(value < min)
            {
                value = min;
            }
            // Throws DivideByZeroException when min equals max.
            decimal v = (value - min) / (max - min);
            // v stays within 0..1 because of the clamping above, so Convert.ToByte never
            // overflows.
            int b = Convert.ToByte(255 * v);
            int r = Convert.ToByte(255 * (1 - v));
            int g = 0;

            // Element order is 255, b, r, g; the leading 255 is fixed.
            return new int[]{255, b, r, g};
        }

        /// <summary>
        /// Maps val onto a blue, green, red colour ramp across [min, max]; e.g. val 0.4 of 0..1
        /// gives b 153, g 127, r 0.
        /// </summary>
        public static byte[] FauxColourRGB(double val, double min, double max)
        {
            byte r = 0;
            byte g = 0;
            byte b = 0;

            // Not clamped: a value below min turns negative and its blue cast falls out of byte
            // range, and min equal to max gives NaN or infinity.
            val = (val - min) / (max - min);
            if (val <= 0.2) { b = (byte)((val / 0.2) * 255); }
            else if (val > 0.2 && val <= 0.7) { b = (byte)((1.0 - ((val - 0.2) / 0.5)) * 255); }
            if (val >= 0.2 && val <= 0.6) { g = (byte)(((val - 0.2) / 0.4) * 255); }
            else if (val > 0.6 && val <= 0.9) { g = (byte)((1.0 - ((val - 0.6) / 0.3)) * 255); }
            // Past 1.0 the red product exceeds 255, so its byte cast is out of range as well.
            if (val >= 0.5) { r = (byte)(((val - 0.5) / 0.5) * 255); }

            return new byte[] { r, g, b };
        }

        /// <summary>
        /// Parses a line from a PLY file into a PointCloudPoint
        /// </summary>
        private static PointCloudPoint ParseLine(string p)
        {
            // Prepare a empty variable to define a new PointCloudPoint
            PointCloudPoint returnValue = null;

            // Split the line
            string[] parts = p.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            #region Full spec with all  data
            // Check if we got the full spec:  x y z red green blue alpha
            if (parts.Length >= 7)
            {
                // Colours take the current culture while the coordinates use the invariant one.
                returnValue = new PointCloudPoint(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]), int.Parse(parts[6]));
            }
            #endregion

            #region GSAD Feed Format
            // GSAD Feed Format
            else if (parts.Length >= 3)
            {
                // Lines with three to six fields are coloured from Z.
                returnValue = new PointCloudPoint(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture), 0, 0, 0, 0);
                // Colour is picked from Z on a fixed ramp of -6 to 0.
                var rgb = FauxColourRGB(returnValue.Coordinates.First().Z, -6, 0); ;
                returnValue.A = 255;
                returnValue.R = rgb[0];
                returnValue.G = rgb[1];
                returnValue.B = rgb[2];
            }
            #endregion

            #region PointCloudPlayer Output Format
            // PointCloudPlayer Output Format
            else if (parts.Length >= 3)
            {
                // Not reached: every line with three or more fields is taken above.
                returnValue = new PointCloudPoint(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture), 0, 0, 0, 0);               
            }
            #endregion 

            // Lines with fewer than three fields return null, and the caller then skips them.
            return returnValue;
        }
    }
}
