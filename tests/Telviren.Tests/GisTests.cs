/*
 * Tests the GIS side of the SDK against real files: shapefiles, camera pose paths in KML, layer
 * features, the line and rectangle drawing generators, PLY point clouds, project KML, SpatiaLite
 * tables, UTM conversion and coordinate-system search. Every file goes inside _dir. The field
 * initializer creates it and Dispose deletes it, and xUnit builds a new instance for each test, so
 * no two tests share a folder. The drawing tests drive the generators through a pose, a fake
 * Screen and a fake Mouse, so that a pixel stands directly for degrees of yaw and pitch.
 */
extern alias NTS2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.Exceptions;
using Telviren.SDK.Data.FileFormat.TelvirenProject;
using Telviren.SDK.Data.IO.Ply;
using Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite;
using Telviren.SDK.Data.Internal.Layer.FeatureProviders;
using Telviren.SDK.Data.Types;
using Telviren.SDK.GIS;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Math.Gis;
using Telviren.SDK.Projections;
using Telviren.SDK.Projections.Data;
using Telviren.SDK.Utils.OpenGL;
using Xunit;

namespace Telviren.Tests
{
    public class GisTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance gets its own folder
        /// name. The folder exists as soon as the object is built, before the test body runs.
        /// </summary>
        private readonly DirectoryInfo _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gis-" + Guid.NewGuid().ToString("N")));

        public void Dispose()
        {
            // The delete is recursive because tests leave shapefiles, KML, PLY and SQLite files
            // behind.
            _dir.Delete(true);
        }

        [Fact]
        public void ShapefileLoadsIntoALayerWithItsFeaturesAndAttributes()
        {
            var path = Path.Combine(_dir.FullName, "poi.shp");
            // The factory comes through the NTS2 alias, so its geometries are the ones that
            // alias's Shapefile writer accepts, not the SDK's GeoAPI types.
            var factory = new NTS2::NetTopologySuite.Geometries.GeometryFactory();
            // Point i gets the name "poi"+i and the rank i+1. The second feature read back should
            // therefore be poi1, rank 2, at 4.9 52.4.
            var features = new[] { new[] { 5.1, 52.1 }, new[] { 4.9, 52.4 } }.Select((xy, i) =>
                new NTS2::NetTopologySuite.Features.Feature(factory.CreatePoint(new NTS2::NetTopologySuite.Geometries.Coordinate(xy[0], xy[1])),
                    new NTS2::NetTopologySuite.Features.AttributesTable { { "name", "poi" + i }, { "rank", i + 1 } }));
            NTS2::NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(features, path);

            // The SDK's own loader turns the file into a layer; that step is the one under test.
            var layer = Telviren.SDK.Data.IO.SHPFileLoader.ReadShape(path);

            Assert.Equal(2, layer.Features.Count);
            // ElementAt(1) depends on the layer keeping the records in the file's order.
            var second = layer.Features.ElementAt(1);
            Assert.Equal("poi1", second.Attributes["name"].Value);
            // Convert.ToInt32 accepts whichever numeric type the loader stores for the rank
            // column.
            Assert.Equal(2, Convert.ToInt32(second.Attributes["rank"].Value));
            // WKT puts X before Y, so longitude comes first.
            Assert.Equal("POINT (4.9 52.4)", second.Geometry.ToWkt());
        }

        /// <summary>
        /// Two poses make a round trip through the writer's KML file. The first pose's yaw of 270
        /// comes back as -90 (270 - 360), so the round trip keeps yaw in a signed range.
        /// </summary>
        [Fact]
        public void PosePathWrittenAsKmlIsReadBackWithItsAngles()
        {
            var path = new Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath();
            // The arguments are the index, four floats, then latitude, longitude, altitude and the
            // keyframe flag. Checked against the assertions, the second float is pitch, the third
            // yaw and the fourth field of view.
            path.Add(0, 10f, 20f, 270f, 60f, 52.1, 5.1, 3, true);
            path.Add(1, 0f, -5f, 30f, 90f, 52.2, 5.2, 4, false);
            var writer = new Telviren.SDK.Data.IO.CameraPosePath.CameraPosePathWriter();
            // Write is static and takes the folder. The reader below opens the file by
            // FILENAME_KML inside that folder.
            Telviren.SDK.Data.IO.CameraPosePath.CameraPosePathWriter.Write(_dir, writer.Create(path));

            var read = new Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath(
                new FileInfo(Path.Combine(_dir.FullName, Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath.FILENAME_KML)));

            var features = read.Layer.Features.ToList();
            Assert.Equal(2, features.Count);
            Assert.Equal(-90f, Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath.GetAtt<float>(features[0], "yaw"));
            Assert.Equal(60f, Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath.GetAtt<float>(features[0], "fov"));
            Assert.True(Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath.GetAtt<bool>(features[0], "keyframe"));
            Assert.Equal(-5f, Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath.GetAtt<float>(features[1], "pitch"));
            Assert.Equal(1, Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath.GetAtt<int>(features[1], "index"));
            var position = features[1].Geometry.Coordinates.First();
            // Add takes latitude 52.2, longitude 5.2 and altitude 4, and the geometry holds them
            // as X 5.2, Y 52.2, Z 4.
            Assert.Equal(new[] { 5.2, 52.2, 4 }, new[] { position.X, position.Y, position.Z });
        }

