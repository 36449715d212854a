/*
 * Tests RecorderClient end to end against a RecorderServer started in-process on a loopback port
 * from FreePorts. The server's data folder sits in a fresh temp directory. Each test gets a new
 * instance: the constructor starts the server and blocks until the client raises Connected, and
 * Dispose tears both down and deletes the temp tree. The client API is event based, so each check
 * subscribes a handler that completes a TaskCompletionSource, calls the matching Async method,
 * then blocks in Result with a timeout. Two tests use their own client instead: one against a
 * server run as a separate mono process it can kill, and one against a host name that never
 * resolves.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;
using Telviren.Recorder.ControlMessages;
using Telviren.SDK.Recorder.Data;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using Telviren.SDK.Recorder.Interfaces.EventArgs;
using Telviren.SDK.Recorder.Networking;
using Xunit;
using Server = Telviren.Stubs.RecorderServer.RecorderServer;
using PropertyAvailability = Telviren.SDK.Recorder.Interfaces.PropertyAvailability;

namespace Telviren.Tests
{
    /// <summary>The recorder client against the stand-in recorder server on loopback.</summary>
    public class RecorderClientTests : IDisposable
    {
        /// <summary>
        /// The last segment "Data" is the disk name that ListsCreatesAndDeletesDirectories expects.
        /// Dispose deletes the parent, so everything the server wrote under the unique directory
        /// goes with it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "recorder-" + Guid.NewGuid().ToString("N"), "Data");
        /// <summary>
        /// FreePorts checks seven consecutive ports because the server uses more than the control
        /// port; GetsTheOutputCatalog expects a live stream on _port + 2.
        /// </summary>
        private readonly int _port = FreePorts();
        private readonly Server _server;
        private readonly RecorderClient _client = new RecorderClient();

        public RecorderClientTests()
        {
            _server = new Server(_port, _folder);
            _server.Start();
            var connected = new TaskCompletionSource<bool>();
            // Subscribing before Connect means a Connected raised at once cannot be missed.
            _client.Connected += (s, e) => connected.TrySetResult(true);
            _client.Connect("127.0.0.1", _port);
            // If Connected never comes, Result fails the constructor after its default 10 seconds,
            // so no test runs against a dead connection.
            Result(connected);
        }

        public void Dispose()
        {
            _client.Dispose();
            _server.Dispose();
            // Path.GetDirectoryName strips "Data", so the whole unique temp directory is removed
            // recursively.
            Directory.Delete(Path.GetDirectoryName(_folder), true);
        }

        [Fact]
        public void ConnectsAndReportsTheRunningState()
        {
            Assert.True(_client.IsConnected);
            var state = GetState();
            // No pipeline has been sent yet, so both the pipeline state and the recording state
            // report NoPipeline.
            Assert.Equal(PipelineState.NoPipeline, state.State);
            Assert.Equal(RecordingState.NoPipeline, state.RecordingState);
        }

        [Fact]
        public void ListsThePluginsWithTheirPropertiesAndSuggestions()
        {
            var grabbers = new TaskCompletionSource<IGrabberPlugin[]>();
            _client.ListGrabberPluginsCompleted += (s, e) => grabbers.TrySetResult(e.Result.ToArray());
            _client.ListGrabberPluginsAsync();
            var camera = Result(grabbers).Single(x => x.Name == "Camera");
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, camera.Image.Take(4));
            Assert.Equal(PropertyAvailability.ReadWrite, camera.Properties.Single(x => x.Name == "FrameRate").Availability);
            Assert.Equal(1, camera.GrabberStreamIndexConfiguration.MaximumStreamIndexCount);
            // The NMEA port's suggestions come from the recorder through a blocking request.
            var port = Result(grabbers).Single(x => x.Name == "NMEA").Properties.Single(x => x.Name == "Port");
            // The callback runs synchronously on the test thread and returns only once the
            // recorder has answered. The suggested values are compared in order.
            Assert.Equal(new object[] { "/dev/ttyS0", "/dev/ttyUSB0" }, port.SuggestedValueCallback("Port").Select(x => x.Value));

            var components = new TaskCompletionSource<IPipelineComponentPlugin[]>();
            _client.ListPipelineComponentPluginsCompleted += (s, e) => components.TrySetResult(e.Result.ToArray());
            _client.ListPipelineComponentPluginsAsync();
            Assert.Contains(Result(components), x => x.Name == "GrabberReader" && x.IsSending && !x.IsReceiving);
            Assert.Contains(Result(components), x => x.Name == "FileWriter" && x.Properties.Any(p => p.Name == "Directory" && p.Required));
        }

        [Fact]
        public void GetsTheOutputCatalog()
        {
            var catalog = new TaskCompletionSource<ICatalogEntry[]>();
            _client.GetCatalogCompleted += (s, e) => catalog.TrySetResult(e.Result.ToArray());
            _client.GetCatalogAsync();
            var camera = Result(catalog).Single(x => x.Grabbers.Any(g => g.GrabberType == "Camera"));
            Assert.Equal(CatalogEntryDirection.Outgoing, camera.Direction);
            // The camera's stream URL is the loopback address with the control port plus two, one
            // of the extra ports FreePorts found free.
            Assert.Equal("tcp://127.0.0.1:" + (_port + 2), camera.Url);
            Assert.Equal("PublishSubscribe", camera.Options["TransportStrategy"]);
            Assert.Equal(new[] { "0" }, camera.Grabbers.Single().StreamIndices);
        }

        [Fact]
        public void SetsAndGetsThePipeline()
        {
            SetPipeline();
            var pipeline = new TaskCompletionSource<byte[]>();
            _client.GetPipelineCompleted += (s, e) => pipeline.TrySetResult(e.SerializedPipeline);
            _client.GetPipelineAsync();
            // The reply carries raw protobuf bytes, which are deserialized into the same Pipeline
            // type that SetPipeline sent. This checks that names survive the round trip.
            var got = Serializer.Deserialize<Pipeline>(new MemoryStream(Result(pipeline)));
            Assert.Equal("Camera 1", got.Grabbers.Single().Name);
            Assert.Equal("Survey", got.RecordingSettings.Name);
            // Sending a pipeline moves the state from NoPipeline to Initialized;
            // StartsAndStopsTheRecording shows that starting it leads to Playing.
            Assert.Equal(PipelineState.Initialized, GetState().State);
        }

        [Fact]
        public void StartsAndStopsTheRecording()
        {
            SetPipeline();
            var started = new TaskCompletionSource<bool>();
            // The source carries whether the reply had no error, so a refused start fails the
            // assertion instead of timing out.
            _client.StartCompleted += (s, e) => started.TrySetResult(e.Error == null);
            _client.StartPipelineAsync();
            Assert.True(Result(started));

            var recording = new TaskCompletionSource<bool>();
            _client.StartRecordingCompleted += (s, e) => recording.TrySetResult(true);
            _client.StartRecordingAsync();
            Result(recording);
            Assert.Equal(RecordingState.Recording, GetState().RecordingState);

            var stopped = new TaskCompletionSource<bool>();
            _client.StopRecordingCompleted += (s, e) => stopped.TrySetResult(true);
            _client.StopRecordingAsync();
            Result(stopped);
            var state = GetState();
            // Stopping the recording leaves the pipeline Playing; only the recording state
            // changes, to Stopped.
            Assert.Equal(PipelineState.Playing, state.State);
            Assert.Equal(RecordingState.Stopped, state.RecordingState);
        }

        [Fact]
        public void ListsCreatesAndDeletesDirectories()
        {
            // An empty path lists the roots, and the server exposes exactly one disk, named after
            // the data folder.
            var disk = ListDirectory("").Single();
            Assert.Equal(FileSystemEntryType.Disk, disk.Type);
            Assert.Equal("Data", disk.Name);

            var created = new TaskCompletionSource<Exception>();
            _client.CreateDirectoryCompleted += (s, e) => created.TrySetResult(e.Error);
            // Paths begin with the disk name; "Data\Day 1" lands in _folder, as the
            // Directory.Exists check on the host path confirms.
            _client.CreateDirectoryAsync(@"Data\Day 1");
            Assert.Null(Result(created));
            Assert.True(Directory.Exists(Path.Combine(_folder, "Day 1")));
            // A folder off the recorder's disk is refused, and the reply's error reaches the caller.
            created = new TaskCompletionSource<Exception>();
            // The handler from the first CreateDirectoryAsync call is still subscribed. It
            // captured the variable created, not its value, so it completes this new source.
            _client.CreateDirectoryAsync(@"Elsewhere\Day 2");
            Assert.NotNull(Result(created));
            Assert.Contains(ListDirectory("Data"), x => x.Name == "Day 1" && x.Type == FileSystemEntryType.Directory);

            var deleted = new TaskCompletionSource<string>();
            _client.DeletePathCompleted += (s, e) => deleted.TrySetResult(e.Path);
            // The forward-slash form is accepted too, and the completion echoes the path exactly
            // as it was given.
            _client.DeletePathAsync("Data/Day 1");
            Assert.Equal("Data/Day 1", Result(deleted));
            Assert.Empty(ListDirectory("Data"));
        }

        [Fact]
        public void SetsAndGetsPropertyValuesOfGrabbersAndComponents()
        {
            SetPipeline();
            // Neither set is awaited; the get requests sent after them are expected to already see
            // the new values.
            _client.SetGrabberPropertyValueAsync("Camera 1", "FrameRate", 12.5);
            _client.SetComponentPropertyValueAsync("Delay 1", "Delay", TimeSpan.FromMilliseconds(1500));

            var grabber = new TaskCompletionSource<IGetGrabberPropertyValuesCompletedEventArgs>();
            _client.GetGrabberPropertyValuesCompleted += (s, e) => grabber.TrySetResult(e);
            _client.GetGrabberPropertyValuesAsync("Camera 1");
            // Values come back as strings: the double 12.5 as "12.5", and the TimeSpan below as
            // its milliseconds, "1500".
            Assert.Equal(new object[] { "12.5" }, Result(grabber).PropertyValues["FrameRate"]);

            var component = new TaskCompletionSource<IGetComponentPropertyValuesCompletedEventArgs>();
            _client.GetComponentPropertyValuesCompleted += (s, e) => component.TrySetResult(e);
            _client.GetComponentPropertyValuesAsync("Delay 1");
            Assert.Equal(new object[] { "1500" }, Result(component).PropertyValues["Delay"]);

            var instances = new TaskCompletionSource<IPipelineComponentInstance[]>();
            _client.ListComponentInstancesCompleted += (s, e) => instances.TrySetResult(e.Result.ToArray());
            _client.ListComponentInstancesAsync();
            Assert.Equal("Delay", Result(instances).Single(x => x.Name == "Delay 1").ComponentPluginName);
        }

        [Fact]
        public void ReceivesABackendLogRightAfterConnectingAndTheNewPipelineState()
        {
            // No event has come before: the log subscriptions must not wait for one.
            var log = new TaskCompletionSource<string>();
            _client.BackendLogMessageReceived += (s, e) => log.TrySetResult(e.Message);
            // StartRecording with no running pipeline makes the recorder log a message. The loop
            // repeats it up to ten times, a second apart, until a log arrives, so one early
            // message cannot decide the test.
            for (int i = 0; i < 10 && !log.Task.IsCompleted; i++)
            {
                _client.StartRecordingAsync();
                log.Task.Wait(TimeSpan.FromSeconds(1));
            }
            // If the loop already completed the source this returns at once; otherwise Result
            // waits up to 10 more seconds.
            Assert.Contains("not running", Result(log));

            var state = new TaskCompletionSource<PipelineState>();
            _client.NewPipelineState += (s, e) => state.TrySetResult(e.State);
            // Sending the pipeline raises NewPipelineState, which must report Initialized.
            SetPipeline();
            Assert.Equal(PipelineState.Initialized, Result(state));
        }

        [Fact]
        public void ARequestTimesOutWhenTheServerIsStoppedAndTheClientReconnects()
        {
            // A separate port and client keep the fixture's in-process server out of this test.
            var port = FreePorts();
            var client = new RecorderClient();
            var server = StartServerProcess(port);
            try
            {
                var connected = new TaskCompletionSource<bool>();
                var disconnected = new TaskCompletionSource<bool>();
                client.Connected += (s, e) => connected.TrySetResult(true);
                client.Disconnected += (s, e) => disconnected.TrySetResult(true);
                client.Connect("127.0.0.1", port);
                Result(connected);

                // Killing the process gives the client no orderly close, so it has to notice the
                // loss another way.
                server.Kill();
                server.WaitForExit();
                // A request sent after the kill gets no reply. Disconnected gets up to 40 seconds
                // because it is expected to follow that request's timeout.
                client.GetPipelineStateAsync();
                Result(disconnected, 40);
                Assert.False(client.IsConnected);

                connected = new TaskCompletionSource<bool>();
                // A new process on the same port and folder; the client must reconnect on its own.
                // The handler from the first Connected subscription captured the variable
                // connected, so it completes this new source.
                server = StartServerProcess(port);
                Result(connected, 10);
            }
            finally
            {
                // server is the second process if it was started, otherwise the already killed
                // first one.
                if (!server.HasExited)
                {
                    server.Kill();
                }
                client.Dispose();
            }
        }

        [Fact]
        public void AClientGivenAHostThatDoesNotResolveKeepsRunningAndDisposes()
        {
            var client = new RecorderClient();
            // The ".invalid" suffix never resolves; Connect must not throw, and the sleep gives
            // the client time to try.
            client.Connect("no-such-host.invalid", FreePorts());
            Thread.Sleep(1000);
            // Dispose runs on a worker so that a hang fails after 30 seconds instead of stalling
            // the run.
            Assert.True(Task.Run(() => client.Dispose()).Wait(TimeSpan.FromSeconds(30)), "Dispose still waiting");
            Assert.False(client.IsConnected);
        }

        private Process StartServerProcess(int port)
        {
            // Runs the server's own assembly under mono with the port and folder as arguments.
            // Standard output is redirected so the caller can wait on it.
            var process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", typeof(Server).Assembly.Location, port, _folder))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // ReadLine blocks until the server prints its first line, so the caller only connects
            // once the server is listening.
            process.StandardOutput.ReadLine(); // listening
            return process;
        }

        private void SetPipeline()
        {
            // One Camera grabber with FrameRate "5" and one Delay component with Delay "0". Other
            // tests address them as "Camera 1" and "Delay 1".
            var pipeline = new Pipeline { RecordingSettings = new RecordingSettings { Name = "Survey" } };
            var camera = new GrabberDefinition { Name = "Camera 1", GrabberType = "Camera" };
            camera.Properties.Add(Value("FrameRate", "5"));
            pipeline.Grabbers.Add(camera);
            var delay = new PipelineComponentDefinition { Id = 1, ComponentType = "Delay", Name = "Delay 1" };
            delay.Properties.Add(Value("Delay", "0"));
            pipeline.RecordingSettings.PipelineComponents.Add(delay);

            var sent = new TaskCompletionSource<Exception>();
            // Every call adds another handler to the fixture's client; each test calls SetPipeline
            // at most once.
            _client.SendPipelineToRecorderCompleted += (s, e) => sent.TrySetResult(e.Error);
            _client.SendPipelineToRecorder(pipeline, null);
            Assert.Null(Result(sent));
        }

        private static Telviren.Recorder.ControlMessages.Property Value(string key, string value)
        {
            // A Property holding one string value, in the protobuf message type the pipeline uses.
            var property = new Telviren.Recorder.ControlMessages.Property { Key = key };
            property.Values.Add(new PropertyValue { StringValue = value });
            return property;
        }

        private IGetPipelineStateCompletedEventArgs GetState()
        {
            var state = new TaskCompletionSource<IGetPipelineStateCompletedEventArgs>();
            // The handler is kept in a variable so it can be removed after the reply; otherwise
            // handlers would pile up across repeated GetState calls in one test.
            GenericEventHandler<IGetPipelineStateCompletedEventArgs> handler = (s, e) => state.TrySetResult(e);
            _client.GetPipelineStateCompleted += handler;
            _client.GetPipelineStateAsync();
            var result = Result(state);
            _client.GetPipelineStateCompleted -= handler;
            return result;
        }

        private IFileSystemEntry[] ListDirectory(string path)
        {
            var entries = new TaskCompletionSource<IFileSystemEntry[]>();
            GenericEventHandler<IListDirectoryContentsCompletedEventArgs> handler = (s, e) => entries.TrySetResult(e.Entries.ToArray());
            _client.ListDirectoryContentsCompleted += handler;
            _client.ListDirectoryContentsAsync(path);
            var result = Result(entries);
            _client.ListDirectoryContentsCompleted -= handler;
            return result;
        }

        /// <summary>
        /// Waits up to the given seconds (10 by default) and fails with "no reply in time".
        /// Task.Result then returns without blocking.
        /// </summary>
        private static T Result<T>(TaskCompletionSource<T> completion, int seconds = 10)
        {
            Assert.True(completion.Task.Wait(TimeSpan.FromSeconds(seconds)), "no reply in time");
            return completion.Task.Result;
        }

        /// <summary>A loopback port whose next six ports are free too (events and live streams).</summary>
        internal static int FreePorts()
        {
            var random = new Random();
            while (true)
            {
                // Next excludes its upper bound, so the base port is 20000 to 59999 and the
                // highest port checked is at most 60005.
                var port = random.Next(20000, 60000);
                // Seven listeners, port through port + 6. If any Start throws SocketException,
                // that block is in use and another base port is tried.
                var listeners = Enumerable.Range(port, 7).Select(x => new TcpListener(IPAddress.Loopback, x)).ToList();
                try
                {
                    listeners.ForEach(x => x.Start());
                    return port;
                }
                catch (SocketException)
                {
                }
                finally
                {
                    // Runs on success too, so every port is released again before the caller binds
                    // it.
                    listeners.ForEach(x => x.Stop());
                }
            }
        }
    }
}
