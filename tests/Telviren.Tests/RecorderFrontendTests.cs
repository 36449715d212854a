/*
 * Tests that compose the Recorder Frontend through CompositionManager and check its tabs, its
 * status text and how its settings are saved and read back. Each test instance gets its own
 * temporary folder, created in the constructor and deleted in Dispose, which xUnit calls after
 * each test. The server's data and the settings files are written under that folder. The GUI test
 * has no message loop of its own; WaitFor pumps Windows Forms messages until the expected status
 * appears. The map-settings test does its work in a second AppDomain and reads the result back
 * through that domain's data slots.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommandLine;
using Telviren.Recorder.Frontend.Application;
using Telviren.Recorder.Frontend.Application.Configuration;
using Telviren.Recorder.Frontend.Core.Attributes;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Networking;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using Application = Telviren.Recorder.Frontend.Application.Application;
using Server = Telviren.Stubs.RecorderServer.RecorderServer;

namespace Telviren.Tests
{
    /// <summary>
    /// The Recorder Frontend composed as its Program composes it, against the stand-in recorder.
    /// All in one class: they share the program's settings.
    /// </summary>
    public class RecorderFrontendTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each run gets a folder no other
        /// run uses.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "frontend-" + Guid.NewGuid().ToString("N"));

        public RecorderFrontendTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Recursive delete throws if a file inside is still open, so each test body must
            // release its server and files before returning.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void StartsWithTheTabsOfItsFolderInOrderAndShowsTheRecordersState()
        {
            // The same port goes to the server here and to the general settings page below, so the
            // client connects to this server.
            var port = RecorderClientTests.FreePorts();
            var server = new Server(port, Path.Combine(_folder, "Data"));
            server.Start();
            // The client is created here rather than by composition so the test can inject it,
            // cast it to send a pipeline, and dispose it in finally.
            IRecorderClient recorderClient = new RecorderClient();
            try
            {
                var options = new Options();
                // With an empty argument list, Options keeps whatever defaults its class sets.
                new Parser().ParseArguments(new string[0], options);
                var compositionManager = new CompositionManager(options);
                // The client is injected before Application is resolved, so it is available when
                // Application is built.
                compositionManager.InjectInstance(recorderClient);
                var application = compositionManager.GetInstanceOf<Application>();
                application.Settings.GetPage<IGeneralSettingsPage>().RecorderPort = (ushort)port;
                // Null means no filter; the seven headers asserted below are expected under it.
                application.Settings.GetPage<IPluginsSettingsPage>().TabsToLoad = null;
                application.MainScreen = new MainScreen(application);
                application.MainScreen.Show();

                // Each docked content carries its ITab in Tag; Single throws unless the main
                // screen holds exactly one dock panel.
                var tabs = application.MainScreen.Controls.OfType<DockPanel>().Single().Contents
                    .Select(x => (ITab)((DockContent)x).Tag).ToList();
                // Headers are compared sorted, because docking order is checked separately by the
                // Order attribute below.
                Assert.Equal(new[] { "Arduino", "Audio", "Live streams", "Map", "Pipeline", "Satellites", "Settings" }, tabs.Select(x => x.Header).OrderBy(x => x));
                // The list equals its sorted copy only if tabs were docked in non-decreasing
                // Order, e.g. 1, 2, 2, 5 passes and 2, 1 fails.
                var orders = tabs.Select(x => ((OrderAttribute)Attribute.GetCustomAttribute(x.Factory.GetType(), typeof(OrderAttribute))).Order).ToList();
                Assert.Equal(orders.OrderBy(x => x), orders);

                // The status text is the second item of the single tool strip.
                var state = application.MainScreen.Controls.OfType<ToolStrip>().Single().Items[1];
                WaitFor(() => state.Text == "Recorder connected - pipeline: NoPipeline, recording: NoPipeline");
                ((RecorderClient)recorderClient).SendPipelineToRecorder(new Pipeline { RecordingSettings = new RecordingSettings { Name = "Survey" } }, null);
                // A pipeline carrying only a recording name brings the recorder to Initialized and
                // the recording to Stopped.
                WaitFor(() => state.Text == "Recorder connected - pipeline: Initialized, recording: Stopped");
                // Stopping the server must turn the status to disconnected; the finally block
                // calls Dispose on it a second time.
                server.Dispose();
                WaitFor(() => state.Text == "Recorder disconnected");

                application.MainScreen.Close();
            }
            finally
            {
                ((IDisposable)recorderClient).Dispose();
                server.Dispose();
            }
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            var configuration = Path.Combine(_folder, "frontend.config");
            File.WriteAllText(configuration, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings /></configuration>");
            var options = new Options();
            // "-c" points the settings at the file just written in this test's folder.
            new Parser().ParseArguments(new[] { "-c", configuration }, options);
            var components = new ISettingsComponent[]
            {
                new LayoutSettingsComponentControl.LayoutSettingsComponent(),
                new PluginsSettingsComponentControl.PluginsSettingsComponent(new ITabFactory[0])
            };
            var settings = new ApplicationSettings(options, components);
            var plugins = settings.GetPage<IPluginsSettingsPage>();
            try
            {
                // The value is stored as text in hh:mm:ss form, here five seconds.
                settings["Services.RecordingControl.EnterCheckInterval"] = "00:00:05";
                plugins.TabsToLoad = new StringCollection { "Audio" };
                settings.Save();

                // A new instance reads the saved file: "00:00:05" comes back as 5 seconds, and the
                // absent ExitCheckInterval key yields the supplied 1-second default.
                settings = new ApplicationSettings(options, components);
                Assert.Equal(TimeSpan.FromSeconds(5), settings.GetOrDefault("Services.RecordingControl.EnterCheckInterval", TimeSpan.Zero));
                Assert.Equal(TimeSpan.FromSeconds(1), settings.GetOrDefault("Services.RecordingControl.ExitCheckInterval", TimeSpan.FromSeconds(1)));
                ((ApplicationSettingsBase)plugins).Reload();
                ((ApplicationSettingsBase)settings.GetPage<IGeneralSettingsPage>()).Reload();
                // After Reload the pages show what Save stored; the general page was never
                // changed, so RecorderHost shows 127.0.0.1.
                Assert.Equal(new[] { "Audio" }, settings.GetPage<IPluginsSettingsPage>().TabsToLoad.Cast<string>());
                Assert.Equal("127.0.0.1", settings.GetPage<IGeneralSettingsPage>().RecorderHost);
            }
            finally
            {
                ((ApplicationSettingsBase)plugins).Reset();
                ((ApplicationSettingsBase)settings.GetPage<IGeneralSettingsPage>()).Reset();
            }
        }

        [Fact]
        public void PluginsOptionsWithoutAFilterKeepEveryTab()
        {
            // No filter loads every tab, so OK must not save a filter that loads none.
            var editor = new PluginsSettingsComponentControl(new ITabFactory[] { new Telviren.Recorder.Frontend.Tabs.PipelineTabFactory(), new Telviren.Recorder.Frontend.Tabs.SettingsTabFactory() });
            // TabsToLoad starts null here, i.e. no filter.
            var page = new PluginsPage();
            // UpdateGUI reads the null filter, and PersistControlValues must write back both
            // factories' headers rather than an empty collection.
            editor.UpdateGUI(page);
            editor.PersistControlValues(page);
            Assert.Equal(new[] { "Pipeline", "Settings" }, page.TabsToLoad.Cast<string>());
        }

        /// <summary>
        /// Save does nothing and the events are never raised, so only TabsToLoad matters to the
        /// editor.
        /// </summary>
        private class PluginsPage : IPluginsSettingsPage
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            public event SettingsSavingEventHandler SettingsSaving;
            public StringCollection TabsToLoad { get; set; }
            public void Save() { }
        }

        [Fact]
        public void OptionsOkKeepsTheMapSettingsThatTheUserLeftAlone()
        {
            // A new user: a domain of its own keeps its user.config under this test's folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
            try
            {
                // The new domain uses the test assembly's directory as its base so it can load
                // this assembly and run OkAndRestart.
                var domain = AppDomain.CreateDomain("new user", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(RecorderFrontendTests).Assembly.Location) });
                domain.DoCallBack(OkAndRestart);
                // The value comes from the SetData call in OkAndRestart.
                Assert.Equal("GoogleMap", domain.GetData("TabsMapProvider"));
                AppDomain.Unload(domain);
            }
            finally
            {
                // Cleared so later tests do not read settings from this folder.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            }
        }

        /// <summary>Options › OK without a change, then the settings read again as at a restart.</summary>
        private static void OkAndRestart()
        {
            // The callback is static and runs in another domain, so it finds the folder through
            // the environment variable, not the instance field.
            var configuration = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "frontend.config");
            File.WriteAllText(configuration, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings /></configuration>");
            var options = new Options();
            new Parser().ParseArguments(new[] { "-c", configuration }, options);
            var component = new Telviren.Recorder.Frontend.Tabs.Configuration.MapSettingsComponentControl.MapSettingsComponent();
            var map = (Telviren.Recorder.Frontend.Tabs.Configuration.IMapSettingsPage)component.Page;
            // Assigning the property its own value acts as OK with nothing changed.
            map.TabsMapProvider = map.TabsMapProvider;
            new ApplicationSettings(options, new ISettingsComponent[] { component }).Save();
            ((ApplicationSettingsBase)map).Reload();
            // SetData hands the provider back to the calling domain, which reads it with GetData.
            AppDomain.CurrentDomain.SetData("TabsMapProvider", map.TabsMapProvider);
        }

        /// <summary>Runs the window's messages until the condition holds.</summary>
        private static void WaitFor(Func<bool> condition, int seconds = 15)
        {
            // With the default 15 seconds and 20 ms sleeps, the condition is checked about 750
            // times before the assertion fails with "not in time".
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(seconds), "not in time");
                // DoEvents processes pending window messages on this thread so that status-text
                // updates are applied.
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
