/*
 * Writes a small recording into a new temporary folder: a "gps" stream with one NMEA fix a second,
 * and two camera streams of plain-colour JPEGs at two frames a second. The Scenarios methods drive
 * a MovieMaker MainForm through InMovieMaker, which hands them to MovieMakerDomain.Run. Each
 * scenario opens the recording in a shown form, OKs modal dialogs from a timer, runs one menu
 * action or export and then closes the form. Other tests call DefaultExportMethod directly with a
 * context built by Cam1. Results are checked with Recording, Exif, ffprobe and the file system,
 * and the Hugin tests register an install folder in the registry only while their job runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using MovieMaker;
using Telviren.Interfaces;
using Telviren.MovieMaker.Core;
using Telviren.MovieMaker.Utils;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Xunit;
using static Telviren.Tests.MovieMakerDomain;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Telviren.Tests
{
    /// <summary>
    /// MovieMaker's export, snapshot, Save Recording As, views and Hugin export, from behind the
    /// licence check: a MainForm created directly opens a recording written with the SDK.
    /// </summary>
    public class MovieMakerExportTests : IDisposable
    {
        /// <summary>
        /// The base time for every fix and frame; both the message coordinates and the GGA
        /// sentences are taken from it.
        /// </summary>
        static readonly DateTime Start = new DateTime(2021, 6, 1, 10, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Six frames a camera for each recording: 3 seconds at 2 images a second. Frame k falls at
        /// k / 2 seconds, so frame 3 is at 1.5 s.
        /// </summary>
        const int Seconds = 3, PerSecond = 2, Frames = Seconds * PerSecond;

        /// <summary>
        /// A fresh GUID folder for each test instance, so tests never see each other's recordings
        /// or exports.
        /// </summary>
        readonly string _parent = Path.Combine(Path.GetTempPath(), "mmexport-" + Guid.NewGuid().ToString("N"));
        readonly MessageFactory _factory = new MessageFactory();

        public MovieMakerExportTests()
        {
            // The parent folder has to exist before RecordingWriter creates "rec" inside it.
            Directory.CreateDirectory(_parent);
            WriteRecording();
        }

        /// <summary>
        /// Deletes the recording and every export written under the parent folder.
        /// </summary>
        public void Dispose() { Directory.Delete(_parent, true); }

        string Rec => Path.Combine(_parent, "rec");

        /// <summary>
        /// The latitude in degrees that the GGA field 5223.400 + 0.001 * second stands for: 52
        /// degrees and 23.400 + 0.001 * second minutes. For example, Latitude(1.5) = 52 + 23.4015 /
        /// 60 = 52.390025, which lies between the fixes at seconds 1 and 2.
        /// </summary>
        static double Latitude(double second) => 52 + (23.400 + 0.001 * second) / 60;

        static string Gga(int second)
        {
            // The sentence moves north by 0.001 minute of latitude each second, at a fixed
            // longitude of 5 degrees 10.2 minutes, which is 5.17 degrees. Its two height fields,
            // 21.4 and 47.5, add up to the 68.9 m that the export test expects.
            var sentence = string.Format(CultureInfo.InvariantCulture, "$GPGGA,{0:HHmmss},{1:0000.000},N,00510.200,E,1,08,0.9,21.4,M,47.5,M,,",
                Start.AddSeconds(second), 5223.400 + 0.001 * second);
            // NMEA checksum: the XOR of every character after the leading '$', written as two hex
            // digits after '*'.
            return sentence + "*" + sentence.Skip(1).Aggregate(0, (sum, c) => sum ^ c).ToString("X2");
        }

        static byte[] Jpeg(Color colour)
        {
            // A 64x48 image, the same size the video codec of each frame declares.
            using (var bitmap = new Bitmap(64, 48, PixelFormat.Format24bppRgb))
            using (var ms = new MemoryStream())
            {
                // The Graphics object is disposed before Save, so the clear is finished when the
                // bitmap is encoded.
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(colour);
                bitmap.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// "gps" with a fix every second, "cam1" and "cam2" with two images a second each, from
        /// the given second after Start.
        /// </summary>
        void WriteRecording(string name = "rec", int from = 0)
        {
            // Disposing the writer at the end of the using block closes the recording so that it
            // can be opened afterwards.
            using (var writer = new RecordingWriter(_parent, name))
            {
                for (int i = from; i < from + Seconds; i++)
                {
                    // One GPS message a second, carrying its UTC time and the position parsed from
                    // the GGA sentence.
                    IMessage fix = _factory.GetMessage("gps");
                    fix.Coordinates.Add(_factory.GetUTCTimeCoordinate(Start.AddSeconds(i)));
                    fix.Coordinates.Add(new GeographicCoordinate(Gga(i), false));
                    // A failed write fails the test from inside the constructor, before any test
                    // body runs.
                    Assert.True(writer.Write("gps", fix));
                    for (int j = 0; j < PerSecond; j++)
                    {
                        // Frame j of second i is at i + j / 2 seconds; both cameras share that
                        // time.
                        var time = Start.AddSeconds(i + j / (double)PerSecond);
                        for (int cam = 1; cam <= 2; cam++)
                        {
                            string stream = "cam" + cam;
                            // The red channel is 40 times the frame's index within this recording,
                            // and green (60 or 120) tells the cameras apart. Subtracting from
                            // keeps red at 200 or below for "rec2" as well, which FromArgb needs.
                            var video = _factory.GetVideo(stream, Jpeg(Color.FromArgb(40 * ((i - from) * PerSecond + j), 60 * cam, 90)), _factory.GetRational(1, 25), true,
                                _factory.GetVideoCodec(VideoCodecType.MJPEG, PixelFormatType.YCbCr420, 64, 48, 64, 48));
                            _factory.AddCoordinateToData(video, _factory.GetUTCTimeCoordinate(time));
                            // The stream index of each camera is its number as a string: "1" or
                            // "2".
                            _factory.AddStreamIndicesToData(video, cam.ToString());
                            IMessage message = _factory.GetMessage(stream);
                            message.Data.Add(video);
                            message.Coordinates.Add(_factory.GetUTCTimeCoordinate(time));
                            Assert.True(writer.Write(stream, message));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the scenario through MovieMakerDomain.Run and returns its result.
        /// </summary>
        static T InMovieMaker<T>(Func<Scenarios, T> run) => MovieMakerDomain.Run(run);

        /// <summary>
        /// Derives from MarshalByRefObject so that calls on it can reach across an application
        /// domain boundary, with the results coming back as plain values.
        /// </summary>
        public class Scenarios : MarshalByRefObject
        {
            /// <summary>The titles of the dialogs OKed so far.</summary>
            static readonly List<string> Answered = new List<string>();

            /// <summary>
            /// Uses reflection to call the "add" method of the form's private "mem" field with the
            /// key and folder, so the next dialog for that key starts on the given folder.
            /// </summary>
            static void Remember(MainForm form, string key, string folder)
            {
                var mem = Field<object>(form, "mem");
                mem.GetType().GetMethod("add").Invoke(mem, new object[] { key, folder });
            }

            /// <summary>Opens the recording in a shown MainForm, runs the job, closes the form.</summary>
            static T With<T>(string recording, Func<MainForm, T> job)
            {
                // AllowPopup is set to false on the form before it is shown.
                var form = new MainForm { AllowPopup = false };
                // The folder dialogs open on the remembered folder and the message boxes only
                // report: OK them as a user would, from within their modal loops.
                var user = new System.Windows.Forms.Timer { Interval = 200 };
                // A WinForms timer ticks on the UI thread, and it keeps ticking inside a modal
                // dialog's own message loop. Setting DialogResult to OK then closes that dialog.
                // ToList takes a snapshot first, so forms that close during the loop do not
                // disturb the enumeration.
                user.Tick += (s, e) =>
                {
                    // The main form and the progress window are left open; only other modal forms
                    // are OKed.
                    foreach (var dialog in Application.OpenForms.Cast<Form>().Where(x => x is not MainForm && x is not ProgressWindow && x.Modal).ToList())
                    {
                        Console.WriteLine("MovieMakerExportTests: OK to " + dialog.Text + " " + string.Join(" ", dialog.Controls.Cast<Control>().Select(x => x.Text)));
                        dialog.DialogResult = DialogResult.OK;
                        // Answered is static, so the titles add up across every scenario run in
                        // the same domain.
                        Answered.Add(dialog.Text);
                    }
                };
                // The timer is started before any action that can open a dialog.
                user.Start();
                form.Show();
                try
                {
                    form.OpenRecording(new DirectoryInfo(recording));
                    // The job waits until the recording has frames and the export menu item is
                    // enabled.
                    Pump(() => form.TotalFrames > 0 && Field<ToolStripItem>(form, "exportToolStripMenuItem1").Enabled);
                    return job(form);
                }
                finally
                {
                    // The timer is disposed before Close, so no dialog gets OKed while the form
                    // shuts down. The method then waits until the form is disposed, so the next
                    // scenario starts with no form left open.
                    user.Dispose();
                    form.Close();
                    Pump(() => form.IsDisposed);
                }
            }

            /// <summary>The command line's export: DoWork(ref) with a method named "default" or a plug-in's.</summary>
            public bool Export(string recording, string method, string type, string quality, string target, string huginProject, int interval = 0)
            {
                // The job's return value only serves to make a result cross the domain call.
                return With(recording, form =>
                {
                    // Export is set up the way the form prepares it (initExport(false)) before
                    // startExport runs the given context.
                    form.initExport(false);
                    // The context enables Hugin only when a project is given, and sampling only
                    // for a positive interval. The project path goes under the "Hugin Project
                    // file" key, with a 400x200 output size.
                    IExportMethodContext context = new ExportMethodContext(new DefaultExportMethod { Name = method }, huginProject != null, null, null, null, null, type, interval > 0,
                        quality, target, true, interval, null, new Size(400, 200), 0, false, new Dictionary<string, object> { { "Hugin Project file", huginProject } }, null, 0, true, false, true);
                    form.startExport(ref context);
                    return true;
                });
            }

            public bool Snapshot(string recording, string folder)
            {
                return With(recording, form =>
                {
                    // The snapshot folder dialog starts on the given folder, and the timer OKs it.
                    Remember(form, "lastSnapshotLocation", folder);
                    Field<ToolStripItem>(form, "toolStripSnapshot").PerformClick();
                    // The worker reports the saved images in a message box once it has written them.
                    Pump(() => Answered.Contains("Image(s) saved") && Application.OpenForms.Count == 1);
                    return true;
                });
            }

            public bool SaveRecordingAs(string recording, string copy)
            {
                return With(recording, form =>
                {
                    // The destination of the copy is handed over through the same
                    // remembered-folder route as the snapshot folder.
                    Remember(form, "lastSavedRecordingLocation", copy);
                    Field<ToolStripItem>(form, "saveRecordingToolStripMenuItem").PerformClick();
                    // Saving is treated as finished once the save toolbar button is enabled again
                    // and no dialog is open.
                    Pump(() => Field<ToolStripItem>(form, "toolStripSaveRecording").Enabled && Application.OpenForms.Count == 1);
                    return true;
                });
            }

            public bool EditHuginOutput(string recording)
            {
                // Only clicks the menu item; the check is on whatever the registered hugin.exe
                // writes down.
                return With(recording, form => { Field<ToolStripItem>(form, "editHuginOutputToolStripMenuItem").PerformClick(); return true; });
            }

            /// <summary>The Load View list, then the file and stream indices of the view loaded from its second entry.</summary>
            public string[] LoadView(string recording)
            {
                return With(recording, form =>
                {
                    var views = Field<ToolStripComboBox>(form, "toolStripComboBoxView");
                    var names = views.Items.Cast<object>().Select(x => x.ToString()).ToList();
                    // Choosing index 1 loads the second view into the frame viewer.
                    views.SelectedIndex = 1;
                    var loaded = (CameraServerConfiguration)Field<Telviren.SDK.GUI.Controls.FrameViewerControl>(form, "frameViewerControl1").CameraServerConfiguration;
                    // Backslashes become '/' and the path is made full, so it can be compared with
                    // a Path.Combine path on this platform.
                    names.Add(Path.GetFullPath(loaded.FileLocation.Replace('\\', '/')));
                    names.Add(string.Join(" ", loaded.GetStreamIndices()));
                    return names.ToArray();
                });
            }
        }

        [Fact]
        public void ExportWritesJpegsWithExifTimeAndGpsAMetadataCsvAndOneMp4PerStream()
        {
            var target = Path.Combine(_parent, "out");
            // JPEG export at 85% quality into "out". Each camera gets its own folder under the
            // recording's name.
            InMovieMaker(x => x.Export(Rec, "default", "JPEG", "85%", target, null));
            var recording = new Recording(Rec);
            foreach (var cam in new[] { "cam1", "cam2" })
            {
                Assert.Equal(Frames, Directory.GetFiles(Path.Combine(target, "rec", cam), "*.jpg").Length);
            }
            using (var image = Image.FromFile(Path.Combine(target, "rec", "cam2", "frame_3_0_cam2.jpg")))
            {
                // Frame 3 is the second image of second 1, at 1.5 s. That is why its latitude is
                // Latitude(1.5), between two fixes.
                var stamp = recording.Frames[3].Stamp;
                // The EXIF string values come back with a trailing NUL character.
                Assert.Equal(stamp.ToString(Exif.DATETIMEFORMAT) + "\0", Exif.GetString(image, ExifTag.DateTime));
                Assert.Equal(stamp.ToString("fff") + "\0", Exif.GetString(image, ExifTag.SubSecTime));
                Assert.Equal(Latitude(1.5), Exif.GetCoordinate(image, ExifTag.GpsLatitude, ExifTag.GpsLatitudeRef).Value, 5);
                Assert.Equal(5.17, Exif.GetCoordinate(image, ExifTag.GpsLongitude, ExifTag.GpsLongitudeRef).Value, 5);
                Assert.Equal(68.9, Exif.GetAltitude(image, ExifTag.GpsAltitude, ExifTag.GpsAltitudeRef).Value, 3);
            }
            // A title line, a blank line, the header and one row a frame.
            var csv = File.ReadAllLines(Path.Combine(target, "metadata", "MetaData_0-" + (Frames - 1) + ".csv"));
            Assert.Equal(3 + Frames, csv.Length);
            Assert.StartsWith("Frame,Altitude", csv[2]);
            Assert.StartsWith("5,68.9,", csv[8]);
            Assert.True(File.Exists(Path.Combine(target, "rec", "frames.xml")));

            // The MP4 names are built from the target path: "video.cam1.0-5.mp4" sits next to it,
            // not inside a folder.
            InMovieMaker(x => x.Export(Rec, "default", "MP4", "2000 kbit", Path.Combine(_parent, "video"), null));
            foreach (var cam in new[] { "cam1", "cam2" })
            {
                // ffprobe decodes the first video stream and prints "width,frames", which should
                // be "64,6".
                var probe = Process.Start(new ProcessStartInfo("ffprobe", "-v error -count_frames -select_streams v:0 -show_entries stream=nb_read_frames,width -of csv=p=0 " +
                    Path.Combine(_parent, "video." + cam + ".0-" + (Frames - 1) + ".mp4")) { UseShellExecute = false, RedirectStandardOutput = true });
                Assert.Equal("64," + Frames, probe.StandardOutput.ReadToEnd().Trim());
            }
        }

        [Fact]
        public void ASnapshotSavesOneJpegPerCameraIntoTheChosenFolder()
        {
            var folder = Directory.CreateDirectory(Path.Combine(_parent, "snapshots")).FullName;
            InMovieMaker(x => x.Snapshot(Rec, folder));
            // The snapshot takes frame 0, the frame shown after opening, from both cameras, into a
            // folder named after the recording.
            Assert.Equal(new[] { "frame_0_cam1.jpg", "frame_0_cam2.jpg" }, Directory.GetFiles(Path.Combine(folder, "rec")).Select(Path.GetFileName).OrderBy(x => x));
        }

        [Fact]
        public void SaveRecordingAsWritesTheOpenRecordingsImagesIntoANewRecording()
        {
            var copy = Path.Combine(_parent, "copy");
            InMovieMaker(x => x.SaveRecordingAs(Rec, copy));
            var frames = new Recording(copy).Frames;
            // The copy keeps every frame time, and frame 4 still holds an image from both cameras.
            Assert.Equal(new Recording(Rec).Frames.Select(x => x.Stamp), frames.Select(x => x.Stamp));
            Assert.Equal(new[] { "cam1", "cam2" }, frames[4].ImageIndex.Select(x => x.File).OrderBy(x => x));
        }

        [Fact]
        public void LoadViewListsSetupHsfAndTheViewsFolderAndLoadsTheChosenOne()
        {
            // One setup is saved twice: as setup.hsf in the recording, and as side.hsf in its
            // Views folder.
            var config = CameraServerConfigurationFactory.CreateCameraServerConfiguration("two", new Dictionary<int, string> { { 1, "cam1" }, { 2, "cam2" } });
            CameraServerConfiguration.Save(config, Rec, "setup.hsf");
            CameraServerConfiguration.Save(config, Directory.CreateDirectory(Path.Combine(Rec, "Views")).FullName, "side.hsf");
            // The list should show setup.hsf and then side.hsf. Entry 1 loads the file from Views,
            // with the stream indices "1 2".
            Assert.Equal(new[] { "setup.hsf", "side.hsf", Path.Combine(Rec, "Views", "side.hsf"), "1 2" }, InMovieMaker(x => x.LoadView(Rec)));
        }

        [Fact]
        public void TheHuginExportStitchesEachFrameThroughDebiansTools()
        {
            // The stand-in install folder, registered as an installed Hugin.
            WithHugin(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(MovieMakerExportTests).Assembly.Location), "..", "..", "..", "..", "stubs", "Hugin")), () =>
            {
                // pto_gen builds a project from two gray images of the size of the recording's
                // images, with a 90 degree field of view.
                var stitch = Directory.CreateDirectory(Path.Combine(Rec, "stitch")).FullName;
                foreach (var n in new[] { 1, 2 })
                {
                    File.WriteAllBytes(Path.Combine(stitch, "image" + n + ".jpg"), Jpeg(Color.Gray));
                }
                var project = Path.Combine(stitch, "project.pto");
                Process.Start(new ProcessStartInfo("pto_gen", "-o " + project + " -f 90 -p 0 " + stitch + "/image1.jpg " + stitch + "/image2.jpg") { UseShellExecute = false }).WaitForExit();
                var target = Directory.CreateDirectory(Path.Combine(_parent, "stitched")).FullName;
                InMovieMaker(x => x.Export(Rec, "Hugin", "JPEG", "100%", target, project));
                // The frames from the in to the out marker, both included.
                var results = Enumerable.Range(0, Frames).Select(i => Path.Combine(target, "result" + i + ".jpg")).ToList();
                // All six frames must give a result, from result0 to result5.
                Assert.All(results, x => Assert.True(File.Exists(x), x));
                using (var result = new Bitmap(results[2]))
                {
                    // Both 64x48 cameras at yaw 0 with 90 degrees each, on a 400 pixel wide 360 degree canvas.
                    Assert.InRange(result.Width, 60, 140);
                    // Frame 2 has red 40 * 2 = 80. The range allows 12 either way for JPEG loss
                    // and blending.
                    var pixel = result.GetPixel(result.Width / 2, result.Height / 2);
                    Assert.InRange(pixel.R, 40 * 2 - 12, 40 * 2 + 12);
                }

                // With an interval of 1 m (a frame every 0.93 m) frames 0, 2 and 4 are stitched.
                var sampled = Directory.CreateDirectory(Path.Combine(_parent, "sampled")).FullName;
                // With interval 1 only three frames are stitched, so the outputs are result0 to
                // result2 and there is no result3.
                InMovieMaker(x => x.Export(Rec, "Hugin", "JPEG", "100%", sampled, project, 1));
                Assert.False(File.Exists(Path.Combine(sampled, "result3.jpg")));
                // result1 is the second sampled frame, which is frame 2, so its red is again about
                // 80.
                using (var result = new Bitmap(Path.Combine(sampled, "result1.jpg")))
                {
                    Assert.InRange(result.GetPixel(result.Width / 2, result.Height / 2).R, 40 * 2 - 12, 40 * 2 + 12);
                }
            });
        }

        [Fact]
        public void EditHuginOutputHandsHuginTheProjectsPathWhole()
        {
            // An install folder whose hugin.exe writes down the file that it is to open.
            var bin = Directory.CreateDirectory(Path.Combine(_parent, "hugin", "bin")).FullName;
            // An empty file is created in the bin folder under each tool name.
            foreach (var tool in new[] { "pto_gen", "cpfind", "cpclean", "autooptimiser", "pano_modify", "pto2mk", "make" })
                File.WriteAllText(Path.Combine(bin, tool + ".exe"), "");
            // A shell script under the name hugin.exe writes its first argument, unchanged, into
            // "opened" beside itself.
            File.WriteAllText(Path.Combine(bin, "hugin.exe"), "#!/bin/sh\nprintf '%s' \"$1\" > \"$(dirname \"$0\")/opened\"\n");
            // The script is made executable so it can be started directly.
            Process.Start("chmod", "+x " + Path.Combine(bin, "hugin.exe")).WaitForExit();
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(Rec, "stitch")).FullName, "setup.pto"), "");
            WithHugin(Path.GetDirectoryName(bin), () => InMovieMaker(x => x.EditHuginOutput(Rec)));
            // The path has to arrive as one argument, with backslash separators, not split at
            // spaces or separators.
            Assert.Equal(Rec + "\\stitch\\setup.pto", File.ReadAllText(Path.Combine(bin, "opened")));
        }

        /// <summary>
        /// A minimal export worker that only carries a recording index.
        /// </summary>
        class Worker : IExportWorker { public int RecordingIndex { get; set; } }

        /// <summary>
        /// The default export's context for cam1 of the recordings, cut from one timeline frame to
        /// another (both included), as the export window builds it.
        /// </summary>
        static IExportMethodContext Cam1(string type, string quality, string target, int from, int to, params string[] recordings)
        {
            // The frame count of the stream is the sum over all the given recordings. Timeline
            // frames therefore run on from one recording into the next: with two recordings,
            // frames 0 to 5 are "rec" and 6 to 11 are "rec2".
            var list = recordings.Select(x => new Recording(x)).ToList();
            var stream = new StreamInfo(0, 1, "cam1", list.Sum(x => x.Frames.Count), new Size(64, 48));
            // The "in" tick at from and the "out" tick at to set the part to export, and both
            // frames are included.
            stream.addFragment(new StreamFragment(new StreamsTabTick(0, "in", from), new StreamsTabTick(1, "out", to)));
            // The context is given a new BackgroundWorker, PerSecond and the 64x48 frame size,
            // with the recordings loaded above.
            return new ExportMethodContext(new DefaultExportMethod(), false, null, new Worker(), new List<IStreamInfo> { stream }, list, type, false,
                quality, target, true, 0, null, new Size(64, 48), PerSecond, false, new Dictionary<string, object>(), new System.ComponentModel.BackgroundWorker(), 0, false, false);
        }

        [Fact]
        public void AVideoCutFromTheSecondRecordingKeepsItsOwnTiming()
        {
            // "rec2" begins a minute after "rec": the video runs from its own first frame.
            WriteRecording("rec2", 60);
            var target = Path.Combine(_parent, "video");
            // Timeline frames 6 to 11 are all of rec2's frames. The file is named target +
            // ".cam1.6-11.mp4".
            new DefaultExportMethod().ExportFrames(Cam1("MP4", "2000 kbit", target, Frames, 2 * Frames - 1, Rec, Path.Combine(_parent, "rec2")));
            var probe = Process.Start(new ProcessStartInfo("ffprobe", "-v error -count_frames -select_streams v:0 -show_entries stream=nb_read_frames -of csv=p=0 " +
                target + ".cam1." + Frames + "-" + (2 * Frames - 1) + ".mp4") { UseShellExecute = false, RedirectStandardOutput = true });
            // Only the frame count is read here, and it should be 6.
            Assert.Equal(Frames.ToString(), probe.StandardOutput.ReadToEnd().Trim());
        }

        [Fact]
        public void AJpegExportOverAnEarlierExportsSetupFileStillWritesTheCombinedFramesXml()
        {
            var config = CameraServerConfigurationFactory.CreateCameraServerConfiguration("two", new Dictionary<int, string> { { 1, "cam1" }, { 2, "cam2" } });
            // A real setup.hsf is put in the recording so the export has a setup to copy.
            CameraServerConfiguration.Save(config, Rec, "setup.hsf");
            var target = Path.Combine(_parent, "out");
            // An empty setup.hsf is left in the target, as an earlier export might have written
            // it.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(target, "rec")).FullName, "setup.hsf"), "");
            new DefaultExportMethod().ExportFrames(Cam1("JPEG", "85%", target, 0, Frames - 1, Rec));
            // The export replaces the empty file with the recording's setup and still writes
            // frames.xml.
            Assert.Equal(File.ReadAllText(Path.Combine(Rec, "setup.hsf")), File.ReadAllText(Path.Combine(target, "rec", "setup.hsf")));
            Assert.True(File.Exists(Path.Combine(target, "rec", "frames.xml")));
        }

        [Fact]
        public void ThePanoramaExportTakesTheFramesFromTheInToTheOutMarkerBothIncluded()
        {
            var context = Cam1("JPEG", "85%", Path.Combine(_parent, "equi"), 1, 3, Rec);
            // Frames 1 to 3 with both ends included are 3 frames.
            Assert.Equal(3, new DefaultExportMethod().CreateFrameSet(context, context.Recordings).Count);
        }

        /// <summary>Runs the job with the folder registered as an installed Hugin.</summary>
        static void WithHugin(string folder, Action job)
        {
            // A new GUID in the Uninstall key name keeps separate runs from colliding, and the key
            // sits under the current user.
            var key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\TelvirenTest-" + Guid.NewGuid();
            using (var entry = Registry.CurrentUser.CreateSubKey(key))
            {
                // The display name contains "Hugin", and InstallLocation points at the folder.
                entry.SetValue("DisplayName", "Hugin test " + Guid.NewGuid());
                entry.SetValue("InstallLocation", folder);
            }
            try
            {
                job();
            }
            finally
            {
                // The key is removed even when the job fails, so no registration is left behind.
                Registry.CurrentUser.DeleteSubKeyTree(key);
            }
        }
    }
}