        /// <summary>
        /// The path is sized for four frames but has keyframes only at 0 and 3, so Interpolate must
        /// fill frames 1 and 2 in even thirds. Yaw runs from 0 to 30, so frame 1 gets 0 + 30/3 =
        /// 10. Field of view runs from 60 to 90, so frame 2 gets 60 + 2 × 10 = 80, while frame 3
        /// keeps its keyframe yaw exactly.
        /// </summary>
        [Fact]
        public void PosePathInterpolationFillsTheFramesBetweenKeyFramesEvenly()
        {
            var path = new Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath(4);
            // This overload has no position: it takes the index, four floats and the keyframe
            // flag.
            path.Add(0, 0f, 0f, 0f, 60f, true);
            path.Add(3, 0f, 0f, 30f, 90f, true);

            path.Interpolate();

            Assert.Equal(4, path.Layer.Features.Count);
            // The tolerance is four decimal places because interpolated floats need not land
            // exactly on 10.
            Assert.Equal(10f, Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath.GetAtt<float>(path.Get(1), "yaw"), 4);
            Assert.Equal(80f, Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath.GetAtt<float>(path.Get(2), "fov"), 4);
            Assert.Equal(30f, Telviren.SDK.Data.IO.CameraPosePath.CameraPosePath.GetAtt<float>(path.Get(3), "yaw"));
        }

        /// <summary>
        /// Adds one feature from WKT and a copy from its WKB. Checks that the layer's collection
        /// raises FeatureAdded and FeatureRemoved with the right feature and the owning layer.
        /// </summary>
        [Fact]
        public void LayerFeaturesComeFromWktAndWkbAndRaiseTheirLayersEvents()
        {
            var factory = new LayerFactory();
            var layer = factory.Layer("roads");
            var added = new List<IFeatureAddedEventArgs>();
            var removed = new List<IFeature>();
            // The handlers are attached before any Add, so both additions are recorded.
            layer.FeatureAdded += (s, a) => added.Add(a);
            layer.FeatureRemoved += (s, a) => removed.Add(a.Feature);

            var line = layer.Features.Add("LINESTRING (4.9 52.3 1, 5.1 52.4 2)", 4326);
            // The copy keeps its Z values through WKB, which the Z WKT check below depends on.
            var copy = layer.Features.Add(line.Geometry.ToWkb(true), 4326);

            Assert.IsAssignableFrom<ILineString>(copy.Geometry);
            Assert.Equal(4326, copy.Geometry.SRID);
            // Writers differ on whether a space follows "Z". Removing the space before "(" makes
            // both forms compare equal.
            Assert.Equal("LINESTRING Z(4.9 52.3 1, 5.1 52.4 2)", copy.Geometry.ToWkt(true).Replace(" (", "("));
            // Features are added in call order: the WKT feature first, then its WKB copy.
            Assert.Equal(new[] { line, copy }, added.Select(a => a.Feature));
            Assert.All(added, a => Assert.Same(layer, a.Layer));

            // Only the original is removed and the copy stays, so the count falls from 2 to 1.
            layer.Features.Remove(line);
            Assert.Equal(new[] { line }, removed);
            Assert.Equal(1, layer.Features.Count);

            // The services that the factory registers make factories with the SRID asked for.
            Assert.Equal(4326, GeoAPI.GeometryServiceProvider.Instance.CreateGeometryFactory(4326).SRID);
        }

