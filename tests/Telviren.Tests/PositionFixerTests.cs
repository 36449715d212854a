/*
 * Drives the PositionFixer tool through reflection on its forms' non-public fields and methods,
 * using recordings that RecordingWriter writes into a per-test temporary folder, which Dispose
 * deletes. WriteRecording produces GPS fixes and JPEG frames a fixed number of seconds after
 * Start. The fixing tests select a recording and a pos file, press Start and pump the message loop
 * until the log reports an outcome, then read frames.xml back. The other tests cover the
 * recording-date helper, the reports tree, file transfer jobs, and uploading to a local project
 * server with a shapefile overlay.
 */
extern alias NTS2;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PositionFixer.Views;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Xunit;

namespace Telviren.Tests
{
    // PositionFixer's jobs through its forms, on recordings written with the SDK.
    public class PositionFixerTests : IDisposable
    {
        /// <summary>
        /// Base instant in UTC: every fix, image and pos-file sample is an offset from it, so the
        /// fixing test can turn a frame's stamp back into a number of seconds.
        /// </summary>
        static readonly DateTime Start = new DateTime(2021, 3, 12, 9, 30, 0, DateTimeKind.Utc);

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder
        /// and no recordings are shared between tests.
        /// </summary>
        readonly string _parent = Path.Combine(Path.GetTempPath(), "positionfixer-" + Guid.NewGuid().ToString("N"));
        readonly MessageFactory _factory = new MessageFactory();

        public PositionFixerTests() { Directory.CreateDirectory(_parent); }

        /// <summary>
        /// Recursive delete removes the recordings, the pos files and anything the tools wrote
        /// under the folder.
        /// </summary>
        public void Dispose() { Directory.Delete(_parent, true); }

        // The program as it starts: loaded from its folder, where it looks for its plug-ins.
        static Type MainFormType() => Assembly.LoadFrom(Path.Combine(
            Path.GetDirectoryName(typeof(PositionFixerTests).Assembly.Location), "../../../../out/PositionFixer/Telviren.Tools.PositionFixer.exe"))
            .GetType("Telviren.Tools.PositionFixer.MainForm");

        /// <summary>
        /// Each call loads the exe through MainFormType and constructs a fresh form.
        /// </summary>
        static Form MainForm() => (Form)Activator.CreateInstance(MainFormType());

