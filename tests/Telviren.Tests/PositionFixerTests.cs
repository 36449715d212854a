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
        static readonly DateTime Start = new DateTime(2021, 3, 12, 9, 30, 0, DateTimeKind.Utc);

        readonly string _parent = Path.Combine(Path.GetTempPath(), "positionfixer-" + Guid.NewGuid().ToString("N"));
        readonly MessageFactory _factory = new MessageFactory();

        public PositionFixerTests() { Directory.CreateDirectory(_parent); }

        public void Dispose() { Directory.Delete(_parent, true); }

        // The program as it starts: loaded from its folder, where it looks for its plug-ins.
        static Form MainForm() => (Form)Activator.CreateInstance(Assembly.LoadFrom(Path.Combine(
            Path.GetDirectoryName(typeof(PositionFixerTests).Assembly.Location), "../../../../out/PositionFixer/Telviren.Tools.PositionFixer.exe"))
            .GetType("Telviren.Tools.PositionFixer.MainForm"));

        static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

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
            var sentence = string.Format(CultureInfo.InvariantCulture, "$GPGGA,{0:HHmmss},5223.400,N,00510.200,E,1,08,0.9,21.4,M,47.5,M,,", Start.AddSeconds(second));
            return sentence + "*" + sentence.Skip(1).Aggregate(0, (sum, c) => sum ^ c).ToString("X2");
        }

        static byte[] Jpeg()
        {
            using (var bitmap = new Bitmap(32, 24))
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        /// <summary>A recording "name" under the parent: a fix every second, two images a second.</summary>
        string WriteRecording(string name, int seconds)
        {
            using (var writer = new RecordingWriter(_parent, name))
            {
                for (int i = 0; i < seconds; i++)
                {
                    IMessage fix = _factory.GetMessage("gps");
                    fix.Coordinates.Add(_factory.GetUTCTimeCoordinate(Start.AddSeconds(i)));
                    fix.Coordinates.Add(new GeographicCoordinate(Gga(i), false));
                    Assert.True(writer.Write("gps", fix));
                    for (int j = 0; j < 2; j++)
                    {
                        var time = Start.AddSeconds(i + j / 2.0);
                        var video = _factory.GetVideo("cam1", Jpeg(), _factory.GetRational(1, 25), true,
                            _factory.GetVideoCodec(VideoCodecType.MJPEG, PixelFormatType.YCbCr420, 32, 24, 32, 24));
                        _factory.AddCoordinateToData(video, _factory.GetUTCTimeCoordinate(time));
                        _factory.AddStreamIndicesToData(video, "1");
                        IMessage message = _factory.GetMessage("cam1");
                        message.Data.Add(video);
                        message.Coordinates.Add(_factory.GetUTCTimeCoordinate(time));
                        Assert.True(writer.Write("cam1", message));
                    }
                }
            }
            return Path.Combine(_parent, name);
        }

        [Fact]
        public void FixingPositionsGivesTheFramesThePosFilesPositionsAtTheirTimesWithOffsetAndTimeZones()
        {
            var recording = WriteRecording("rec", 5);
            // The pos file's clock is two hours ahead of UTC; a sample every second from Start - 2 s.
            var posFile = Path.Combine(_parent, "track.pos");
            File.WriteAllLines(posFile, new[] { "# time latitude longitude height" }.Concat(Enumerable.Range(-2, 12).Select(j => string.Format(CultureInfo.InvariantCulture,
                "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3}", Start.AddSeconds(j).AddHours(2), 10 + j * 0.001, 20 - j * 0.001, 100 + j))));

            using (var form = MainForm())
            {
                form.Show();
                Get<TextBox>(form, "recordingsDirectory").Text = _parent;
                Assert.Equal(new[] { recording }, Get<List<string>>(form, "_recordingFolders"));
                form.GetType().GetField("_posFilesPerRecording", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(form, new Dictionary<string, string> { { recording, posFile } });
                Call(form, "ValidateStages");
                Get<NumericUpDown>(form, "nudTimeOffset").Value = 500;
                var posZone = Get<ComboBox>(form, "posTimeZoneComboBox");
                posZone.SelectedItem = posZone.Items.Cast<TimeZoneInfo>().First(z => z.GetUtcOffset(Start) == TimeSpan.FromHours(2));
                var framesZone = Get<ComboBox>(form, "framesTimeZoneComboBox");
                framesZone.SelectedItem = framesZone.Items.Cast<TimeZoneInfo>().First(z => z.GetUtcOffset(Start) == TimeZoneInfo.Local.GetUtcOffset(Start));

                var log = Get<TextBox>(form, "tbLogMessages");
                Get<Button>(form, "startButton").PerformClick();
                Pump(() => log.Text.Contains("All done"), () => log.Text);
                Assert.Contains("All done: 1 of 1 recordings updated", log.Text);
            }

            var set = new FramesDataSet();
            set.ReadXml(Path.Combine(recording, "frames.xml"));
            Assert.Equal(10, set.Location.Count);
            for (int k = 0; k < 10; k++)
            {
                var location = set.Location[k];
                var seconds = (location.Stamp.ToUniversalTime() - Start).TotalSeconds + 0.5;
                Assert.Equal(k / 2.0 + 0.5, seconds, 6);
                Assert.Equal(10 + seconds * 0.001, location.Lattitude, 9);
                Assert.Equal(20 - seconds * 0.001, location.Longtitude, 9);
                Assert.Equal(100 + seconds, location.Altitude, 6);
            }
        }
    }
}