        /// <summary>
        /// Assert.Throws needs the exact type, so truncated WKT must surface as
        /// GeometryParsingException. The attribute table refuses a second "name" key, but returns
        /// null rather than throwing for a key it lacks.
        /// </summary>
        [Fact]
        public void BadWktIsAParsingErrorAndADuplicateAttributeIsRefused()
        {
            var factory = new LayerFactory();
            // The WKT breaks off after a comma, in the middle of the coordinate list.
            Assert.Throws<GeometryParsingException>(() => factory.Feature("LINESTRING (1 2,", 4326));
            var feature = factory.Feature("POINT (1 2)", 4326);
            feature.Attributes.Add("name", "a");
            Assert.Throws<ArgumentException>(() => feature.Attributes.Add("name", "b"));
            Assert.Null(feature.Attributes["other"]);
        }

        /// <summary>
        /// Clicks reach the generator through RealWorldMousePointerProvider, which turns a screen
        /// position into yaw and pitch via Screen and then, with the pose, into a ground
        /// coordinate. A line completes at its second ground point.
        /// </summary>
        [Fact]
        public void ALineGeneratorDrawsTwoClicksOnTheGroundIntoItsLayer()
        {
            // The camera is 2.4 m above the ground (the layer renderer's lever arm) at 52N 5E,
            // heading east; a click 45 degrees down thus lands 2.4 m away.
            var pose = new MultipleLayerRenderer();
            // Sets longitude 5, latitude 52, altitude 10 and yaw 90 (east), with no pitch or roll.
            // The same object fills both pose parameters of the provider.
            pose.SetLongitudeLatitudeAltitudeYawPitchRoll(5, 52, 10, 90, 0, 0);
            var mouse = new Mouse();
            var layer = new LayerCollection().CreateLayer("drawing");
            // The builder's declared type does not expose the CoordinateProvider setter, hence the
            // interface cast below.
            var builder = GeometryBuilderProvider.Provider(GeometryType.LINE);
            var ready = new List<bool>();
            IFeature completed = null;
            builder.Layer = layer;
            // Every Ready state is recorded in order and compared at the end.
            builder.ActiveStateChanged += (s, a) => ready.Add(a.Ready);
            builder.GeometryCompleted += (s, a) => completed = a.Feature;
            ((ICoordinateProviderObserver)builder).CoordinateProvider = new RealWorldMousePointerProvider(pose, pose, new Screen(), mouse);

            // Screen x is added to the heading of 90, so x 0 looks east, x 90 south and x 180
            // west.
            mouse.Down(0, 45);
            // A move without a click only drags the preview's last vertex, here to the ground
            // point 2.4 m south.
            mouse.Move(90, 45);
            // While drawing, the layer holds one feature whose coordinates are the clicked point
            // plus the pointer.
            var preview = layer.Features.Single().Geometry.Coordinates.ToList();
            Assert.True(preview[1].Y < 52 && System.Math.Abs(preview[1].X - 5) < 1e-9, "the preview follows the pointer to the south");
            // The second click lands at x 180, a yaw of 270 or west. The two ends therefore lie
            // 2.4 m on either side of the camera, 4.8 m apart.
            mouse.Down(180, 45);
            // Above the horizon there is no ground, so this click adds nothing.
            mouse.Down(0, -10);

            // The completed feature is the same object already in the layer.
            Assert.Same(layer.Features.Single(), completed);
            var ends = completed.Geometry.Coordinates.ToList();
            Assert.Equal(2, ends.Count);
            // The first end lies east of longitude 5 and the second west of it.
            Assert.True(ends[0].X > 5 && ends[1].X < 5);
            // Distance takes latitude before longitude for each point, hence Y before X.
            Assert.Equal(2.4, CalculationsDistance.Distance(52, 5, ends[0].Y, ends[0].X), 6);
            Assert.Equal(4.8, CalculationsDistance.Distance(ends[0].Y, ends[0].X, ends[1].Y, ends[1].X), 6);
            // Z equals the altitude of 10 given to the pose.
            Assert.Equal(10, ends[1].Z);
            Assert.Equal(new[] { false, true }, ready);
        }

