/*
 * Drives each Recorder Frontend tab plug-in, built by its factory, inside a real WinForms Form
 * against an in-process RecorderServer. The server runs a pipeline with every grabber type, two
 * Action grabbers, three Delay components and a TransformOrientation component. Show starts that
 * pipeline with a throwaway client, composes the frontend's Application around the fixture's
 * client, creates and docks the tab, and only then connects the fixture's client. Assertions poll
 * through WaitFor, which pumps window messages so that work invoked onto the UI thread can run.
 * Value reads back what the recorder holds, and many tests reach private fields and methods by
 * reflection. Dispose stops the services, streams, tab and form before the client and server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommandLine;
using ProtoBuf;
using Telviren.Recorder.ControlMessages;
using Telviren.Recorder.Frontend.Application;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Core.Controls;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Networking;
using Xunit;
using Application = Telviren.Recorder.Frontend.Application.Application;
using Server = Telviren.Stubs.RecorderServer.RecorderServer;

namespace Telviren.Tests
{
    /// <summary>
    /// The Recorder Frontend's tab plug-ins, each made by its factory for the application that the
    /// frontend composes, against the stand-in recorder with a pipeline of every kind of grabber
    /// and component. The plug-ins are loaded from the frontend's folder (out/RecorderFrontend),
    /// not copied here, so that the frontend tests' catalog keeps its own tabs.
    /// </summary>
    public class RecorderFrontendTabPluginsTests : IDisposable
    {
        /// <summary>
        /// Four levels up from the test assembly's folder, normalized by GetFullPath so that Show's
        /// StartsWith comparison works on a clean path.
        /// </summary>
        private static readonly string PluginFolder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(RecorderFrontendTabPluginsTests).Assembly.Location), "../../../../out/RecorderFrontend"));

        static RecorderFrontendTabPluginsTests()
        {
            // Any assembly the runtime cannot find is looked up in PluginFolder by simple name.
            // Returning null when the file is absent keeps the normal load failure.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var path = Path.Combine(PluginFolder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
        }

        /// <summary>
        /// Unlike RecorderClientTests, the server's folder is the unique temp directory itself,
        /// which Dispose deletes.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "frontend-tabs-" + Guid.NewGuid().ToString("N"));
        private readonly Server _server;
        private readonly RecorderClient _client = new RecorderClient();
        private Application _application;
        private ITab _tab;
        /// <summary>
        /// Same seven-port check as the client tests, since the frontend also opens the recorder's
        /// stream ports.
        /// </summary>
        private readonly int _port = RecorderClientTests.FreePorts();
        private readonly Form _form = new Form { Width = 1000, Height = 700 };

        public RecorderFrontendTabPluginsTests()
        {
            _server = new Server(_port, _folder);
            _server.Start();
        }

        public void Dispose()
        {
            // What the frontend stops when its window closes, then the tab.
            foreach (var service in _application?.Services ?? new IService[0])
            {
                service.Dispose();
            }
            // Null-conditional because a test can fail before Show has composed the application.
            _application?.StreamsManager.Dispose();
            _tab?.TabControl.Dispose();
            _tab?.BottomBarControl?.Dispose();
            _form.Dispose();
            // A reply handler may still be invoking onto this thread: keep its messages going.
            var disposed = System.Threading.Tasks.Task.Run(() => _client.Dispose());
            // The loop pumps messages while the client is disposed on a worker, so a handler
            // blocked on this thread cannot deadlock the dispose.
            while (!disposed.IsCompleted)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // The server goes only after the client has finished disconnecting.
            _server.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Starts the recorder's pipeline, composes the frontend with the tab's plug-in (as its "-p"
        /// option), makes the tab, shows it (or only its button bar), then connects, as the
        /// frontend does.
        /// </summary>
        private ITab Show(Func<ITabFactory> create, bool showView = true)
        {
            // This client only sends and starts the pipeline and is disposed at once; the
            // fixture's client connects later.
            using (var recorder = new RecorderClient())
            {
                recorder.Connect("127.0.0.1", _port);
                var running = false;
                // Only the start's completion is awaited. The pipeline send before it is not
                // awaited separately.
                recorder.StartCompleted += (s, e) => running = true;
                recorder.SendPipelineToRecorder(Pipeline(), null);
                recorder.StartPipelineAsync();
                WaitFor(() => running);
            }
            var factory = create();
            var options = new Options();
            // Parsing an empty argument list fills Options with its defaults before
            // PluginAssemblies is overwritten.
            new Parser().ParseArguments(new string[0], options);
            var plugin = factory.GetType().Assembly.Location;
            // Only a factory whose assembly was loaded from PluginFolder is passed as a plug-in;
            // otherwise the composition gets no extra assemblies.
            options.PluginAssemblies = plugin.StartsWith(PluginFolder) ? new[] { plugin } : new string[0];
            var compositionManager = new CompositionManager(options);
            // The local is typed as IRecorderClient, so that is the compile-time type passed to
            // InjectInstance.
            IRecorderClient client = _client;
            compositionManager.InjectInstance(client);
            _application = compositionManager.GetInstanceOf<Application>();
            var tab = _tab = factory.CreateTab(_application);
            tab.Factory = factory;
            // With showView false only the bottom bar is docked and shown. The tab's view is still
            // created, as ImuShowsTheLatestSentenceOfEachKind needs.
            var shown = showView ? tab.TabControl : tab.BottomBarControl;
            shown.Dock = DockStyle.Fill;
            _form.Controls.Add(shown);
            _form.Tag = tab;
            _form.Show();
            var connected = false;
            // Subscribed before Connect, and the tab already exists, so the tab observes the
            // connection being made.
            _client.Connected += (s, e) => connected = true;
            _client.Connect("127.0.0.1", _port);
            WaitFor(() => connected);
            return tab;
        }

        /// <summary>A pipeline of every kind of grabber, three delays in two groups and a rotation.</summary>
        private static Pipeline Pipeline()
        {
            var pipeline = new Pipeline { RecordingSettings = new RecordingSettings { Name = "Survey" } };
            // Seven grabbers, each named "<type> 1"; tests address them as "IMU 1", "Arduino 1"
            // and so on.
            foreach (var type in new[] { "Camera", "NMEA", "IMU", "Audio", "PTZ", "Arduino", "Serial-Sensor" })
                pipeline.Grabbers.Add(new GrabberDefinition { Name = type + " 1", GrabberType = type });
            foreach (var action in new[] { "Start of road", "Obstacle" })
            {
                var grabber = new GrabberDefinition { Name = action, GrabberType = "Action" };
                // Component is used only to build a Trigger property with value "0"; the id, type
                // and name passed there are discarded.
                grabber.Properties.Add(Component(0, "", "", "Trigger", "0").Properties[0]);
                pipeline.Grabbers.Add(grabber);
            }
            var id = 1;
            // Each entry splits into a letter, a group and a delay: "A 1 500" becomes "Delay A" in
            // group 1 with delay 500. A and B share group 1 and C is alone in group 2. The ids are
            // 1 to 3.
            foreach (var delay in new[] { "A 1 500", "B 1 500", "C 2 1500" }.Select(x => x.Split(' ')))
                pipeline.RecordingSettings.PipelineComponents.Add(Component(id++, "Delay", "Delay " + delay[0], "Group", delay[1], "Delay", delay[2]));
            // After the loop id is 4, so the transform gets the next free id.
            pipeline.RecordingSettings.PipelineComponents.Add(Component(id, "TransformOrientation", "Transform IMU", "Rotate-Z", "90", "Invert-X", "1"));
            return pipeline;
        }

        private static PipelineComponentDefinition Component(int id, string type, string name, params string[] values)
        {
            var component = new PipelineComponentDefinition { Id = id, ComponentType = type, Name = name };
            // The values are read as key/value pairs, so the params list must have an even length.
            for (int i = 0; i < values.Length; i += 2)
            {
                var property = new Property { Key = values[i] };
                property.Values.Add(new Telviren.Recorder.ControlMessages.PropertyValue { StringValue = values[i + 1] });
                component.Properties.Add(property);
            }
            return component;
        }

        /// <summary>The value that the recorder holds for a grabber's or component's property.</summary>
        private string Value(string name, string property, bool component)
        {
            // Stays null until a matching reply arrives. Each call subscribes a new handler that
            // is never removed; it only writes when the reply names the requested grabber or
            // component.
            string value = null;
            if (component)
            {
                // Only the first value of the property is taken, cast to string.
                _client.GetComponentPropertyValuesCompleted += (s, e) => { if (e.ComponentName == name) value = (string)e.PropertyValues[property][0]; };
                _client.GetComponentPropertyValuesAsync(name);
            }
            else
            {
                _client.GetGrabberPropertyValuesCompleted += (s, e) => { if (e.GrabberName == name) value = (string)e.PropertyValues[property][0]; };
                _client.GetGrabberPropertyValuesAsync(name);
            }
            WaitFor(() => value != null);
            return value;
        }

        private static IEnumerable<T> All<T>(Control root)
        {
            // Depth first, each control before its children. The cast through object lets a
            // Control be returned as an unconstrained T.
            foreach (Control child in root.Controls)
            {
                if (child is T) yield return (T)(object)child;
                foreach (var item in All<T>(child)) yield return item;
            }
        }

        private static object Field(object owner, string name)
        {
            // Looks the field up on the runtime type only, so a private field declared in a base
            // class is not found and the call throws.
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Runs the window's messages until the condition holds.</summary>
        private static void WaitFor(Func<bool> condition, int seconds = 15)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // The Assert sits inside the loop, so a condition that never holds fails with "not
                // in time" after the limit (15 seconds by default).
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(seconds), "not in time");
                // DoEvents runs the pending window messages, including work invoked onto the UI
                // thread, before the 20 ms pause.
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        [Fact]
        public void TransformsShowsTheComponentsRotationAndAppliesAnEdit()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.TransformOrientation.SensorTabFactory());
            // Three spinners appear, and the last one shows the pipeline's Rotate-Z of 90; the
            // first check box reflects Invert-X "1".
            WaitFor(() => All<NumericUpDown>(tab.TabControl).Count() == 3 && All<NumericUpDown>(tab.TabControl).Last().Value == 90);
            Assert.Equal("Transform IMU", All<ComboBox>(tab.TabControl).Single().SelectedItem);
            Assert.True(All<CheckBox>(tab.TabControl).First().Checked);

            // The first spinner is Rotate-X. Apply must send 12.5, read back as the string "12.5".
            All<NumericUpDown>(tab.TabControl).First().Value = 12.5m;
            All<Button>(tab.TabControl).Single(x => x.Text == "Apply").PerformClick();
            WaitFor(() => Value("Transform IMU", "Rotate-X", true) == "12.5");
        }

        [Fact]
        public void ActionsShowsAButtonPerActionGrabberThatTriggersIt()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.Actions.ActionsTabFactory());
            // One button per Action grabber, in pipeline order.
            WaitFor(() => All<Button>(tab.TabControl).Count() == 2);
            Assert.Equal(new[] { "Start of road", "Obstacle" }, All<Button>(tab.TabControl).Select(x => x.Text));

            // The plug-ins' list comes in after the connection; until then a click does nothing.
            WaitFor(() => Field(tab.View.Presenter, "_plugins") != null);
            All<Button>(tab.TabControl).First(x => x.Text == "Obstacle").PerformClick();
            WaitFor(() => Value("Obstacle", "Trigger", false) == "1");
            // The other action grabber's Trigger stays "0".
            Assert.Equal("0", Value("Start of road", "Trigger", false));
        }

        [Fact]
        public void SatellitesDrawsTheSatellitesInView()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.Satellite.SatelliteTabFactory());
            var sky = All<SkyView.SkyControl>(tab.TabControl).Single();
            // The server feeds satellite data; the test waits until the control's private
            // collection holds eight satellites.
            WaitFor(() => ((System.Collections.ICollection)Field(sky, "_satellites")).Count == 8);
        }

        [Fact]
        public void VirtualCameraPushesARawFrameIntoTheSharedMemory()
        {
            // The tab's windows render through a Win32 GL context, which Mono lacks: the tab's
            // callback for a rendered frame is run on a tab whose windows were never made.
            var view = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Telviren.Recorder.Frontend.Tabs.DirectShowVirtualCam.DirectShowVirtualCamTab));
            GC.SuppressFinalize(view);
            var channel = new Telviren.SDK.Recorder.Interprocess.SharedMemory("vcam-" + Guid.NewGuid().ToString("N"));
            // Only the three fields the callback reads are set: encoding on, 25 frames per second
            // and the shared memory channel.
            foreach (var field in new Dictionary<string, object> { { "_enableEncode", true }, { "_frameRate", 25u }, { "_sharedMemory", channel } })
                view.GetType().GetField(field.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, field.Value);
            // A 4 by 2 image at 4 bytes per pixel gives 32 bytes, valued 0 to 31.
            var pixels = Enumerable.Range(0, 4 * 2 * 4).Select(x => (byte)x).ToArray();
            view.GetType().GetMethod("OffscreenImageCallback", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { 4, 2, pixels, Telviren.SDK.Decoding.Interfaces.Media.PixelFormatType.None });

            try
            {
                // FileShare.ReadWrite is needed because the channel still holds the backing file
                // open.
                using (var file = MemoryMappedFile.CreateFromFile(File.Open(channel.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), null, 0, MemoryMappedFileAccess.Read, HandleInheritability.None, false))
                using (var reader = file.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                {
                    // The region is read as an int 1 at offset 0, the payload length at 4, and the
                    // payload from offset 8.
                    Assert.Equal(1, reader.ReadInt32(0));
                    var bytes = new byte[reader.ReadInt32(4)];
                    reader.ReadArray(8, bytes, 0, bytes.Length);
                    // The payload is a protobuf BaseType. Its first item names the size "raw-4x2",
                    // carries the exact pixels, and has the frame rate 25 as its time base
                    // denominator.
                    var message = Serializer.Deserialize<Telviren.SDK.ProtocolBuffers.BaseType>(new MemoryStream(bytes));
                    Assert.Equal("raw-4x2", message.Data[0].DataId);
                    Assert.Equal(pixels, message.Data[0].Buffer);
                    Assert.Equal(25u, message.Data[0].Metadata.TimeBase.denominator);
                }
            }
            finally
            {
                channel.Dispose();
                // The channel is disposed first, then its backing file is removed.
                File.Delete(channel.Path);
            }
        }

        [Fact]
        public void ImuShowsTheLatestSentenceOfEachKind()
        {
            // The 3-D attitude view needs a Win32 GL context (its window waits for one before it
            // takes an attitude): the tab is made and fed, not shown, and its sentences checked.
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.IMU.StreamsDebugTabFactory(), false);
            All<Control>(tab.TabControl).Single(x => x.GetType().Name == "ControlIMU").Visible = false;
            // Reading Handle creates the tab's window even though the tab is never shown.
            Assert.NotEqual(IntPtr.Zero, tab.TabControl.Handle);
            var sentences = All<TextBox>(tab.TabControl).Single();
            // What the bar's GPS button does when it is switched on.
            tab.View.Presenter.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tab.View.Presenter, null);
            // GGA and GSV sentences must both appear in the text box.
            WaitFor(() => sentences.Text.Contains("$GPGGA") && sentences.Text.Contains("$GPGSV"));
            tab.TabControl.Dispose(); // ends the 3-D view's render thread
        }

        [Fact]
        public void DelayGroupsTheComponentsAndSetsAGroupsDelay()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.DelayControl.DelayTabFactory());
            // One spinner per delay group: 500 for group 1 (Delay A and Delay B) and 1500 for
            // group 2.
            WaitFor(() => All<NumericUpDown>(tab.TabControl).Select(x => x.Value).SequenceEqual(new[] { 500m, 1500m }));
            Assert.Contains(All<Label>(tab.TabControl), x => x.Text == "Delay A, Delay B");

            All<NumericUpDown>(tab.TabControl).First().Value = 2500;
            // The new value applies to the whole group, so checking Delay B shows it reached a
            // member other than the first.
            WaitFor(() => Value("Delay B", "Delay", true) == "2500");
        }

        [Fact]
        public void PtzSendsAClickToTheHeadAndShowsWhereItPoints()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.PTZ.PTZTabFactory());
            ICatalogEntry control = null;
            // Waits until the streams catalog lists an incoming entry, the head's control channel.
            WaitFor(() => (control = _application.StreamsManager.Catalog.FirstOrDefault(x => x.Direction == CatalogEntryDirection.Incoming)) != null);
            Assert.Equal("PTZ control 1", control.Name);

            // A click a quarter across the map, half way down: pan 90°, tilt 0°.
            var map = All<Control>(tab.TabControl).Single(x => x.GetType().Name == "PTZControl");
            // Calls the private SendPosition overload that takes the entry and two fractions of
            // the map's width and height.
            tab.View.Presenter.GetType().GetMethod("SendPosition", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(ICatalogEntry), typeof(double), typeof(double) }, null)
                .Invoke(tab.View.Presenter, new object[] { control, 0.25, 0.5 });
            var positions = (System.Collections.IDictionary)Field(map, "_cameraControls");
            WaitFor(() =>
            {
                // Read under the map's own lock, since the head positions are updated from another
                // thread.
                lock (Field(map, "_lock"))
                {
                    var head = positions.Values.Cast<Telviren.SDK.Interfaces.Camera.ICameraControl>().FirstOrDefault();
                    // The head must report an UP orientation within 1 of 90.
                    return head != null && head.Orienations.Any(x => x.Orientation == Telviren.SDK.Interfaces.Enumerations.OrientationActions.UP && Math.Abs(x.Quantity - 90) < 1);
                }
            });
        }

        [Fact]
        public void PtzZoomSliderSendsTheUsersMoveAndNotTheHeadsReports()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.PTZ.PTZTabFactory());
            // Waits until the PTZ source combo box has a selection.
            WaitFor(() => ((ComboBox)Field(tab.TabControl, "comboBox1")).SelectedItem != null);
            // Observe is the TrackBar held by the TrackBarExtra; its value and Scroll event are
            // used below.
            var zoom = ((TrackBarExtra)Field(tab.TabControl, "zoomTrackBar")).Observe;
            ((Button)Field(tab.TabControl, "buttonCapture")).PerformClick(); // keeps each command sent

            // The head's reports of zoom 0 wait while the user drags the slider to 40 (a drag moves
            // the bar and raises Scroll).
            System.Threading.Thread.Sleep(1500);
            zoom.Value = 40;
            // Setting Value does not raise Scroll, so the protected OnScroll is invoked to stand
            // for a drag.
            typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(zoom, new object[] { EventArgs.Empty });
            var watch = Stopwatch.StartNew();
            WaitFor(() => watch.Elapsed > TimeSpan.FromSeconds(2));
            // The capture's start marker and the user's move.
            Assert.Equal(2, ((System.Collections.ICollection)Field(Field(tab.View.Presenter, "_capturer"), "_messages")).Count);
        }

        [Fact]
        public void PtzReplayEndsWhenTheTabCloses()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.PTZ.PTZTabFactory());
            WaitFor(() => ((ComboBox)Field(tab.TabControl, "comboBox1")).SelectedItem != null);
            ((Button)Field(tab.TabControl, "buttonCapture")).PerformClick();
            // A short pause after the capture starts, before the zoom-in command is sent.
            System.Threading.Thread.Sleep(300);
            ((Button)Field(tab.TabControl, "zoomInButton")).PerformClick();
            ((Button)Field(tab.TabControl, "buttonPlay")).PerformClick();
            // The replay thread is read before the tab is disposed, while the presenter still
            // holds it.
            var player = (System.Threading.Thread)Field(Field(tab.View.Presenter, "_capturer"), "_player");

            tab.TabControl.Dispose();
            // IsAlive is checked immediately, so disposing the tab must end the replay thread
            // before it returns.
            Assert.False(player.IsAlive);
        }

        [Fact]
        public void ArduinoShowsTheTriggerModelAndChangesItsMode()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.Arduino.ArduinoTabFactory());
            // The pipeline starts the Arduino grabber in PPS mode.
            WaitFor(() => All<RadioButton>(tab.TabControl).Any(x => x.Name == "radioButtonPps" && x.Checked));
            Assert.Equal("Arduino 1", All<TabPage>(tab.TabControl).Single().Text);

            All<RadioButton>(tab.TabControl).Single(x => x.Name == "radioButtonFree").PerformClick();
            WaitFor(() => All<RadioButton>(tab.TabControl).Single(x => x.Name == "radioButtonFree").Checked);
            // Choosing free mode must set the grabber's Mode property to "2".
            Assert.Equal("2", Value("Arduino 1", "Mode", false));
        }

        [Fact]
        public void AudioPlotsTheStreamsWaveform()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.Audio.AudioTabFactory());
            var plot = (ZedGraph.ZedGraphControl)Field(tab.TabControl, "_leftChannel");
            // The left channel's first curve gains points once audio has been received.
            WaitFor(() => plot.GraphPane.CurveList[0].Points.Count > 0);
        }

        [Fact]
        public void SensorsGraphsEachSourcesReadings()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.Sensors.SensorTabFactory());
            WaitFor(() => All<TabPage>(tab.TabControl).Any(x => x.Text == "Serial-Sensor 1"));
            var graph = All<ZedGraph.ZedGraphControl>(tab.TabControl).Single();
            // The sensor graph gets three curves, and the third must have received points.
            WaitFor(() => graph.GraphPane.CurveList.Count == 3 && graph.GraphPane.CurveList[2].Points.Count > 0);

            // a tab made after the streams, as the full-screen one is, graphs them too
            var later = ((ITabFactory)new Telviren.Recorder.Frontend.Tabs.Sensors.SensorTabFactory()).CreateTab(_application).TabControl;
            _form.Controls.Add(later);
            WaitFor(() => All<TabPage>(later).Any(x => x.Text == "Serial-Sensor 1"));
            later.Dispose();

            // a closed tab's presenter gets no more readings
            var presenter = (Telviren.Recorder.Frontend.Tabs.Sensors.SensorTabPresenter)Field(tab.TabControl, "_presenter");
            tab.TabControl.Dispose();
            // The pause lets readings already in flight finish before counting starts.
            System.Threading.Thread.Sleep(200);
            var readings = 0;
            // Any reading the closed tab's presenter raises in the next second is counted.
            presenter.OnSensorEvent += (src, sensor) => readings++;
            var watch = Stopwatch.StartNew();
            WaitFor(() => watch.Elapsed > TimeSpan.FromSeconds(1));
            Assert.Equal(0, readings);
        }

        [Fact]
        public void PacketsPerSecondShowsEachGrabbersRate()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.PPS.PPSTabFactory());
            // Each control's text is the grabber name followed by its rate. Up to 20 seconds is
            // allowed, as rates need time to be counted.
            WaitFor(() => All<UsageControl>(tab.TabControl).Any(x => x.ValueText == "IMU 1 10"), 20);
            Assert.Contains(All<UsageControl>(tab.TabControl), x => x.ValueText == "Camera 1 5");
        }

        [Fact]
        public void ATabDisposedAsItsWindowClosesGetsNoMoreOfItsStreams()
        {
            // The main screen disposes its tabs before the application stops the streams.
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.PPS.PPSTabFactory());
            var view = (Telviren.Recorder.Frontend.Tabs.PPS.PPSTab)tab.TabControl;
            // The tab's indexer gives a grabber's count by name.
            WaitFor(() => view["IMU 1"] > 0, 20);
            view.Dispose();
            // Reset zeros the counts after Dispose, so any non-zero value a second later can only
            // come from a stream still delivering.
            view.Reset();
            var watch = Stopwatch.StartNew();
            WaitFor(() => watch.Elapsed > TimeSpan.FromSeconds(1));
            Assert.Equal(0, view["IMU 1"]);
        }

        [Fact]
        public void GrabbersShowsTheSettingsThatTheCheckedGrabbersShareAndAppliesThem()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.Grabbers.GrabbersTabFactory());
            var list = All<CheckedListBox>(tab.TabControl).Single();
            // Nine items: the seven grabber types plus the two Action grabbers. The presenter also
            // needs its plug-in list before it can show settings.
            WaitFor(() => list.Items.Count == 9 && Field(tab.View.Presenter, "_plugins") != null);
            list.SetItemChecked(list.Items.Cast<object>().ToList().FindIndex(x => x.ToString().Contains("IMU 1")), true);
            list.SetItemChecked(list.Items.Cast<object>().ToList().FindIndex(x => x.ToString().Contains("Serial-Sensor 1")), true);
            // With IMU 1 and Serial-Sensor 1 checked, a single text box shows the Rate they share,
            // "10".
            WaitFor(() => All<TextBox>(tab.TabControl).Count() == 1 && All<TextBox>(tab.TabControl).Single().Text == "10");

            All<TextBox>(tab.TabControl).Single().Text = "20";
            All<Button>(tab.TabControl).Single(x => x.Text == "Apply").PerformClick();
            // Applying "20" must reach both checked grabbers.
            WaitFor(() => Value("Serial-Sensor 1", "Rate", false) == "20" && Value("IMU 1", "Rate", false) == "20");
        }

        [Fact]
        public void FullScreenOpensTheFactorysFullScreenTabAndComesBack()
        {
            var tab = Show(() => new Telviren.Recorder.Frontend.Tabs.Audio.AudioTabFactory());
            var docked = (ITabPresenter)tab.View.Presenter;
            // Toggling opens exactly one FullScreenForm.
            docked.ToggleFullScreen();
            var fullScreen = System.Windows.Forms.Application.OpenForms.OfType<FullScreenForm>().Single();
            // The full-screen form holds a second tab in its private _tab field; that tab's
            // presenter must mark itself as the full-screen one.
            var presenter = (TabPresenter<Telviren.Recorder.Frontend.Tabs.Audio.AudioTab>)((ITab)Field(fullScreen, "_tab")).View.Presenter;
            Assert.True(presenter.IsFullScreenPresenter);

            ((ITabPresenter)presenter).ToggleFullScreen();
            WaitFor(() => !System.Windows.Forms.Application.OpenForms.OfType<FullScreenForm>().Any());
            // After the form closes, the docked presenter's private FullScreen property must be
            // false again.
            Assert.False((bool)typeof(TabPresenter<Telviren.Recorder.Frontend.Tabs.Audio.AudioTab>).GetProperty("FullScreen", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(docked));
        }
    }
}
