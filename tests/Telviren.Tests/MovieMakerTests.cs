using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MovieMaker;
using Telviren.Interfaces.Events;
using Telviren.MovieMaker.Utils;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Xunit;
using static Telviren.Tests.MovieMakerDomain;

namespace Telviren.Tests
{
    /// <summary>
    /// MovieMaker behind its licence check: the check itself, and a MainForm created directly.
    /// </summary>
    public class MovieMakerTests : IDisposable
    {
        static readonly DateTime Start = new DateTime(2020, 3, 23, 12, 35, 19, DateTimeKind.Utc);

        readonly string _parent = Path.Combine(Path.GetTempPath(), "moviemaker-" + Guid.NewGuid().ToString("N"));

        public MovieMakerTests() { Directory.CreateDirectory(_parent); }

        public void Dispose() { Directory.Delete(_parent, true); }

        /// <summary>
        /// Ten seconds of "gps" fixes heading north by 0.05 minute of latitude (92.6 m) a second
        /// and "cam1" JPEGs at two a second: 20 frames, 46.3 m apart.
        /// </summary>
        string WriteRecording(string name = "rec", double latitude = 5223.400)
        {
            var factory = new MessageFactory();
            using (var writer = new RecordingWriter(_parent, name))
            {
                for (int i = 0; i < 10; i++)
                {
                    var gga = string.Format(CultureInfo.InvariantCulture, "$GPGGA,{0:HHmmss},{1:0000.000},N,00510.200,E,1,08,0.9,21.4,M,47.5,M,,", Start.AddSeconds(i), latitude + 0.05 * i);
                    IMessage fix = factory.GetMessage("gps");
                    fix.Coordinates.Add(factory.GetUTCTimeCoordinate(Start.AddSeconds(i)));
                    fix.Coordinates.Add(new GeographicCoordinate(gga + "*" + gga.Skip(1).Aggregate(0, (sum, c) => sum ^ c).ToString("X2"), false));
                    writer.Write("gps", fix);
                    for (int j = 0; j < 2; j++)
                    {
                        var time = Start.AddSeconds(i + j / 2.0);
                        var video = factory.GetVideo("cam1", Jpeg(), factory.GetRational(1, 25), true,
                            factory.GetVideoCodec(VideoCodecType.MJPEG, PixelFormatType.YCbCr420, 32, 24, 32, 24));
                        factory.AddCoordinateToData(video, factory.GetUTCTimeCoordinate(time));
                        factory.AddStreamIndicesToData(video, "1");
                        IMessage message = factory.GetMessage("cam1");
                        message.Data.Add(video);
                        message.Coordinates.Add(factory.GetUTCTimeCoordinate(time));
                        writer.Write("cam1", message);
                    }
                }
            }
            return Path.Combine(_parent, name);
        }