        /// <summary>
        /// Two clicks fix one side and the third sets the width. The generator squares the third
        /// corner and adds a fourth, closing a five-point ring.
        /// </summary>
        [Fact]
        public void ARectangleGeneratorClosesThreeClicksIntoARectangle()
        {
            var pose = new MultipleLayerRenderer();
            pose.SetLongitudeLatitudeAltitudeYawPitchRoll(5, 52, 10, 90, 0, 0);
            var mouse = new Mouse();
            var layer = new LayerCollection().CreateLayer("drawing");
            // The generator is built directly, so CoordinateProvider can be set without the
            // interface cast.
            var builder = new IncrementalRectangleGenerator { Layer = layer };
            IFeature completed = null;
            builder.GeometryCompleted += (s, a) => completed = a.Feature;
            builder.CoordinateProvider = new RealWorldMousePointerProvider(pose, pose, new Screen(), mouse);

            // The corners are 2.4 m east, then 2.4 m south. The third is at x 60, yaw 150, 30°
            // down, which is 2.4 / tan 30° ≈ 4.16 m out.
            mouse.Down(0, 45);
            mouse.Move(90, 45);
            mouse.Down(90, 45);
            mouse.Move(60, 30);
            mouse.Down(60, 30);

            Assert.Same(layer.Features.Single(), completed);
            var ring = completed.Geometry.Coordinates.ToList();
            // The ring holds four corners plus the first one repeated to close it.
            Assert.Equal(5, ring.Count);
            Assert.Equal(ring[0].X, ring[4].X);
            Assert.Equal(ring[0].Y, ring[4].Y);
            // The third corner is squared against the first side, and the fourth closes the
            // opposite side.
            double ax = ring[1].X - ring[0].X, ay = ring[1].Y - ring[0].Y;
            double bx = ring[2].X - ring[1].X, by = ring[2].Y - ring[1].Y;
            // This is the cosine of the angle between the first two sides. A value of 0 to nine
            // places means a right angle.
            Assert.Equal(0, (ax * bx + ay * by) / (System.Math.Sqrt(ax * ax + ay * ay) * System.Math.Sqrt(bx * bx + by * by)), 9);
            // The fourth corner is the first plus the second side's vector, which makes the
            // opposite sides equal and parallel.
            Assert.Equal(ring[0].X + bx, ring[3].X, 12);
            Assert.Equal(ring[0].Y + by, ring[3].Y, 12);
        }

