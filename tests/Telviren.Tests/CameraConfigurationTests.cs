/*
 * Builds camera-server configurations with CameraServerConfigurationFactory, saves them as .hsf
 * files in fresh temporary directories and reads them back with CreateFromFile. The round trip is
 * checked for stream indices and IDs, window yaw, lens info and mesh vertices. Other tests call
 * the square-patch and Hugin mesh generators directly and compare vertex positions and texture
 * coordinates with trigonometric values, using a tolerance comparer for 3-D points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OpenTK;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Utils.MeshGenerators;
using Xunit;

namespace Telviren.Tests
{
    public class CameraConfigurationTests
    {
        /// <summary>
        /// Each call gives an empty directory, so a single saved file can be found with
        /// Directory.GetFiles(...).Single().
        /// </summary>
        private static string NewDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        [Fact]
        public void AnHsfWrittenByTheFactoryReadsBackWithItsCamerasLensesAndMeshes()
        {
            var config = CameraServerConfigurationFactory.CreateCameraServerConfiguration(
                "rig", new Dictionary<int, string> { { 1, "front" }, { 2, "Ladybug5" } });
            var front = config.CameraServers[0].CameraWindowConfiguration.CameraWindows[0];
            // Only the first window gets lens info; the second window reads back with none, so the
            // lens info is not shared between windows.
            front.CameraLensInfo = new CameraLensInfo { Name = "front lens", CameraInfoName = "cam", LensInfoName = "8mm" };

            var dir = NewDirectory();
            CameraServerConfiguration.Save(config, dir, "setup.hsf");
            var file = Directory.GetFiles(dir).Single();
            var back = CameraServerConfiguration.CreateFromFile(file);

            Assert.Equal(file, back.FileLocation);
            // The ladybug expands into six windows; 360 over 7 windows steps the yaw by 51 degrees.
            Assert.Equal(new List<int> { 1, 2, 3, 4, 5, 6, 7 }, back.GetStreamIndices());
            Assert.Equal(new[] { "front", "Ladybug5", "Ladybug5", "Ladybug5", "Ladybug5", "Ladybug5", "Ladybug5" }, back.GetStreamIDs());
            var windows = back.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
            // 360 / 7 is about 51.43, yet each yaw is a whole multiple of 51.
            Assert.Equal(new[] { 0d, 51, 102, 153, 204, 255, 306 }, windows.Select(w => w.MeshYaw));
            Assert.Equal("8mm", windows[0].CameraLensInfo.LensInfoName);
            Assert.Null(windows[1].CameraLensInfo);
            // 32 by 32 grid points give 31 * 31 quads of four vertices.
            Assert.All(windows, w => Assert.Equal(31 * 31 * 4, w.Mesh.Count));
            // Window 2 of server 1 is index 3 in the flattened list, after server 0's single
            // window, and its vertex must survive the XML unchanged.
            var sent = config.CameraServers[1].CameraWindowConfiguration.CameraWindows[2].Mesh[100];
            var read = windows[3].Mesh[100];
            Assert.Equal(new[] { sent.X, sent.Y, sent.Z, sent.S, sent.T }, new[] { read.X, read.Y, read.Z, read.S, read.T });
        }

        [Fact]
        public void SavingOverAnHsfKeepsTheOldFileAsideAndTheEquirectangularSetupCoversTheSphere()
        {
            var dir = NewDirectory();
            var config = CameraServerConfigurationFactory.CreateEquirectangularCameraServerConfiguration();
            CameraServerConfiguration.Save(config, dir, "setup.hsf");
            CameraServerConfiguration.Save(config, dir, "setup.hsf");
            // The first file stays beside the new one under a name that does not match *.hsf,
            // since the filter below finds just one file.
            Assert.Equal(2, Directory.GetFiles(dir).Length);

            var window = CameraServerConfiguration.CreateFromFile(Directory.GetFiles(dir, "*.hsf").Single())
                .CameraServers.Single().CameraWindowConfiguration.CameraWindows.Single();
            Assert.Equal(63 * 63 * 4, window.Mesh.Count);
            // Every vertex lies on the sphere of radius 20, from pole to pole.
            Assert.All(window.Mesh, v => Assert.Equal(20, Math.Sqrt(v.X * v.X + v.Y * v.Y + v.Z * v.Z), 3));
            Assert.Equal(-20, window.Mesh.Min(v => v.Y), 3);
            Assert.Equal(20, window.Mesh.Max(v => v.Y), 3);
        }

        [Fact]
        public void AnHsfWithoutMeshesTakesThemFromItsLegacyMeshNodes()
        {
            var config = CameraServerConfigurationFactory.CreateCameraServerConfiguration(new Dictionary<int, string> { { 1, "a" } });
            // The emptied mesh is written as <Mesh />, the exact text that Replace looks for. If
            // it were written otherwise, the file would stay unchanged and Single would fail on
            // the empty mesh.
            config.CameraServers[0].CameraWindowConfiguration.CameraWindows[0].Mesh.Clear();
            var file = Path.Combine(NewDirectory(), "legacy.hsf");
            using (var stream = File.Create(file))
            {
                CameraServerConfiguration.Save(config, stream);
            }
            // The legacy vertex gives its texture coordinates as U and V, which reading must turn
            // into S and T.
            var xml = File.ReadAllText(file).Replace("<Mesh />",
                "<Mesh><MeshVertex><Coord><X>1</X><Y>2</Y><Z>3</Z></Coord><U>0.25</U><V>0.75</V></MeshVertex></Mesh>");
            File.WriteAllText(file, xml);

            var vertex = CameraServerConfiguration.CreateFromFile(file).CameraServers[0].CameraWindowConfiguration.CameraWindows[0].Mesh.Single();
            Assert.Equal(new[] { 1f, 2, 3, 0.25f, 0.75f }, new[] { vertex.X, vertex.Y, vertex.Z, vertex.S, vertex.T });
        }

        [Fact]
        public void ASquarePatchCoversItsWholeFieldOfViewOnBothSides()
        {
            // Three by three grid points reach from -1 to +1, so the patch is centred on the view
            // and its texture runs from 0 to 1.
            var flat = SquarePatchGeneratorMkII.Generate(10, 0, 3, 3, 0, 0, 0, 90, 90, 0, 0, false, false);
            var curved = SquarePatchGenerator.Generate(10, 0, 3, 3, 0, 0, 0, 90, 90, 0, 0, false, false);
            foreach (var patch in new[] { flat, curved })
            {
                // Three by three points make two by two quads of four vertices each, 16 in all.
                Assert.Equal(2 * 2 * 4, patch.Count);
                Assert.Equal(-patch.Min(v => v.X), patch.Max(v => v.X), 4);
                Assert.Equal(-patch.Min(v => v.Y), patch.Max(v => v.Y), 4);
                Assert.Equal(new[] { 0f, 1f }, new[] { patch.Min(v => v.S), patch.Max(v => v.S) });
            }
            // The flat patch reaches tan(45) * 10 to either side.
            Assert.Equal(10, flat.Max(v => v.X), 4);
        }

        [Fact]
        public void TheHuginMeshGeneratorPlacesAProjectsCameraOnTheSphere()
        {
            // Two 4000x3000 rectilinear cameras of 90 degrees, the second turned 90 degrees, in a
            // 2000x1000 equirectangular panorama; pano_trafo (hugin-tools) does the mapping.
            var pto = Path.Combine(NewDirectory(), "rig.pto");
            File.WriteAllLines(pto, new[]
            {
                "p f2 w2000 h1000 v360 n\"TIFF\"",
                "m i0",
                "i w4000 h3000 f0 v90 r0 p0 y0 n\"cam0.jpg\"",
                "i w4000 h3000 f0 v90 r0 p0 y90 n\"cam1.jpg\"",
            });
            var generator = new HuginMeshGenerator(pto, "pano_trafo");
            Assert.Equal(2, generator.NumCams());

            var mesh = generator.Generate(1, 3, 2);
            // 3 by 2 samples make 2 quads: top left, top right, bottom right, bottom left each.
            Assert.Equal(8, mesh.Count);
            // Neighbouring quads share vertex objects rather than copies: the first quad's top
            // right (1) is the second quad's top left (4), and its bottom right (2) is the second
            // quad's bottom left (7).
            Assert.Same(mesh[1], mesh[4]);
            Assert.Same(mesh[2], mesh[7]);

            // Image pixel (1333, 1500) looks 18.4 degrees left of the camera's 90: yaw 71.6.
            var v = mesh[2];
            // A 90 degree view over 4000 pixels gives a focal length of 2000 pixels, and 666.67
            // pixels left of centre is 18.43 degrees, giving a yaw of 71.57. Row 1500 is the
            // centre row, so Y is 0.
            var yaw = 90 - Math.Atan(666.67 / 2000) * 180 / Math.PI;
            Assert.Equal(new Vector3d(10 * Math.Cos(yaw * Math.PI / 180), 0, 10 * Math.Sin(yaw * Math.PI / 180)), new Vector3d(v.X, v.Y, v.Z), new Vector3dComparer(0.05));
            Assert.Equal(1 / 3f, v.S, 3);
            Assert.Equal(0.5f, v.T, 3);

            // The top left corner (0, 0) is 45 degrees to the left and 27.9 degrees up.
            var corner = mesh[0];
            // The corner lies 2000 times sqrt 2, or 2828.4 pixels, from the centre across the
            // image plane, and atan(1500 / 2828.4) is 27.9 degrees.
            var up = Math.Atan(1500 / Math.Sqrt(2 * 2000 * 2000));
            Assert.Equal(new Vector3d(10 * Math.Cos(up) * Math.Cos(Math.PI / 4), 10 * Math.Sin(up), 10 * Math.Cos(up) * Math.Sin(Math.PI / 4)),
                new Vector3d(corner.X, corner.Y, corner.Z), new Vector3dComparer(0.05));
            Assert.Equal(new[] { 0f, 0f }, new[] { corner.S, corner.T });
        }

        private class Vector3dComparer : IEqualityComparer<Vector3d>
        {
            private readonly double _tolerance;

            public Vector3dComparer(double tolerance)
            {
                _tolerance = tolerance;
            }

            public bool Equals(Vector3d a, Vector3d b)
            {
                return (a - b).Length <= _tolerance;
            }

            /// <summary>
            /// A constant hash stays consistent with an equality based on tolerance, under which
            /// vectors that differ slightly must hash alike.
            /// </summary>
            public int GetHashCode(Vector3d v)
            {
                return 0;
            }
        }
    }
}