        static byte[] Jpeg()
        {
            using (var bitmap = new System.Drawing.Bitmap(32, 24))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        static T InMovieMaker<T>(Func<Scenarios, T> run) => MovieMakerDomain.Run(run);

        public class Scenarios : MarshalByRefObject
        {
            static void Click(MainForm form, string item)
            {
                Field<ToolStripItem>(form, item).PerformClick();
            }

            static void Close(MainForm form)
            {
                form.Close();
                Pump(() => form.IsDisposed);
            }

            /// <summary>
            /// Opens the recording in a MainForm, steps (next, +10, previous), then plays with an
            /// interval of 100 m for two frames; returns the frames shown, the number of frames
            /// and the recording's path.
            /// </summary>
            public string OpenStepAndPlay(string recording)
            {
                var form = new MainForm { AllowPopup = false };
                var shown = new System.Collections.Generic.List<int>();
                form.FrameChanged += (s, e) => shown.Add(e.GlobalFrameIndex);
                form.Show();
                try
                {
                    form.OpenRecording(new DirectoryInfo(recording));
                    Pump(() => shown.Count > 0);
                    Click(form, "toolStripSingleForward");
                    Click(form, "toolStripFastForward");
                    Click(form, "toolStripSingleBack");
                    Field<ToolStripTextBox>(form, "toolStripTextInterval").Text = "100";
                    Click(form, "toolStripPlay");
                    Pump(() => shown.Count >= 6);
                    Click(form, "toolStripPlay");
                    return string.Join(",", shown.Take(6)) + " " + form.TotalFrames + " " + form.RecordingInfo.Single().Path;
                }
                finally
                {
                    Close(form);
                }
            }

            /// <summary>
            /// Opens, then adds, each recording once the one before is open; returns the names of
            /// those open, then the first two frames played every 100 m, and the frames shown by
            /// Goto Last Frame and by the second recording's first map marker.
            /// </summary>
            public string OpenOneByOne(string[] recordings)
            {
                var form = new MainForm { AllowPopup = false };
                var shown = new System.Collections.Generic.List<int>();
                form.FrameChanged += (s, e) => shown.Add(e.GlobalFrameIndex);
                form.Show();
                try
                {
                    foreach (var recording in recordings)
                    {
                        form.OpenRecording(new DirectoryInfo(recording));
                        Pump(() => form.RecordingInfo.Any(x => x.Path == recording) &&
                            Field<ProgramState>(form, "_state") == ProgramState.READY &&
                            !Field<System.ComponentModel.BackgroundWorker>(form, "_createStreamBarsWorker").IsBusy);
                    }
                    var names = string.Join(",", form.RecordingInfo.Select(x => Path.GetFileName(x.Path)));
                    shown.Clear();
                    Field<ToolStripTextBox>(form, "toolStripTextInterval").Text = "100";
                    Click(form, "toolStripPlay");
                    Pump(() => shown.Count >= 2);
                    Click(form, "toolStripPlay");
                    names += " " + string.Join(",", shown.Take(2));
                    Click(form, "toolStripLastFrame");
                    Pump(() => shown.Last() == form.TotalFrames - 1);
                    var breadCrumbs = Field<GMap.NET.WindowsForms.GMapOverlay>(Field<MapTab>(form, "mapTab"), "_breadCrumbs");
                    var last = shown.Last();
                    form.mapTab_clickedMarker(breadCrumbs.Markers[20], EventArgs.Empty);
                    Pump(() => shown.Last() != last);
                    return names + " " + last + " " + shown.Last();
                }
                finally
                {
                    Close(form);
                }
            }

            /// <summary>
            /// Runs the command line's commands in a MainForm; returns their names in order, the
            /// number of frames opened and the log.
            /// </summary>
            public string RunCommandLine(string[] args, string log)
            {
                var form = new MainForm { AllowPopup = false };
                form.Show();
                try
                {
                    var commandLine = new Telviren.MovieMaker.CommandLine.CommandLine(form, form, form);
                    var commands = commandLine.Commands(args);
                    var run = commandLine.Run(commands);
                    Pump(() => run.IsCompleted);
                    return string.Join(",", commands.Select(x => x.Name)) + "|" + form.TotalFrames + "|" + File.ReadAllText(log);
                }
                finally
                {
                    Close(form);
                }
            }
        }

        [Fact]
        public void TheLicenceCheckRefusesAMissingACorruptAForgedAndAnExpiredLicence()
        {
            var config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _parent);
            try
            {
                Assert.Null(License.FindLicenseFile());
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            }

            var file = Path.Combine(_parent, "movie.lic");
            File.WriteAllText(file, "no license");
            Assert.Throws<CorruptLicenseException>(() => LicenseReader.ReadLicenseFromFile(file));

            File.WriteAllText(file, "<license machine=\"" + LicenseReader.MachineKey + "\"><modules><module name=\"Telviren.MovieMaker.Core\"/></modules>" +
                "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo><CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/>" +
                "<SignatureMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#rsa-sha1\"/><Reference URI=\"\"><Transforms><Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\"/></Transforms>" +
                "<DigestMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#sha1\"/><DigestValue>AAAAAAAAAAAAAAAAAAAAAAAAAAA=</DigestValue></Reference></SignedInfo>" +
                "<SignatureValue>AAAA</SignatureValue></Signature></license>");
            Assert.NotNull(Assert.Throws<CorruptLicenseException>(() => LicenseReader.ReadLicenseFromFile(file)).Hash);

            File.WriteAllText(file, "<license expiration=\"2001-02-03\"><modules><module name=\"Telviren.MovieMaker.Core\"/></modules></license>");
            Assert.Equal(new DateTime(2001, 2, 3), Assert.Throws<ExpiredLicenseException>(() => LicenseReader.ReadLicenseFromFile(file)).ExpirationDate);

            Assert.False(LicenseReader.HasLicenseTool);
        }