        // Step 1 as typed into the box, step 2 as the pos-file dialogs leave it.
        void SelectRecordingsAndPosFile(Form form, string recording, string posFile)
        {
            // Setting the text is what makes the form list the folder's subfolders. The parent
            // holds only this one recording folder, because the pos file is a plain file, so the
            // list must be exactly that recording.
            Get<TextBox>(form, "recordingsDirectory").Text = _parent;
            Assert.Equal(new[] { recording }, Get<List<string>>(form, "_recordingFolders"));
            // The pos-file choice is written straight into the form's dictionary instead of going
            // through the dialogs. ValidateStages runs only after both steps are set, so the form
            // re-evaluates which steps are ready with both in place.
            form.GetType().GetField("_posFilesPerRecording", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(form, new Dictionary<string, string> { { recording, posFile } });
            Call(form, "ValidateStages");
        }

        /// <summary>
        /// Reads a non-public instance field; a misspelt name makes GetField return null, and the
        /// call then fails with a NullReferenceException.
        /// </summary>
        static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Invokes a non-public instance method by name and passes its return value through, which
        /// is null for void methods.
        /// </summary>
        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

        /// <summary>
        /// Polls for at most 60 seconds. DoEvents lets the form's UI-thread work, such as log
        /// updates, run between checks. On timeout the final assertion fails and shows the state
        /// text, for example the log.
        /// </summary>
        static void Pump(Func<bool> done, Func<string> state)
        {
            var until = DateTime.Now.AddSeconds(60);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(done(), state());
        }

        static string Gga(int second)
        {
            // The position is fixed at 52°23.400'N 5°10.200'E and only the time changes; for
            // example, second 5 gives the time field "093005".
            var sentence = string.Format(CultureInfo.InvariantCulture, "$GPGGA,{0:HHmmss},5223.400,N,00510.200,E,1,08,0.9,21.4,M,47.5,M,,", Start.AddSeconds(second));
            // The checksum XORs every character after the leading '$' and writes the result as two
            // upper-case hex digits, the same rule Checksum.TryAppend applies.
            return sentence + "*" + sentence.Skip(1).Aggregate(0, (sum, c) => sum ^ c).ToString("X2");
        }

        static byte[] Jpeg()
        {
            // A blank 32×24 image, whose size matches the width and height given to the MJPEG
            // codec in WriteRecording.
            using (var bitmap = new Bitmap(32, 24))
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// A recording "name" under the parent: a fix every second, two images a second from
        /// "cam1" and, with a second camera, from "cam2" too, stamped with the device's trigger
        /// count and presentation time.
        /// </summary>
        string WriteRecording(string name, int seconds, bool secondCamera = false)
        {
            using (var writer = new RecordingWriter(_parent, name))
            {
                // Each second i gives one gps message and, for j = 0 and 1, images at i and i +
                // 0.5 seconds. Five seconds therefore give ten images per camera.
                for (int i = 0; i < seconds; i++)
                {
                    IMessage fix = _factory.GetMessage("gps");
                    fix.Coordinates.Add(_factory.GetUTCTimeCoordinate(Start.AddSeconds(i)));
                    fix.Coordinates.Add(new GeographicCoordinate(Gga(i), false));
                    Assert.True(writer.Write("gps", fix));
                    for (int j = 0; j < 2; j++)
                    {
                        foreach (var camera in secondCamera ? new[] { "cam1", "cam2" } : new[] { "cam1" })
                        {
                            var time = Start.AddSeconds(i + j / 2.0);
                            var video = _factory.GetVideo(camera, Jpeg(), _factory.GetRational(1, 25), true,
                                _factory.GetVideoCodec(VideoCodecType.MJPEG, PixelFormatType.YCbCr420, 32, 24, 32, 24));
                            _factory.AddCoordinateToData(video, _factory.GetUTCTimeCoordinate(time));
                            if (secondCamera)
                            {
                                // Only the two-camera recordings carry these. The trigger count
                                // numbers the frames 0, 1, 2, …, and the PTS grows by 500000 for
                                // each frame. For example, second 1, j = 1 gives trigger 3 and PTS
                                // 1500000.
                                _factory.AddCoordinateToData(video, _factory.GetTriggerTimeCoordinate(false, (ulong)(2 * i + j)));
                                _factory.AddCoordinateToData(video, _factory.GetPtsTimeCoordinate(false, (ulong)(2 * i + j) * 500000));
                            }
                            _factory.AddStreamIndicesToData(video, "1");
                            IMessage message = _factory.GetMessage(camera);
                            message.Data.Add(video);
                            message.Coordinates.Add(_factory.GetUTCTimeCoordinate(time));
                            Assert.True(writer.Write(camera, message));
                        }
                    }
                }
            }
            // The writer has been disposed by this point, so its files are closed before any test
            // reads the folder.
            return Path.Combine(_parent, name);
        }

        [Fact]
        public void FixingPositionsGivesTheFramesThePosFilesPositionsAtTheirTimesWithOffsetAndTimeZones()
        {
            var recording = WriteRecording("rec", 5);
            // The pos file's clock is two hours ahead of UTC; a sample every second from Start - 2 s.
            var posFile = Path.Combine(_parent, "track.pos");
            // Samples run from j = −2 to 9 seconds around Start, written in a clock two hours
            // ahead. Latitude, longitude and height change linearly with j, so any time inside the
            // range maps to an exact expected value.
            File.WriteAllLines(posFile, new[] { "# time latitude longitude height" }.Concat(Enumerable.Range(-2, 12).Select(j => string.Format(CultureInfo.InvariantCulture,
                "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3}", Start.AddSeconds(j).AddHours(2), 10 + j * 0.001, 20 - j * 0.001, 100 + j))));

            using (var form = MainForm())
            {
                form.Show();
                SelectRecordingsAndPosFile(form, recording, posFile);
                // A 500 offset moves every lookup half a second later. The assertions below bear
                // this out: the position stored for a frame at t seconds is the sample value at t
                // + 0.5.
                Get<NumericUpDown>(form, "nudTimeOffset").Value = 500;
                var posZone = Get<ComboBox>(form, "posTimeZoneComboBox");
                // The pos zone is the first listed zone that is UTC+2 at Start, which undoes the
                // +2 hours written into the file.
                posZone.SelectedItem = posZone.Items.Cast<TimeZoneInfo>().First(z => z.GetUtcOffset(Start) == TimeSpan.FromHours(2));
                var framesZone = Get<ComboBox>(form, "framesTimeZoneComboBox");
                // The frames are treated as local time by picking a zone with the machine's offset
                // at Start.
                framesZone.SelectedItem = framesZone.Items.Cast<TimeZoneInfo>().First(z => z.GetUtcOffset(Start) == TimeZoneInfo.Local.GetUtcOffset(Start));

                var log = Get<TextBox>(form, "tbLogMessages");
                Get<Button>(form, "startButton").PerformClick();
                // The run continues on its own after the click, so the message loop has to be
                // pumped until the log reports completion.
                Pump(() => log.Text.Contains("All done"), () => log.Text);
                Assert.Contains("All done: 1 of 1 recordings updated", log.Text);
            }

            var set = new FramesDataSet();
            set.ReadXml(Path.Combine(recording, "frames.xml"));
            // Ten locations: five seconds times two cam1 images a second.
            Assert.Equal(10, set.Location.Count);
            for (int k = 0; k < 10; k++)
            {
                var location = set.Location[k];
                // Adding 0.5 turns the stamp into the pos-file time that was looked up. For
                // example, frame k = 3 is stamped 1.5 s after Start and gets the values at 2.0 s:
                // latitude 10.002, longitude 19.998, altitude 102.
                var seconds = (location.Stamp.ToUniversalTime() - Start).TotalSeconds + 0.5;
                Assert.Equal(k / 2.0 + 0.5, seconds, 6);
                Assert.Equal(10 + seconds * 0.001, location.Lattitude, 9);
                Assert.Equal(20 - seconds * 0.001, location.Longtitude, 9);
                Assert.Equal(100 + seconds, location.Altitude, 6);
            }
        }

        [Fact]
        public void ARecordingThatCannotBeFixedEndsTheRunWithItsErrorInTheLog()
        {
            var recording = WriteRecording("rec", 2);
            // An unclosed element makes the existing frames.xml unreadable, and the pos file is
            // left empty.
            File.WriteAllText(Path.Combine(recording, "frames.xml"), "<Frames");
            var posFile = Path.Combine(_parent, "track.pos");
            File.WriteAllText(posFile, "");

            using (var form = MainForm())
            {
                form.Show();
                SelectRecordingsAndPosFile(form, recording, posFile);

                var log = Get<TextBox>(form, "tbLogMessages");
                var start = Get<Button>(form, "startButton");
                start.PerformClick();
                // Completion is detected by the Start button being enabled again, not by the "All
                // done" line used on success.
                Pump(() => start.Enabled, () => log.Text);
                Assert.Contains("Error: ", log.Text);
            }
        }

        [Fact]
        public void RecordingFoldersWhoseNumeralDateIsNoDayMonthYearHaveNoDate()
        {
            // The private static helper groups folder names by the date found in them.
            var dates = (ILookup<DateTime, string>)MainFormType().GetMethod("GetRecordingDates", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new[] { "a 12-03-2021", "b 03-25-2021" } });

            // "12-03-…" reads as day 12, month 3. "03-25-…" would need a month 25, so that folder
            // gets no date and adds no key.
            Assert.Equal(new[] { new DateTime(2021, 3, 12) }, dates.Select(x => x.Key));
        }

        [Fact]
        public void TheReportsTreeShowsTheFrameBuildingReportsOfTheRecordings()
        {
            var sequence = WriteRecording("sequence", 4, true);
            // build.txt chooses how frames are built and turns on reporting. LoadFrames then
            // writes the frames and the reports that the view reads.
            File.WriteAllText(Path.Combine(sequence, "build.txt"), "buildingtype device_sequence\nsequence-leading cam1\nreporting\n");
            new Recording(sequence).LoadFrames();
            var media = WriteRecording("media", 4, true);
            File.WriteAllText(Path.Combine(media, "build.txt"), "buildingtype synchronized_media\nreporting\n");
            new Recording(media).LoadFrames();

            using (var view = new ReportingView(new List<string> { sequence, media }))
            {
                var tree = Get<TreeView>(view, "_tree");
                // Summary is the view's private static text for a node; carriage returns are
                // stripped before the line-based checks.
                string Summary(TreeNode node) => (string)typeof(ReportingView).GetMethod("Summary", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { node });
                TreeNode Child(TreeNode node, string text) => node.Nodes.Cast<TreeNode>().Single(x => x.Text == text);

                var first = tree.Nodes[0];
                Assert.Equal(new[] { "CrossCorr", "Frequency", "RelativeTimeSeries", "Map" }, first.Nodes.Cast<TreeNode>().Select(x => x.Text));
                // The base stream (cam1) heads the cross-correlation with the shift's confidence.
                Assert.Equal(new[] { "cam1", "cam2" }, Child(first, "CrossCorr").Nodes.Cast<TreeNode>().Select(x => x.Text));
                Assert.StartsWith("cam1\nShift Confidence ", Summary(Child(Child(first, "CrossCorr"), "cam1")).Replace("\r", ""));
                Assert.Contains("shift cam2 by ", Summary(Child(Child(first, "CrossCorr"), "cam2")));
                // The base stream's frequencies are inspected once.
                Assert.Equal(1, Summary(Child(Child(first, "Frequency"), "cam1")).Split('\n').Count(x => x.StartsWith("In cam1 there where")));
                Assert.Contains("In cam1 there where 0 frequencies", Summary(Child(Child(first, "Frequency"), "cam2")));

                var second = tree.Nodes[1];
                Assert.Equal(new[] { "SynchronizedMedia", "Map" }, second.Nodes.Cast<TreeNode>().Select(x => x.Text));
                Assert.Contains("Synchronized-Media-Report", Summary(second));

                // A report node opens its plot.
                var node = Child(Child(first, "Frequency"), "cam2");
                // "show" is looked up on the node's runtime type, so only report nodes that
                // declare it can be opened this way.
                node.GetType().GetMethod("show").Invoke(node, null);
                // Opening the report must add exactly one FrequencyForm to the application's open
                // forms. It is closed here so later tests do not find it.
                var plot = Application.OpenForms.OfType<PositionFixer.Views.oxyplots.FrequencyForm>().Single();
                Assert.Equal("Frequency cam2", plot.Text);
                plot.Close();
            }
        }

        [Fact]
        public void AFileTransferJobCopiesTheCheckedFilesUnderTheTargetKeepingTheirPaths()
        {
            var recording = WriteRecording("rec", 1);
            var target = Directory.CreateDirectory(Path.Combine(_parent, "target")).FullName;
            using (var transfer = new FileTransfer(new List<string> { recording }))
            {
                // The tree's root node is named after the recording folder, and its children are
                // the folder's files.
                var node = Get<TreeView>(transfer, "_tree").Nodes[0];
                Assert.Equal("rec", node.Text);
                node.Nodes.Cast<TreeNode>().Single(x => x.Text == "gps.idx").Checked = true;
                // Only gps.idx is checked, so the job built from the tree should copy that file
                // alone.
                var job = (Job)Call(transfer, "CreateJob");
                job.Process(new DirectoryInfo(target));
            }
            // The target must hold exactly one file, at rec/gps.idx, which keeps the recording's
            // folder name; its bytes must equal the source.
            Assert.Equal(new[] { Path.Combine(target, "rec", "gps.idx") }, Directory.GetFiles(target, "*", SearchOption.AllDirectories));
            Assert.Equal(File.ReadAllBytes(Path.Combine(recording, "gps.idx")), File.ReadAllBytes(Path.Combine(target, "rec", "gps.idx")));
        }

        [Fact]
        public void TheProjectTransferListsTheServersFoldersUploadsARecordingAndShowsItsFramesInAShapefilesPolygon()
        {
            var recording = WriteRecording("rec", 2);
            // LoadFrames writes frames.xml, which the upload and the frame markers read later.
            new Recording(recording).LoadFrames();
            var store = Path.Combine(_parent, "server");
            Directory.CreateDirectory(Path.Combine(store, "city", "north"));
            Directory.CreateDirectory(Path.Combine(store, "city", "south"));
            // A square around the recording (52.39°N 5.17°E) in World Mercator (EPSG:3395) metres.
            const double a = 6378137, e = 0.0818191908426215;
            // The X coordinate is the longitude in radians times the equatorial radius; for
            // example, 5.1° gives about 567,731 m.
            double X(double lon) => a * lon * Math.PI / 180;
            double Y(double lat)
            {
                var phi = lat * Math.PI / 180;
                // Ellipsoidal Mercator northing with eccentricity e, so that reading the shapefile
                // back through the .prj must return the original latitudes.
                return a * Math.Log(Math.Tan(Math.PI / 4 + phi / 2) * Math.Pow((1 - e * Math.Sin(phi)) / (1 + e * Math.Sin(phi)), e / 2));
            }
            var shapefile = Path.Combine(_parent, "area.shp");
            var factory = new NTS2::NetTopologySuite.Geometries.GeometryFactory();
            // Corners at 5.1–5.3°E and 52.3–52.5°N; the ring repeats its first point to close the
            // polygon.
            var square = factory.CreatePolygon(new[] { new[] { 5.1, 52.3 }, new[] { 5.3, 52.3 }, new[] { 5.3, 52.5 }, new[] { 5.1, 52.5 }, new[] { 5.1, 52.3 } }
                .Select(p => new NTS2::NetTopologySuite.Geometries.Coordinate(X(p[0]), Y(p[1]))).ToArray());
            NTS2::NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(new[] { new NTS2::NetTopologySuite.Features.Feature(square, new NTS2::NetTopologySuite.Features.AttributesTable { { "name", "area" } }) }, shapefile);
            // The .prj tells the reader the coordinates are EPSG:3395, so the map can reproject
            // them back to degrees.
            File.WriteAllText(Path.ChangeExtension(shapefile, ".prj"), DotSpatial.Projections.ProjectionInfo.FromEpsgCode(3395).ToEsriString());

            var port = RecorderClientTests.FreePorts();
            using (var server = new Telviren.Stubs.ProjectServer.ProjectServer(port, store))
            {
                server.Start();
                var settings = typeof(ProjectTransfer).Assembly.GetType("PositionFixer.Views.Properties.Settings");
                var defaults = settings.GetProperty("Default").GetValue(null);
                // The URL is set on the shared Default settings object, so every form in this
                // process sees the local server's port.
                settings.GetProperty("ProjectServerUrl").SetValue(defaults, "http://127.0.0.1:" + port);

                using (var transfer = new ProjectTransfer(new List<string> { recording }, new DirectoryInfo(_parent)))
                {
                    transfer.Show();
                    var folders = Get<TreeView>(transfer, "_projectTree");
                    Call(transfer, "LoadProject");
                    // The listing arrives asynchronously, so the test waits until the root node
                    // appears.
                    Pump(() => folders.Nodes.Count == 1, () => "no listing");
                    var city = folders.Nodes[0].Nodes.Cast<TreeNode>().Single();
                    Assert.Equal("city", city.Text);
                    Assert.Equal(new[] { "north", "south" }, city.Nodes.Cast<TreeNode>().Select(x => x.Text));
                    // The selected folder, city/north, becomes the upload destination.
                    folders.SelectedNode = city.Nodes[0];

                    var upload = Get<TreeView>(transfer, "_uploadTree").Nodes.Cast<TreeNode>().Single();
                    Assert.Equal(recording, upload.Text);
                    upload.Checked = true;
                    Call(transfer, "Upload");
                    var uploaded = Path.Combine(store, "city", "north", "rec", "frames.xml");
                    // Upload has finished by the time it returns, because the copy on the server
                    // is compared straight away.
                    Assert.Equal(File.ReadAllBytes(Path.Combine(recording, "frames.xml")), File.ReadAllBytes(uploaded));

                    var model = transfer.GetType().GetProperty("Model", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(transfer);
                    model.GetType().GetMethod("AppendData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(model, new object[] { new FileInfo(shapefile) });
                    var map = Get<GMap.NET.WindowsForms.GMapControl>(transfer, "_map");
                    // The overlay's Id is the shapefile's name. The minimum latitude and maximum
                    // longitude checks prove the corners came back to degrees.
                    var polygon = map.Overlays.Single(x => x.Id == "area.shp").Polygons.Single();
                    Assert.Equal(52.3, polygon.Points.Min(p => p.Lat), 6);
                    Assert.Equal(5.3, polygon.Points.Max(p => p.Lng), 6);

                    Call(transfer, "ShowRecordedFrames");
                    var set = new FramesDataSet();
                    set.ReadXml(uploaded);
                    var markers = Get<GMap.NET.WindowsForms.GMapOverlay>(model, "_travelpath").Markers;
                    // The recording sits at 52.39°N 5.17°E, inside the square, so every frame
                    // counts here.
                    var inside = set.Location.Where(x => x.Lattitude > 52.3 && x.Lattitude < 52.5 && x.Longtitude > 5.1 && x.Longtitude < 5.3).ToList();
                    Assert.NotEmpty(inside);
                    // The markers must be exactly the frames inside the square, in frame order.
                    Assert.Equal(inside.Select(x => x.Lattitude), markers.Select(x => x.Position.Lat));
                }
            }
        }
    }
}