        /// <summary>
        /// A view's mouse.
        /// </summary>
        private class Mouse : IHasMouseEvents
        {
            public event MouseEventHandler MouseDown;
            public event MouseEventHandler MouseMove;
            /// <summary>
            /// Invoking an event with no handler throws NullReferenceException, so a provider must
            /// be hooked to the mouse before Down or Move is called. The arguments are button,
            /// clicks, x, y and wheel delta.
            /// </summary>
            public void Down(int x, int y) => MouseDown(this, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            /// <summary>
            /// No button and zero clicks, so the generator sees a move, never a click.
            /// </summary>
            public void Move(int x, int y) => MouseMove(this, new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
        }

        /// <summary>
        /// A screen on which x is the yaw from the camera's heading and y the pitch below the
        /// horizon, in degrees.
        /// </summary>
        private class Screen : ICanProvideYawPitch
        {
            /// <summary>
            /// The pitch is negated: y 45 becomes -45, looking down, and y -10 becomes 10, above
            /// the horizon.
            /// </summary>
            public IPair<double, double> GetYawPitchFromScreenXY(int x, int y) => new Pair<double, double>(x, -y);
        }

        /// <summary>
        /// For a file that does not exist, TryInsert reports false rather than throwing.
        /// </summary>
        [Fact]
        public void AMeasurementFileThatCannotBeReadIsNotReportedAsInserted()
        {
            var missing = new FileInfo(Path.Combine(_dir.FullName, "missing.met"));
            Assert.False(Telviren.SDK.Data.IO.Met.MetLoader.TryInsert(new LayerFactory().Layer("met"), missing, 28992, Telviren.SDK.Data.IO.Met.MetLoader.MetType.POINTS));
        }

        /// <summary>
        /// The layer goes to PLY through PlyCreator and PlyWriter and is read back with PlyParser.
        /// PointCloud's own reader is then tried on a hand-written file.
        /// </summary>
        [Fact]
        public void LayerPointsWrittenAsPlyAreParsedBackWithProjectionAndColours()
        {
            var layer = new LayerFactory().Layer("cloud");
            foreach (var wkt in new[] { "POINT (4.5 52.25 1.5)", "POINT (4.75 52 -2)" })
                layer.Features.Add(wkt, 4326).Attributes.Add("COLOR", System.Drawing.Color.FromArgb(10, 20, 30));
            var path = Path.Combine(_dir.FullName, "cloud.ply");
            PlyWriter.Write(PlyCreator.From(layer), path);

            PlyFile ply;
            using (var reader = new StreamReader(path))
                ply = new PlyParser().Parse(reader);

            // The writer adds a "projection" element holding the SRID next to the vertex element.
            Assert.Equal(4326, ply.Elements[ply.ElementTypes["projection"]].Single().GetValue("SRID"));
            var vertices = ply.Elements[ply.ElementTypes["vertex"]];
            Assert.Equal(2, vertices.Length);
            // Vertices are stored as floats. 52.25 is 52 + 1/4, which a float holds exactly, so
            // exact equality is safe here.
            Assert.Equal(52.25f, vertices[0].GetValue("y"));
            Assert.Equal(-2f, vertices[1].GetValue("z"));
            Assert.Equal((byte)30, vertices[1].GetValue("diffuse_blue"));

            // The point cloud reader keeps a full line's colours and colours a shorter one from Z.
            File.WriteAllLines(path, new[] { "ply", "end_header", "1 2 3 10 20 30 255", "1 2 -3" });
            // The first data line's seven values are x, y, z, then red, green, blue and alpha,
            // giving A 255, R 10, G 20, B 30.
            var points = PointCloud.ReadFromPly(path).Points.Cast<PointCloudPoint>().ToList();
            Assert.Equal(new[] { 255, 10, 20, 30 }, new[] { points[0].A, points[0].R, points[0].G, points[0].B });
            // The three-value line has no colour, so it is coloured by FauxColourRGB from its Z of
            // -3 with the bounds shown, each channel cast to int.
            Assert.Equal(PointCloud.FauxColourRGB(-3, -6, 0).Select(x => (int)x), new[] { points[1].R, points[1].G, points[1].B });
        }

        /// <summary>
        /// The reader steps into the nested Document and turns the LineString placemark into a line
        /// feature. It keeps ExtendedData values as attributes and splits the line colour into
        /// bytes.
        /// </summary>
        [Fact]
        public void ProjectKmlIsReadIntoLineFeaturesWithColourAndData()
        {
            var path = Path.Combine(_dir.FullName, "TelvirenProject.kml");
            // KML writes colours as alpha, blue, green, red, so ff1e140a gives blue 0x1e = 30,
            // green 0x14 = 20 and red 0x0a = 10.
            File.WriteAllText(path,
                "<kml xmlns='http://www.opengis.net/kml/2.2'><Document><Document><name>rec</name>" +
                "<Placemark><Style><LineStyle><color>ff1e140a</color></LineStyle></Style>" +
                "<ExtendedData><Data name='Time'><value>2020-01-01T10:00:00</value></Data></ExtendedData>" +
                "<LineString><coordinates>4.9,52.3,30 5.0,52.4,30</coordinates></LineString></Placemark>" +
                "</Document></Document></kml>");

            var project = new TelvirenKmlProject();
            Assert.True(project.OpenDocument(new FileInfo(path)));

            var feature = project.Layer.Features.Single();
            // The third coordinate, 30, does not appear in the default two-dimensional WKT.
            Assert.Equal("LINESTRING (4.9 52.3, 5 52.4)", feature.Geometry.ToWkt());
            Assert.Equal("2020-01-01T10:00:00", feature.Attributes["Time"].Value);
            Assert.Equal((byte)10, feature.Attributes["COLOR_R"].Value);
            Assert.Equal((byte)30, feature.Attributes["COLOR_B"].Value);

            File.WriteAllText(path, "<kml xmlns='http://www.opengis.net/kml/2.2'><Document><Placemark><Point><coordinates>1,2</coordinates></Point></Placemark></Document></kml>");
            // The same project object then opens a file with only a point placemark in a single
            // Document, and OpenDocument refuses it.
            Assert.False(project.OpenDocument(new FileInfo(path)));
        }

        /// <summary>
        /// The first input declares two vertices but gives one row. The second stops before
        /// end_header. Both must raise FormatException.
        /// </summary>
        [Fact]
        public void PlyWithTooFewRowsOrNoHeaderEndIsRefused()
        {
            var parser = new PlyParser();
            Assert.Throws<FormatException>(() => parser.Parse(new StringReader("ply\nformat ascii 1.0\nelement vertex 2\nproperty float x\nend_header\n1\n")));
            Assert.Throws<FormatException>(() => parser.Parse(new StringReader("ply\nformat ascii 1.0\nelement vertex 0\n")));
        }

        [Fact]
        public void SpatialDatabaseTableIsQueriedByBoundingBoxAndNearestNeighbour()
        {
            var factory = new LayerFactory();
            using (var db = new SqliteSpatialDbLayerProvider())
            {
                // Passing true creates the database file when it is missing.
                db.Open(new FileInfo(Path.Combine(_dir.FullName, "points.sqlite")), true);
                db.CreateTable("poi", new List<KeyValuePair<string, Type>>
                {
                    new KeyValuePair<string, Type>("the_geom", typeof(IGeometry)),
                    new KeyValuePair<string, Type>("name", typeof(string))
                });
                var features = new[] { "POINT (1 1 0)", "POINT (2 2 0)", "POINT (8 8 0)" }.Select((wkt, i) =>
                {
                    var f = factory.Feature(wkt, 4326);
                    f.Attributes.Add("name", "p" + i);
                    return f;
                }).ToList();
                var ids = db.Insert("poi", features);
                // Insert returns the new row ids, here 1, 2 and 3 in insertion order.
                Assert.Equal(new[] { 1, 2, 3 }, ids);

                // In the box from 0 to 3, p0 at 1,1 and p1 at 2,2 fall inside and p2 at 8,8 falls
                // outside.
                var inBox = db.Retrieve("poi", new BoundingBoxQuery("POLYGON ((0 0, 0 3, 3 3, 3 0, 0 0))"));
                // The names are sorted because the assertion does not depend on the query's row
                // order.
                Assert.Equal(new[] { "p0", "p1" }, inBox.Features.Select(f => (string)f.Attributes["name"].Value).OrderBy(n => n));

                // Within the 0 to 10 box, the single nearest point to 7,7 is p2, at √2 ≈ 1.41,
                // ahead of p1 at √50 ≈ 7.07.
                var nearest = db.Retrieve("poi", new NearestNeighbourQuery("POLYGON ((0 0, 0 10, 10 10, 10 0, 0 0))", "POINT (7 7)", 1));
                Assert.Equal("p2", nearest.Features.Single().Attributes["name"].Value);
            }
        }

        /// <summary>
        /// Update finds the row through the ID_FIELD attribute and rewrites its geometry and name
        /// in place, leaving one row.
        /// </summary>
        [Fact]
        public void AFeatureWithoutANameIsStoredInANewTableAndMovedThere()
        {
            var factory = new LayerFactory();
            var idField = Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite.Constants.ID_FIELD;
            using (var db = new SqliteSpatialDbLayerProvider())
            {
                db.Open(new FileInfo(Path.Combine(_dir.FullName, "moved.sqlite")), true);
                db.CreateTable("poi", new List<KeyValuePair<string, Type>>
                {
                    new KeyValuePair<string, Type>("the_geom", typeof(IGeometry)),
                    new KeyValuePair<string, Type>("name", typeof(string))
                });
                var unnamed = factory.Feature("POINT (1 1 0)", 4326);
                // A null name is accepted on insert, and Insert returns the single new id.
                unnamed.Attributes.Add("name", null);
                Assert.Equal(1, db.Insert("poi", unnamed));

                var moved = factory.Feature("POINT (5 6 0)", 4326);
                moved.Attributes.Add("name", "p");
                // The id is read back from the table, so Update targets the stored row.
                moved.Attributes.Add(idField, db.Retrieve("poi").Features.Single().Attributes[idField].Value);
                db.Update("poi", moved);

                var stored = db.Retrieve("poi").Features.Single();
                // Single shows that Update replaced the row rather than adding one. The Z of 0 is
                // left out of the default WKT.
                Assert.Equal("POINT (5 6)", stored.Geometry.ToWkt());
                Assert.Equal("p", stored.Attributes["name"].Value);
            }
        }

        [Fact]
        public void ASpatialTableWithColoursIsReadBackAfterReopening()
        {
            var file = new FileInfo(Path.Combine(_dir.FullName, "coloured.sqlite"));
            using (var db = new SqliteSpatialDbLayerProvider())
            {
                db.Open(file, true);
                db.CreateTable("poi", new List<KeyValuePair<string, Type>>
                {
                    new KeyValuePair<string, Type>("the_geom", typeof(IGeometry)),
                    new KeyValuePair<string, Type>("COLOR", typeof(System.Drawing.Color))
                });
                var red = new LayerFactory().Feature("POINT (1 1 0)", 4326);
                red.Attributes.Add("COLOR", System.Drawing.Color.Red);
                // Leaving the using block disposes the provider, closing the file before it is
                // reopened.
                db.Insert("poi", red);
            }

            using (var db = new SqliteSpatialDbLayerProvider())
            {
                // Passing false opens the existing file without creating one.
                db.Open(file, false);
                var stored = db.Retrieve("poi").Features.Single();
                // The values are compared by ToArgb because Color equality also compares names,
                // and a colour rebuilt from stored numbers is not the named Red.
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), ((System.Drawing.Color)stored.Attributes["COLOR"].Value).ToArgb());
            }
        }

