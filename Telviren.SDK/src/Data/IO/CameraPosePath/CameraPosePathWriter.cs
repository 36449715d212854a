/*
 * Turns a camera pose path back into KML, one point placemark per feature. Create reads each
 * feature's coordinate and its typed index, roll, pitch, yaw, fov and keyframe attributes.
 * CreateSample builds the same shape from a recording's frames, using made-up angles. Both go
 * through AddPlacemark and AddExtendedData, so every placemark carries the same six data names
 * that CameraPosePath.OpenDocument parses. Write then saves the Kml under the file name that
 * CameraPosePath uses.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;
using SharpKml.Base;
using SharpKml.Dom;
using SharpKml.Engine;
using Geometry = SharpKml.Dom.Geometry;

namespace Telviren.SDK.Data.IO.CameraPosePath
{
    public class CameraPosePathWriter
    {
        /// <summary>
        /// All values are written in invariant culture so CameraPosePath.OpenDocument can parse
        /// them back the same way.
        /// </summary>
        private static ExtendedData AddExtendedData(int idx, double roll, double pitch, double yaw, double fov, bool isKeyFrame)
        {
            // The angles arrive as doubles, so floats from Create are widened first, and the
            // written text can show more digits than the float had.
            var ed = new ExtendedData();

            var id = new SharpKml.Dom.Data
            {
                Name = "index",
                Value = idx.ToString(CultureInfo.InvariantCulture)
            };
            ed.AddData(id);

            var rolldata = new SharpKml.Dom.Data
            {
                Name = "roll", Value = roll.ToString(CultureInfo.InvariantCulture)
            };
            ed.AddData(rolldata);

            var pitchdata = new SharpKml.Dom.Data
            {
                Name = "pitch", Value = pitch.ToString(CultureInfo.InvariantCulture)
            };
            ed.AddData(pitchdata);

            var yawdata = new SharpKml.Dom.Data
            {
                Name = "yaw", Value = yaw.ToString(CultureInfo.InvariantCulture)
            };
            ed.AddData(yawdata);

            var fovdata = new SharpKml.Dom.Data
            {
                Name = "fov", Value = fov.ToString(CultureInfo.InvariantCulture)
            };
            ed.AddData(fovdata);

            // bool.ToString writes True or False, which bool.Parse on the reading side accepts
            // without a culture.
            var keyframedata = new SharpKml.Dom.Data
            {
                Name = "keyframe", Value = isKeyFrame.ToString()
            };
            ed.AddData(keyframedata);

            return ed;
        }

        public Kml Create(CameraPosePath path)
        {
            var document = new Document();

            // Features are written in layer order, not sorted, because the saved index alone
            // identifies each frame. GetAtt<T> throws when an attribute is missing or its boxed
            // type differs from T, which aborts the whole export.
            foreach (var item in path.Layer.Features)
            {
                // The point's coordinate is X = longitude, Y = latitude, Z = altitude.
                var position = item.Geometry.Coordinates.First();
                AddPlacemark(
                    document,
                    CameraPosePath.GetAtt<int>(item, "index"),
                    position.Y, position.X, position.Z,
                    CameraPosePath.GetAtt<float>(item, "roll"),
                    CameraPosePath.GetAtt<float>(item, "pitch"),
                    CameraPosePath.GetAtt<float>(item, "yaw"),
                    CameraPosePath.GetAtt<float>(item, "fov"),
                    CameraPosePath.GetAtt<bool>(item, "keyframe"));
            }

            var kml = new Kml
            {
                Feature = document
            };
            return kml;
        }

        public Kml CreateSample(DirectoryInfo dir)
        {
            var rec = new Recording(dir);

            var document = new Document();
            // The loop counter doubles as the frame index and scales the angles. For example,
            // frame 10 gets roll, pitch and yaw of about 1, 3 and 5, fov 0, and is marked as a key
            // frame.
            int i = 0;
            foreach (var item in rec.Frames.Cast<IFrame>())
            {
                AddPlacemark(
                    document,
                    i,
                    item.Latitude,
                    item.Longitude,
                    item.Altitude,
                    i * 0.1f,
                    i * 0.3f,
                    i * 0.5f,
                    0,
                    true);
                i++;
            }

            var kml = new Kml
            {
                Feature = document
            };
            return kml;
        }

        /// <summary>
        /// The file is always named CameraPosePath.FILENAME_KML inside dir, so only one path can be
        /// saved per directory.
        /// </summary>
        public static void Write(DirectoryInfo dir, Kml k)
        {
            // Passing false to Create means the Kml object is not duplicated first.
            var kmlFile = KmlFile.Create(k, false);

            // FileMode.Create truncates an existing file, so a previously saved path is replaced
            // rather than appended to.
            using (var stream = new FileStream(
                Path.Combine(dir.FullName, CameraPosePath.FILENAME_KML),
                FileMode.Create, FileAccess.ReadWrite))
            {
                kmlFile.Save(stream);
            }
        }

        public static void AddPlacemark(Document doc, int index, double lat, double lon, double alt,
            float roll, float pitch, float yaw, float fov, bool keyFrame)
        {
            var placemark = new Placemark();

            var point = new Point();
            // SharpKml Vector takes latitude and then longitude, which matches the order of the
            // parameters.
            point.Coordinate = new Vector(lat, lon)
            {
                Altitude = alt
            };

            placemark.Geometry = point;
            doc.AddFeature(placemark);

            // This is the placemark that was just added, since AddFeature appends it to the end.
            var last = doc.Features.Last();
            last.ExtendedData = AddExtendedData(index, roll, pitch, yaw, fov, keyFrame);
        }
    }
}