        [Fact]
        public void AMainFormOpensARecordingAndStepsPlaysAndSkipsByDistance()
        {
            var recording = WriteRecording();
            // Play with interval: 100 m, so every third frame (46.3 m apart).
            Assert.Equal("0,1,11,10,13,16 20 " + recording, InMovieMaker(x => x.OpenStepAndPlay(recording)));
        }

        [Fact]
        public void EachAddedRecordingIsOpenedOnce()
        {
            var recordings = new[] { WriteRecording("a"), WriteRecording("b", 5224.400), WriteRecording("c", 5225.400) };
            // Play every 100 m from the frame shown, the first (46.3 m apart), not from the first of
            // "c", 3.7 km north; Goto Last Frame and a marker of "b" go to frames over all three
            // recordings (20 each).
            Assert.Equal("a,b,c 3,6 59 20", InMovieMaker(x => x.OpenOneByOne(recordings)));
        }

        [Fact]
        public void TheCommandLineRunsItsCommandsInTheOrderOfTheirSwitches()
        {
            var recording = WriteRecording();
            var log = Path.Combine(_parent, "log.txt");
            var result = InMovieMaker(x => x.RunCommandLine(new[] { "MovieMaker.exe", "--log", log, "--sleep", "300", "--open", recording }, log)).Split('|');
            Assert.Equal("Logging,Sleep,Open", result[0]);
            Assert.Equal("20", result[1]);
            Assert.True(result[2].IndexOf("Seeping (msec)300") >= 0);
            Assert.True(result[2].IndexOf("Seeping (msec)300") < result[2].IndexOf("Opening Recording " + recording));
        }
    }

    /// <summary>MovieMaker's windows in a test: the domain they run in, and the wait for them.</summary>
    static class MovieMakerDomain
    {
        /// <summary>A private field of a window or control, read as the type it holds.</summary>
        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Runs the scenarios in a domain based in MovieMaker's own folder, out/MovieMaker, so
        /// that its plug-in scan sees the program's folder (with the Hugin plug-in) and not the
        /// tests'. The tests' assembly goes into a subfolder that the scan does not read: loaded
        /// from the tests' folder, Mono would take MovieMaker.exe from there too.
        /// </summary>
        public static T Run<TScenarios, T>(Func<TScenarios, T> run) where TScenarios : MarshalByRefObject
        {
            var bin = Path.GetDirectoryName(typeof(TScenarios).Assembly.Location);
            var folder = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", "..", "out", "MovieMaker"));
            var tests = Directory.CreateDirectory(Path.Combine(folder, "tests")).FullName;
            foreach (var file in Directory.GetFiles(bin, "xunit*.dll").Append(typeof(TScenarios).Assembly.Location))
            {
                File.Copy(file, Path.Combine(tests, Path.GetFileName(file)), true);
            }
            var domain = AppDomain.CreateDomain("MovieMaker", null, new AppDomainSetup { ApplicationBase = folder, PrivateBinPath = "tests" });
            try
            {
                return run((TScenarios)domain.CreateInstanceAndUnwrap(typeof(TScenarios).Assembly.FullName, typeof(TScenarios).FullName));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>Handles the window messages until done, for a minute at the most.</summary>
        public static void Pump(Func<bool> done, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