        /// <summary>
        /// ToUtm takes latitude, then longitude. At 3°E, the centre of zone 31, the easting is the
        /// 500000 m false easting, and on the equator the northing is 0.
        /// </summary>
        [Fact]
        public void UtmOfTheCentralMeridianAndTheSouthAndDistanceInMetres()
        {
            var onMeridian = WGS84Utilities.ToUtm(0, 3);
            Assert.Equal("31 N 500000 0", onMeridian.ToString());
            // The zone is floor((117 + 180) / 6) + 1 = floor(49.5) + 1 = 50.
            var south = WGS84Utilities.ToUtm(-10, 117);
            Assert.Equal("S", south.Hemi);
            Assert.Equal(50, south.Zone);
            // Southern northings count down from 10,000,000 m at the equator, so 10° south lands
            // near 8,894 km.
            Assert.InRange(south.Northing, 8893000m, 8895000m);
            // UTM stops at 84°N, so a latitude of 85 is refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => WGS84Utilities.ToUtm(85, 0));

            // A GeoAPI Coordinate is X longitude, Y latitude. The points differ by 0.001° of
            // latitude, about 111 m.
            var metres = WGS84Utilities.DistanceBetweenPointsInMeters(
                new GeoAPI.Geometries.Coordinate(4.2, 51.5), new GeoAPI.Geometries.Coordinate(4.2, 51.501));
            Assert.InRange(metres, 110.8, 111.7);
        }

