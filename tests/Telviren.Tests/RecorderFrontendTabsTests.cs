/*
 * Exercises the recorder frontend's tabs and MapService against a RecorderServer started for each
 * test on a free port over a temporary Data folder. TestApplication hands the tabs a shared
 * client, a StreamsManager and the settings pages. Tests push a pipeline over a second,
 * short-lived client in SendPipeline, connect the shared client, and then poll with Until while
 * pumping window messages until the UI or the recorder reflects it. Dispose tears down in this
 * order: registered disposables, the streams manager, the client, the server, then the GUID
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telviren.Recorder.ControlMessages;
using Telviren.Recorder.Frontend.Core.Streams;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using Telviren.Recorder.Frontend.Tabs;
using Telviren.Recorder.Frontend.Tabs.Configuration;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking;
using Telviren.SDK.Utils.OpenGL;
using Xunit;
using Server = Telviren.Stubs.RecorderServer.RecorderServer;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;

namespace Telviren.Tests
{
    /// <summary>
    /// The Recorder Frontend's Pipeline, Live streams, Map and Settings tabs against the
    /// stand-in recorder, each made by its factory or composed as the program composes it.
    /// </summary>
    public class RecorderFrontendTabsTests : IDisposable
    {
        /// <summary>
        /// The folder ends in Data, so the pipeline's RecordingLocation "Data/Day 1" lands at this
        /// folder's "Day 1", as the settings test checks on disk.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "frontend-" + Guid.NewGuid().ToString("N"), "Data");
        /// <summary>
        /// Each test instance gets its own port, so servers from different tests do not collide.
        /// </summary>
        private readonly int _port = RecorderClientTests.FreePorts();
        private readonly Server _server;
        private readonly RecorderClient _client = new RecorderClient();
        private readonly TestApplication _application;
        /// <summary>
        /// Objects a test registers here are disposed first in Dispose, for example pipeline
        /// presenters whose timers would keep ticking.
        /// </summary>
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public RecorderFrontendTabsTests()
        {
            // The server is started before any test connects. The application is built after it,
            // around the still unconnected shared client.
            _server = new Server(_port, _folder);
            _server.Start();
            _application = new TestApplication(_client);
        }

        public void Dispose()
        {
            // Presenters go first so their timers stop while the client still exists. The client
            // is disposed before the server it connects to.
            _disposables.ForEach(x => x.Dispose());
            _application.StreamsManager.Dispose();
            _client.Dispose();
            _server.Dispose();
            // Deleting the parent removes the GUID folder, not only Data.
            Directory.Delete(Path.GetDirectoryName(_folder), true);
        }

        [Fact]
        public void PipelineTabLaysOutTheRecordersPipelineAndDrawsItsConnections()
        {
            // The pipeline is on the server before the tab exists, so the tab has to pick it up
            // when it connects.
            SendPipeline(false);
            var tab = ((ITabFactory)new PipelineTabFactory()).CreateTab(_application);
            // Its statistics timer would otherwise tick in later tests' message loops.
            _disposables.Add((PipelineTabPresenter)((PipelineTab)tab.TabControl).Presenter);
            var control = Find<PipelineControl>(tab.TabControl);
            Connect();

            // The camera's reader draws no box of its own: its arrow starts at the camera's box.
            Until(() => control.Controls.Count == 2);
            // Two boxes only: the camera grabber at (40, 60) and the delay at (260, 60), each
            // 90×90 from Layout.
            Assert.Equal(new[] { new Rectangle(40, 60, 90, 90), new Rectangle(260, 60, 90, 90) }, control.Controls.Cast<Control>().Select(x => x.Bounds));

            using (var bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
                // The arrow runs from the camera's right side (130, 105) to the delay's left side.
                Assert.Equal(Color.LightGray.ToArgb(), bitmap.GetPixel(190, 105).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(190, 130).ToArgb());
            }
        }

        [Fact]
        public void PipelineTabDrawsAPipelineSentAfterItConnected()
        {
            var tab = ((ITabFactory)new PipelineTabFactory()).CreateTab(_application);
            _disposables.Add((PipelineTabPresenter)((PipelineTab)tab.TabControl).Presenter);
            var control = Find<PipelineControl>(tab.TabControl);
            Connect();
            // Waiting for the connection ensures the pipeline arrives as a change after
            // connecting, not as the state read on connect.
            Until(() => _client.IsConnected);

            SendPipeline(false);
            Until(() => control.Controls.Count == 2);
        }

        [Fact]
        public void LiveStreamsTabHandsTheStandInCamerasFramesToItsViewer()
        {
            var tab = ((ITabFactory)new CameraStreamsTabFactory()).CreateTab(_application);
            var viewer = Find<CameraViewControl>(tab.TabControl);
            var window = (Telviren.SDK.Window.CameraWindow)typeof(CameraViewControl).GetField("_cameraWindow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer);
            Connect();

            // No GL context draws them here, so the decoded frames wait in the window's queue.
            Until(() => window[true].Count > 0);
            Assert.Equal(320, window[true][0].Width);
            // Without this, the render thread would outlive the test.
            tab.TabControl.Dispose(); // ends the viewer's render thread
        }

        [Fact]
        public void MapServiceStartsRecordingInAnAreaAndStopsWhenThePositionLeavesIt()
        {
            // The pipeline is started as well, so the service has positions and a recording to
            // control.
            SendPipeline(true);
            var service = new MapService(_application.Settings, _client, _application.StreamsManager);
            service.Initialize();
            // RecordingAreas is a non-public ObservableCollection, so adding and clearing it is
            // how areas change here.
            var areas = (System.Collections.ObjectModel.ObservableCollection<MapPolygon>)typeof(MapService).GetProperty("RecordingAreas", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
            // The stand-in's receiver goes round 52.0 N 5.0 E within 0.001°.
            var area = new MapPolygon(new List<GMap.NET.PointLatLng> { new GMap.NET.PointLatLng(51.99, 4.99), new GMap.NET.PointLatLng(52.01, 4.99), new GMap.NET.PointLatLng(52.01, 5.01), new GMap.NET.PointLatLng(51.99, 5.01) }, "area");
            // Both values are set through reflection on the polygon's data. IncludeArea with the
            // name "Inside" means recording happens under that name while the position is inside.
            typeof(MapPolygon.PolygonData).GetProperty("RecordingName").SetValue(area.Data, "Inside");
            typeof(MapPolygon.PolygonData).GetProperty("Behaviour").SetValue(area.Data, RecordingBehaviour.IncludeArea);
            areas.Add(area);
            Connect();

            Until(() => State().RecordingState == RecordingState.Recording);
            Assert.Equal("Inside", RecordingName());

            areas.Clear();
            // With no areas left, the position is outside every area, so recording stops. The name
            // goes back to "Survey", the pipeline's own RecordingSettings.Name.
            Until(() => State().RecordingState == RecordingState.Stopped);
            Assert.Equal("Survey", RecordingName());
        }

        [Fact]
        public void PipelineControlDrawsAReaderWhoseGrabberHasNoBox()
        {
            // The camera has no layout, so its reader's arrow has no box to start at.
            var pipeline = new Pipeline { RecordingSettings = new RecordingSettings { Name = "Survey" } };
            pipeline.Grabbers.Add(new GrabberDefinition { Name = "Camera 1", GrabberType = "Camera" });
            pipeline.RecordingSettings.PipelineComponents.Add(Component(1, "GrabberReader", Layout(40, 60), "GrabberName", "Camera 1"));
            pipeline.RecordingSettings.PipelineComponents.Add(Component(2, "Delay", Layout(260, 60), "Delay", "0"));
            pipeline.RecordingSettings.PipelineComponentConnections.Add(new PipelineComponentConnection { FromId = 1, ToId = 2, ConnectionLayoutInformation = new ConnectionLayoutInformation { SourceConnector = "2", SinkConnector = "0" } });
            // Drawing must complete, and the delay must be the only box.
            using (var control = new PipelineControl { Pipeline = pipeline })
            using (var bitmap = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
                Assert.Single(control.Controls.Cast<Control>());
            }
        }

        [Fact]
        public void MapServiceStartsWhenItsShapeFolderIsGone()
        {
            // The folder chosen in the options may have gone since, as an unplugged drive does.
            var page = _application.Settings.GetPage<IMapSettingsPage>();
            var shapes = page.ServicesMapsShapeDirectory;
            // A folder that was never created under the test folder.
            page.ServicesMapsShapeDirectory = Path.Combine(_folder, "Shapes");
            try
            {
                // The test passes as long as Initialize returns without throwing.
                new MapService(_application.Settings, _client, _application.StreamsManager).Initialize();
            }
            finally
            {
                // The page comes from a settings component, so the old value is put back for later
                // tests.
                page.ServicesMapsShapeDirectory = shapes;
            }
        }

        [Fact]
        public void MapTabDrawsTheDefaultVehicleMarkerAtThePosition()
        {
            // Started in the frontend's folder, which holds its Resources.
            var current = Environment.CurrentDirectory;
            // MapTab is given its own assembly's folder as the current directory, and the finally
            // block restores the original.
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(MapTab).Assembly.Location);
            // The default icon, whatever an earlier run left in this user's settings.
            var settings = (System.Configuration.ApplicationSettingsBase)new MapSettingsComponentControl.MapSettingsComponent().Page;
            // The icon is reset to the setting's declared default so that whatever value is stored
            // for this user does not change the marker.
            settings["TabsMapIcon"] = settings.Properties["TabsMapIcon"].DefaultValue;
            try
            {
                var tab = ((ITabFactory)new MapTabFactory()).CreateTab(_application);
                using (var form = new Form())
                {
                    form.Controls.Add(tab.TabControl);
                    form.Show();
                    Connect();
                    // The stand-in's receiver goes round 52.0 N 5.0 E within 0.001°.
                    var marker = typeof(MapTab).GetField("_positionMarker", BindingFlags.NonPublic | BindingFlags.Instance);
                    // The marker field stays null until a position arrives. The wait ends once it
                    // exists and lies within 0.01° of 52°N.
                    Until(() => marker.GetValue(tab.TabControl) != null && Math.Abs(((GMap.NET.WindowsForms.GMapMarker)marker.GetValue(tab.TabControl)).Position.Lat - 52) < 0.01);
                }
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void SettingsTabWalksToTheRecordingLocationAndCreatesAFolderThere()
        {
            // "Day 1" must exist on disk for the tree to list it.
            Directory.CreateDirectory(Path.Combine(_folder, "Day 1"));
            SendPipeline(false);
            var tab = ((ITabFactory)new SettingsTabFactory()).CreateTab(_application);
            using (var form = new Form())
            {
                form.Controls.Add(tab.TabControl);
                form.Show();
                var tree = Find<TreeView>(tab.TabControl);
                Connect();

                // The writer records at Data/Day 1: the tree is listed level by level down to it.
                Until(() => tree.SelectedNode != null && tree.SelectedNode.Text == "Day 1");
                Assert.Equal("Survey", ((SettingsTab)tab.TabControl).RecordingName);

                // A new folder is named in the tree's label editor under the selected folder.
                ((SettingsTab)tab.TabControl).ShowCreateNewFolderInterface();
                Until(() => tree.SelectedNode.Nodes.Count == 1);
                // The label-edit handler is called directly, as if "Run 2" had been typed. It
                // should create the folder and select the new node.
                typeof(SettingsTab).GetMethod("treeView1_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tab.TabControl, new object[] { tree, new NodeLabelEditEventArgs(tree.SelectedNode.Nodes[0], "Run 2") });
                Until(() => tree.SelectedNode != null && tree.SelectedNode.Text == "Run 2");
                Assert.True(Directory.Exists(Path.Combine(_folder, "Day 1", "Run 2")));
            }
        }

        /// <summary>
        /// A camera and its reader, a delay and a file writer recording at Data/Day 1, laid out
        /// as the Pipeline Builder saves them; started when asked.
        /// </summary>
        private void SendPipeline(bool start)
        {
            var pipeline = new Pipeline { RecordingSettings = new RecordingSettings { Name = "Survey" } };
            pipeline.Grabbers.Add(new GrabberDefinition { Name = "Camera 1", GrabberType = "Camera", Layout = Layout(40, 60) });
            pipeline.RecordingSettings.PipelineComponents.Add(Component(1, "GrabberReader", Layout(40, 60), "GrabberName", "Camera 1"));
            pipeline.RecordingSettings.PipelineComponents.Add(Component(2, "Delay", Layout(260, 60), "Delay", "0"));
            // The FileWriter has no layout, so the control draws no box for it.
            var writer = Component(3, "FileWriter", null, "RecordingLocationId", "disk");
            // A second property is built through the same helper and taken from its throwaway
            // component, giving the writer both a location id and a location.
            writer.Properties.Add(Component(0, "", null, "RecordingLocation", "Data/Day 1").Properties[0]);
            pipeline.RecordingSettings.PipelineComponents.Add(writer);
            // Reader 1 feeds delay 2 from connector 2 into connector 0. Grabbers and components
            // are separate lists, so the camera itself has no connection entry.
            pipeline.RecordingSettings.PipelineComponentConnections.Add(new PipelineComponentConnection { FromId = 1, ToId = 2, ConnectionLayoutInformation = new ConnectionLayoutInformation { SourceConnector = "2", SinkConnector = "0" } });

            using (var client = new RecorderClient())
            {
                var done = new TaskCompletionSource<Exception>();
                // The pipeline is sent only once the connection is up. Its completion either
                // starts the pipeline or ends the wait.
                client.Connected += (s, e) => client.SendPipelineToRecorder(pipeline, null);
                client.SendPipelineToRecorderCompleted += (s, e) =>
                {
                    // When starting is asked for, the wait ends on StartCompleted. A send error
                    // skips the start and ends it right away.
                    if (start && e.Error == null)
                        client.StartPipelineAsync();
                    else
                        done.TrySetResult(e.Error);
                };
                client.StartCompleted += (s, e) => done.TrySetResult(e.Error);
                client.Connect("127.0.0.1", _port);
                // Ten seconds for the whole round trip. The error carried in the result must be
                // null.
                Assert.True(done.Task.Wait(TimeSpan.FromSeconds(10)), "no reply in time");
                Assert.Null(done.Task.Result);
            }
        }

        private static LayoutInformation Layout(int x, int y)
        {
            // Every box is 90×90; the pipeline test's rectangles depend on this size.
            return new LayoutInformation { Location = new Telviren.Recorder.ControlMessages.Point { X = x, Y = y }, Size = new Telviren.Recorder.ControlMessages.Size { Width = 90, Height = 90 } };
        }

        private static PipelineComponentDefinition Component(int id, string type, LayoutInformation layout, string key, string value)
        {
            // The name joins type and id, for example "Delay 2". The component gets one property
            // holding a single string value.
            var component = new PipelineComponentDefinition { Id = id, ComponentType = type, Name = type + " " + id, Layout = layout };
            var property = new Property { Key = key };
            property.Values.Add(new PropertyValue { StringValue = value });
            component.Properties.Add(property);
            return component;
        }

        private void Connect()
        {
            _client.Connect("127.0.0.1", _port);
        }

        private IGetPipelineStateCompletedEventArgs State()
        {
            // TrySetResult keeps only the first reply if the event fires more than once.
            var state = new TaskCompletionSource<IGetPipelineStateCompletedEventArgs>();
            GenericEventHandler<IGetPipelineStateCompletedEventArgs> handler = (s, e) => state.TrySetResult(e);
            _client.GetPipelineStateCompleted += handler;
            _client.GetPipelineStateAsync();
            state.Task.Wait(TimeSpan.FromSeconds(5));
            // The handler is removed so later calls do not feed replies into this finished task.
            _client.GetPipelineStateCompleted -= handler;
            return state.Task.Result;
        }

        private string RecordingName()
        {
            var name = new TaskCompletionSource<string>();
            GenericEventHandler<IGetRecordingNameCompletedEventArgs> handler = (s, e) => name.TrySetResult(e.RecordingName);
            _client.GetRecordingNameCompleted += handler;
            _client.GetRecordingNameAsync();
            name.Task.Wait(TimeSpan.FromSeconds(5));
            _client.GetRecordingNameCompleted -= handler;
            return name.Task.Result;
        }

        /// <summary>Waits up to 20 s for the condition, handling the window messages meanwhile.</summary>
        private static void Until(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                // The deadline is checked only while the condition is false, so a condition met in
                // time always passes.
                Assert.True(DateTime.UtcNow < end, "condition not met in time");
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        private static T Find<T>(Control parent) where T : Control
        {
            // Depth-first: the parent itself wins if it matches, then its children in control
            // order. The result is null when nothing matches.
            return parent as T ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(x => x != null);
        }

        /// <summary>What the program's composition hands the tabs: the recorder client, the streams
        /// manager and the settings pages of the tabs' components.</summary>
        private class TestApplication : IApplication, ISettings, ICompositionManager
        {
            /// <summary>
            /// GetPage returns the first page of the requested type; First throws when none of
            /// these pages matches.
            /// </summary>
            private readonly List<ISettingsPage> _pages;

            public TestApplication(IRecorderClient client)
            {
                RecorderClient = client;
                _pages = new List<ISettingsPage>
                {
                    new LiveStreamsSettingsComponentControl.LiveStreamsSettingsComponent().Page,
                    new MapSettingsComponentControl.MapSettingsComponent().Page,
                    new MapEventSettingsComponentControl.MapEventSettingsComponent().Page,
                    new LayoutPage()
                };
                // The manager is built after the pages are filled and receives this application as
                // its second argument, so it can already reach them.
                StreamsManager = new StreamsManager(client, this);
            }

            public event EventHandler AfterMainViewLoad;
            public IRecorderClient RecorderClient { get; private set; }
            public IStreamsManager StreamsManager { get; private set; }
            public ISettings Settings { get { return this; } }
            public ICompositionManager CompositionManager { get { return this; } }
            /// <summary>
            /// No storage, services or composition: any tab that needs them gets null, empty lists
            /// or no-ops.
            /// </summary>
            public IPersistentStorage PersistentStorage { get { return null; } }
            public IEnumerable<IService> Services { get { return new IService[0]; } }
            public IUploaderImage ImageUploader { get { return new UploaderImageDummy(); } }
            public void Exit() { }
            public void SaveLayout(string path) { }
            public void LoadLayout(string path) { }

            /// <summary>
            /// Named settings always read as missing, so callers fall back to their defaults;
            /// writes are ignored.
            /// </summary>
            public string this[string name] { get { return null; } set { } }
            public bool TryGet<T>(string key, out T result) { result = default(T); return false; }
            public T GetOrDefault<T>(string key, T defaultValue) { return defaultValue; }
            public IUserSettings UserSettings { get { return null; } }
            public IEnumerable<ISettingsComponent> Components { get { return new ISettingsComponent[0]; } }
            public TPage GetPage<TPage>() where TPage : ISettingsPage { return _pages.OfType<TPage>().First(); }
            /// <summary>
            /// The temporary folder is returned for any tab asking for a data directory.
            /// </summary>
            public DirectoryInfo DataDirectory { get { return new DirectoryInfo(Path.GetTempPath()); } }
            public void Save() { }

            public void ComposeParts(params object[] parts) { }
            /// <summary>
            /// GetInstanceOf always returns null, and ComposeParts and InjectInstance do nothing.
            /// </summary>
            public T GetInstanceOf<T>() where T : class { return null; }
            public void InjectInstance<T>(T instance) where T : class { }
        }

        /// <summary>
        /// A fixed layout page with 95×95 layout buttons; its events are never raised and Save does
        /// nothing.
        /// </summary>
        private class LayoutPage : ILayoutSettingsPage
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            public event System.Configuration.SettingsSavingEventHandler SettingsSaving;
            public int LayoutButtonHeight { get; set; } = 95;
            public int LayoutButtonWidth { get; set; } = 95;
            public bool ShowButtonBar { get; set; }
            public Point LayoutInitialScreenPosition { get; set; }
            /// <summary>
            /// The initial screen is always the primary screen.
            /// </summary>
            public Screen InitialScreen { get { return Screen.PrimaryScreen; } }
            public WindowState LayoutInitialWindowState { get; set; }
            public string InitialLayoutConfigurationPath { get; set; }
            public void Save() { }
        }
    }
}
