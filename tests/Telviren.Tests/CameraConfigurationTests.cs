using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Camera;
using Xunit;

namespace Telviren.Tests
{
    public class CameraConfigurationTests
    {
        [Fact]
        public void AnHsfWrittenByTheFactoryReadsBackWithItsCamerasLensesAndMeshes()
        {
            var config = CameraServerConfigurationFactory.CreateCameraServerConfiguration(
                "rig", new Dictionary<int, string> { { 1, "front" }, { 2, "Ladybug5" } });
            var front = config.CameraServers[0].CameraWindowConfiguration.CameraWindows[0];
            front.CameraLensInfo = new CameraLensInfo { Name = "front lens", CameraInfoName = "cam", LensInfoName = "8mm" };

            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            CameraServerConfiguration.Save(config, dir, "setup.hsf");
            var file = Directory.GetFiles(dir).Single();
            var back = CameraServerConfiguration.CreateFromFile(file);

            Assert.Equal(file, back.FileLocation);
            Assert.Equal(new List<int> { 1, 2, 3, 4, 5, 6, 7 }, back.GetStreamIndices());
            Assert.Equal(new List<string> { "front", "Ladybug5", "Ladybug5", "Ladybug5", "Ladybug5", "Ladybug5", "Ladybug5" }, back.GetStreamIDs());
            var windows = back.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
            Assert.Equal(new[] { 0d, 51, 102, 153, 204, 255, 306 }, windows.Select(w => w.MeshYaw));
            Assert.Equal("8mm", windows[0].CameraLensInfo.LensInfoName);
            Assert.Null(windows[1].CameraLensInfo);
            // 32 by 32 grid points give 31 * 31 quads of four vertices.
            Assert.All(windows, w => Assert.Equal(31 * 31 * 4, w.Mesh.Count));
            var sent = config.CameraServers[1].CameraWindowConfiguration.CameraWindows[2].Mesh[100];
            var read = windows[3].Mesh[100];
            Assert.Equal(new[] { sent.X, sent.Y, sent.Z, sent.S, sent.T }, new[] { read.X, read.Y, read.Z, read.S, read.T });
        }
    }
}