        [Fact]
        public void OpeningAMissingDatabaseWithoutCreateFails()
        {
            using (var db = new SqliteSpatialDbLayerProvider())
            {
                // Without create, opening a missing file must throw and must not leave an empty
                // database behind.
                Assert.ThrowsAny<Exception>(() => db.Open(new FileInfo(Path.Combine(_dir.FullName, "none.sqlite")), false));
                Assert.False(File.Exists(Path.Combine(_dir.FullName, "none.sqlite")));
            }
        }

        [Fact]
        public void CrsSearchByEpsgCodeFindsTheSystemWithItsNameAndMapProjection()
        {
            // Search takes an "EPSG:" code and sorts its matches into separate projected and
            // geographic lists.
            var projected = new Search("EPSG:32632");
            new ProjectionsProvider().Search(projected);
            // Assert.Single both checks for exactly one match and returns it.
            var utm = Assert.Single(projected.Projected);
            Assert.Equal("WGS 84 / UTM zone 32N", utm.Name);
            Assert.Equal("Universal Transverse Mercator (UTM)", utm.MapProjectionName);
            Assert.Empty(projected.Geographic);

            var geographic = new Search("EPSG:4326");
            new ProjectionsProvider().Search(geographic);
            Assert.Equal("WGS 84", Assert.Single(geographic.Geographic).Name);
        }

        [Fact]
        public void AnUnknownEpsgCodeIsFoundNowhereAndItsLookUpThrows()
        {
            var provider = new ProjectionsProvider();
            var search = new Search("EPSG:99999");
            provider.Search(search);
            Assert.Empty(search.Projected);
            Assert.Empty(search.Geographic);
            // The search simply finds nothing, but a direct lookup of the unknown code throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => provider.FromEpsgCode(99999));
        }
    }
}
