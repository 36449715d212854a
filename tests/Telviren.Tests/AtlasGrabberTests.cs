using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Telviren.Tests
{
    // Runs AtlasGrabber.exe under mono (its Main reads Environment.GetCommandLineArgs and exits
    // the process) against the FLIR Atlas stand-in camera at 127.0.0.1.
    public class AtlasGrabberTests
    {
        static (int code, string output) Run(params string[] args)
        {
            var exe = Path.Combine(Path.GetDirectoryName(typeof(AtlasGrabberTests).Assembly.Location), "AtlasGrabber.exe");
            // Only the executable path is quoted and the arguments are joined with single spaces,
            // so one string that holds spaces reaches the program as several arguments.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            info.EnvironmentVariables["FLIR_ATLAS_STANDIN_CAMERAS"] = "127.0.0.1";
            using (var process = Process.Start(info))
            {
                // Reading starts before the wait so that the child cannot block on a full output
                // pipe while this thread waits for it to exit.
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(30000))
                {
                    // The process is killed before the throw so that a hung grabber does not
                    // outlive the test.
                    process.Kill();
                    throw new TimeoutException("AtlasGrabber did not finish");
                }
                return (process.ExitCode, output.Result);
            }
        }

        [Fact]
        public void DiscoverListsTheStandInCamera()
        {
            var (code, output) = Run("--discover");
            Assert.Equal(0, code);
            Assert.Contains("FLIR stand-in thermal camera 127.0.0.1 standin-55001001", output);
        }

        [Fact]
        public void GrabSavesTheFirstFrameAsJpegNamedAfterTheSerialNumber()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var (code, output) = Run("--grab", "127.0.0.1", folder);
                // The expected name is the serial number's digits that --discover prints, with a
                // .jpg extension.
                var file = Path.Combine(folder, "55001001.jpg");
                Assert.Equal(0, code);
                Assert.Contains("Image saved: " + file, output);
                using (var image = System.Drawing.Image.FromFile(file))
                {
                    // This checks the encoded format itself rather than the file extension.
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                    Assert.Equal(320, image.Width);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Theory]
        [InlineData("--grab 127.0.0.1")]
        public void GrabWithoutExactlyAnAddressAndAFolderFails(string args)
        {
            var (code, output) = Run(args);
            Assert.Equal(255, code);
            Assert.Contains("Could not connect: no ip or path given.", output);
        }

        [Fact]
        public void GrabIntoAMissingFolderReportsThatTheImageWasNotSaved()
        {
            var (code, output) = Run("--grab", "127.0.0.1", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Assert.Equal(255, code);
            Assert.Contains("Could not save image", output);
        }

        [Fact]
        public void GrabAtAnAddressWhereNoCameraAnswersReportsTheError()
        {
            var (code, output) = Run("--grab", "127.0.0.9", Path.GetTempPath());
            Assert.Equal(0, code);
            Assert.Contains("Could not connect: DeviceNotFound.", output);
            Assert.DoesNotContain("Image saved", output);
        }
    }
}
