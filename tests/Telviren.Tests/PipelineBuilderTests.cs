/*
 * Tests run the Pipeline Builder's plain logic and the SDK data types it uses: an .hrp save and
 * load with its upgrade and culture handling, text conversion of each property type, the HSF
 * camera server configuration, and a full send of a builder pipeline to the stub recorder. Members
 * the builder does not expose are reached by reflection through Call. BuilderPipeline gives a
 * fresh pipeline to each test that needs one. Tests that switch the thread to a comma-decimal
 * culture restore the old one in finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;
using Telviren.Recorder.ControlMessages;
using Telviren.Recorder.PipelineBuilder.Data;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Camera;
using Telviren.SDK.Recorder.Data;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Networking;
using Xunit;
using Descriptor = Telviren.Recorder.PipelineBuilder.Data.DynamicObjectFactory.PropertyDescriptor;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Property = Telviren.Recorder.ControlMessages.Property;
using Server = Telviren.Stubs.RecorderServer.RecorderServer;

namespace Telviren.Tests
{
    /// <summary>
    /// The Pipeline Builder's plain logic. Its windows need WPF, which Mono lacks, so the builder's
    /// own non-WPF members are reached by name (its designer types cannot even be loaded here).
    /// </summary>
    public class PipelineBuilderTests
    {
        /// <summary>
        /// Loaded when the class is first used; if the assembly cannot be found, the type
        /// initializer fails and with it every test here.
        /// </summary>
        private static readonly Assembly Builder = Assembly.Load("Telviren.Recorder.PipelineBuilder");
        /// <summary>
        /// Covers static and instance members alike, so the same flags find the loader's instance
        /// methods and PropertyUtilities' static ones.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        private static object Call(Type type, object target, string method, params object[] arguments)
        {
            try
            {
                // Looked up by name alone, so the named method must not be overloaded.
                return type.GetMethod(method, Any).Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the invoked method's own exception so a test sees that type rather than
                // the reflection wrapper.
                throw e.InnerException;
            }
        }

        private static Property Value(string key, string value)
        {
            var property = new Property { Key = key };
            // A property with exactly one string value, the shape every test here builds and
            // reads.
            property.Values.Add(new PropertyValue { StringValue = value });
            return property;
        }

        /// <summary>A pipeline as the builder constructs it: a camera, its reader, a transport, a connection.</summary>
        private static Pipeline BuilderPipeline()
        {
            // A 5120-byte total size, which equals the "5kb" of the layout test, and version 2,
            // which is checked again after each round trip.
            var pipeline = new Pipeline { Version = 2, RecordingSettings = new RecordingSettings { Name = "Recording", NameSuffix = "_%DATE%", MaximumPipelineTotalSize = 5120 } };
            var camera = new GrabberDefinition { Name = "Camera", GrabberType = "Camera" };
            camera.Properties.Add(Value("FrameRate", "1.5"));
            camera.StreamIndices.Add("1");
            pipeline.Grabbers.Add(camera);
            var reader = new PipelineComponentDefinition { ComponentType = "GrabberReader", Id = 0 };
            reader.Properties.Add(Value("GrabberName", "Camera"));
            // A single Url property, which the ZeroMQ upgrade later splits into Host, Protocol and
            // Port.
            var transport = new PipelineComponentDefinition { ComponentType = "ZeroMQTransport", Id = 1, Name = "Transport1" };
            transport.Properties.Add(Value("Url", "tcp://localhost:5556"));
            pipeline.RecordingSettings.PipelineComponents.Add(reader);
            pipeline.RecordingSettings.PipelineComponents.Add(transport);
            // Joins the reader (Id 0) to the transport (Id 1); its MULTI_THREADED mode is checked
            // after both the file and the recorder round trips.
            pipeline.RecordingSettings.PipelineComponentConnections.Add(new PipelineComponentConnection
            {
                FromId = 0, ToId = 1, Order = 2, ThreadMode = PipelineComponentConnection.ThreadingMode.MULTI_THREADED, InActiveWhenNotRecording = true
            });
            return pipeline;
        }

        [Fact]
        public void AnHrpFileLoadsBackWithItsLayoutUpgradedAndReadInTheInvariantCulture()
        {
            var layoutComponents = new LayoutPipelineComponentCollection();
            var location = new LayoutPipelineComponent { ComponentType = "Telviren.Recorder.PipelineBuilder.Components.RecordingLocationDesignerItemFactory", Id = 2 };
            // Text read later under a comma culture as 5 * 1024 = 5120 bytes.
            location.Properties.Add(Value("MaximumLocationTotalSize", "5kb"));
            layoutComponents.Components.Add(location);
            var layout = new PipelineLayout();
            layout.Grabbers.Add(new GrabberLayout { Name = "Camera", Location = new Telviren.Recorder.PipelineBuilder.Data.Point { X = 10, Y = 20 }, Size = new Telviren.Recorder.PipelineBuilder.Data.Size { Width = 64, Height = 64 } });
            layout.Components.Add(new PipelineComponentLayout { Id = 1, ParentId = 2, Location = new Telviren.Recorder.PipelineBuilder.Data.Point { X = 5, Y = 6 } });
            layout.Connections.Add(new ConnectionLayout { SourceConnector = 2, SinkConnector = 0 });

            // Written and read as Controller.SavePipeline and LoadPipeline do.
            var path = Path.GetTempFileName();
            using (var stream = File.Open(path, FileMode.Create))
            {
                // Three length-prefixed records in one file. They must be read back in the same
                // order: pipeline, layout components, layout.
                Serializer.SerializeWithLengthPrefix(stream, BuilderPipeline(), PrefixStyle.Base128);
                Serializer.SerializeWithLengthPrefix(stream, layoutComponents, PrefixStyle.Base128);
                Serializer.SerializeWithLengthPrefix(stream, layout, PrefixStyle.Base128);
            }
            Pipeline pipeline;
            using (var stream = File.OpenRead(path))
            {
                pipeline = Serializer.DeserializeWithLengthPrefix<Pipeline>(stream, PrefixStyle.Base128);
                layoutComponents = Serializer.DeserializeWithLengthPrefix<LayoutPipelineComponentCollection>(stream, PrefixStyle.Base128);
                layout = Serializer.DeserializeWithLengthPrefix<PipelineLayout>(stream, PrefixStyle.Base128);
            }
            File.Delete(path);

            Assert.Equal(2, pipeline.Version);
            Assert.Equal(5120ul, pipeline.RecordingSettings.MaximumPipelineTotalSize);
            Assert.Equal(PipelineComponentConnection.ThreadingMode.MULTI_THREADED, pipeline.RecordingSettings.PipelineComponentConnections.Single().ThreadMode);
            Assert.Equal(2, layout.Connections.Single().SourceConnector);
            Assert.Equal(2, layout.Components.Single().ParentId);
            Assert.Equal(20, layout.Grabbers.Single().Location.Y);

            // The loader's own steps: the MEF-exported upgrade strategies, then the values into the
            // items' property objects, under a culture whose decimal separator is a comma.
            var loaderType = Builder.GetType("Telviren.Recorder.PipelineBuilder.PipelineLoader");
            // No constructor runs, so the loader's fields start unset and the strategy list has to
            // be put in by hand below.
            var loader = FormatterServices.GetUninitializedObject(loaderType);
            var strategyType = Builder.GetType("Telviren.Recorder.PipelineBuilder.Upgrade.IPipelineUpgradeStrategy");
            // The catalog holds only the ZeroMQ transport strategy, so that is the only upgrade
            // applied.
            var container = new CompositionContainer(new TypeCatalog(Builder.GetType("Telviren.Recorder.PipelineBuilder.Upgrade.ZeroMQTransportUpgradeStrategy")));
            // The exports are fetched as object under the interface's contract name, because that
            // interface is only reachable through reflection here.
            var strategies = container.GetExportedValues<object>(AttributedModelServices.GetContractName(strategyType)).ToList();
            // A list typed by the strategy interface, built at run time from the loaded type, to
            // hold the exported strategies.
            var typedStrategies = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(strategyType));
            strategies.ForEach(x => typedStrategies.Add(x));
            loaderType.GetField("_upgradeStrategies", Any).SetValue(loader, typedStrategies);

            var transport = pipeline.RecordingSettings.PipelineComponents.Single(x => x.ComponentType == "ZeroMQTransport");
            Call(loaderType, loader, "MigrateProperties", transport.ComponentType, transport.Properties);
            Assert.Equal(new[] { "Host", "Protocol", "Port" }, transport.Properties.Select(x => x.Key));
            Assert.Equal(new[] { "localhost", "TCP", "5556" }, transport.Properties.Select(x => x.Values.Single().StringValue));

            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma; getting 1.5 and 5120 back shows the loader reads
            // in the invariant culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var camera = DynamicObjectFactory.CreateInstance("Camera", new Descriptor("FrameRate", typeof(double)), new Descriptor("MaximumLocationTotalSize", typeof(FileSize)));
                // FrameRate comes from the grabber's properties and the size from the layout
                // component's, fed in as one sequence.
                Call(loaderType, loader, "LoadPropertyValues", camera, pipeline.Grabbers.Single().Properties.Concat(layoutComponents.Components.Single().Properties));
                Assert.Equal(1.5, camera["FrameRate"]);
                Assert.Equal(5120ul, ((FileSize)camera["MaximumLocationTotalSize"]).Bytes);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EachPropertyTypeTurnsIntoTextAndBack()
        {
            // Written as the builder's PropertyValueSerializer writes them, read as the loader reads them.
            Func<object, string> write = x => PropertyValueSerializer.Serialize(x).Single().StringValue;
            // Reads as the loader does, in the invariant culture whatever the thread's culture.
            Func<Type, string, object> read = (t, x) => TypeDescriptor.GetConverter(t).ConvertFrom(null, CultureInfo.InvariantCulture, x);

            // "5KB" is 5 * 1024 = 5120 bytes, written back as the plain byte count.
            Assert.Equal("5120", write(read(typeof(FileSize), "5KB")));
            // a span longer than int.MaxValue milliseconds, as a 30-day retention
            Assert.Equal(TimeSpan.FromDays(30), PropertyValueDeserializer.DeserializeFromString(write(TimeSpan.FromDays(30)), typeof(TimeSpan)));

            // Three comma-separated fields round-trip unchanged.
            Assert.Equal("name,key,value", write(read(typeof(KVPList), "name,key,value")));
            // Two fields are too few, and the converter gives null rather than throwing.
            Assert.Null(read(typeof(KVPList), "name,key"));
            Assert.Equal("1,2,imu,4,5,6", write(read(typeof(SensorConfiguration), "1,2,imu,4,5,6")));
            Assert.Equal("28992", write(read(typeof(PropertyEpsg), "28992")));
            // A wildcard pattern is kept as the filter, not as a file.
            Assert.Equal("*.csv", ((FileSelection)read(typeof(FileSelection), "*.csv")).Filter);

            var file = Path.GetTempFileName();
            var csv = Path.ChangeExtension(file, ".csv");
            // A real file with a .csv extension is needed for the path round trips below.
            File.Move(file, csv);
            try
            {
                Assert.Equal(csv, write(read(typeof(FileSelection), csv)));
                Assert.Equal(csv, write(read(typeof(PropertyFileSelection), csv)));
                var selection = (PropertyFileSelection)read(typeof(PropertyFileSelection), "*.csv");
                var changed = new List<string>();
                selection.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
                // Assigning a path that does not exist raises no change. Assigning the real file
                // raises exactly one "File" change and keeps that path.
                selection.File = csv + ".missing";
                selection.File = csv;
                Assert.Equal(new[] { "File" }, changed);
                Assert.Equal(csv, selection.File);
            }
            finally
            {
                // Runs even after a failed assert, so the moved file is always removed.
                File.Delete(csv);
            }
        }

        [Fact]
        public void ASizeWithASpaceOrAFractionReadsInItsUnit()
        {
            // 5 * 1024 * 1024 = 5,242,880 bytes; the space before the unit is allowed.
            Assert.Equal(5ul * 1024 * 1024, FileSize.FromString("5 MB").Bytes);
            // 1.5 * 1024 = 1536 bytes, with a lowercase unit.
            Assert.Equal(1536ul, FileSize.FromString("1.5kb").Bytes);
        }

        [Fact]
        public void AFileSelectionWithoutADefaultStillMakesThePropertiesObject()
        {
            // Table has no default, yet the object is still created and Name's default reads back.
            var item = DynamicObjectFactory.CreateInstance("Calibration", new Descriptor("Name", typeof(string)) { DefaultValue = "Lens" }, new Descriptor("Table", typeof(PropertyFileSelection)));
            Assert.Equal("Lens", item["Name"]);
        }

        [Fact]
        public void TheHsfGeneratorsSetupForTwoGrabbersReadsBack()
        {
            // The generator's steps for a two-stream grabber and a one-stream grabber.
            var utilities = Builder.GetType("Telviren.Recorder.PipelineBuilder.Utility.PropertyUtilities");
            Func<string, ushort[], KeyValuePair<string, List<int>>> grabber = (name, indices) =>
            {
                // One ushort property per stream, StreamIndex1 to StreamIndexN in the "Streams"
                // category, plus a Name property.
                var item = DynamicObjectFactory.CreateInstance(name, indices.Select((x, i) => new Descriptor("StreamIndex" + (i + 1), typeof(ushort)) { Category = "Streams" }).Concat(new[] { new Descriptor("Name", typeof(string)) }).ToList());
                for (var i = 0; i < indices.Length; i++) item["StreamIndex" + (i + 1)] = indices[i];
                // The builder's own lookup of the stream index properties, whose values are then
                // read as int by GetPropertyValues<int>.
                var properties = Call(utilities, null, "GetStreamIndexProperties", item);
                return new KeyValuePair<string, List<int>>(name, (List<int>)utilities.GetMethod("GetPropertyValues", Any).MakeGenericMethod(typeof(int)).Invoke(null, new[] { item, properties }));
            };
            var grabbers = new[] { grabber("Stereo", new ushort[] { 1, 2 }), grabber("Side", new ushort[] { 3 }) };
            // Maps each stream index to its grabber: 1 and 2 to Stereo, 3 to Side. A shared index
            // would make ToDictionary throw.
            var indiceDictionary = grabbers.SelectMany(g => g.Value.Select(i => new { i, g.Key })).ToDictionary(x => x.i, x => x.Key);
            // The last argument is true only when no grabber has more than one stream; Stereo has
            // two, so it is false here.
            var config = CameraServerConfigurationFactory.CreateCameraServerConfiguration("CameraConfig", indiceDictionary, !grabbers.Any(x => x.Value.Count > 1));

            var path = Path.ChangeExtension(Path.GetTempFileName(), ".hsf");
            using (var output = File.Open(path, FileMode.Create))
            {
                CameraServerConfiguration.Save(config, output);
            }
            var back = CameraServerConfiguration.CreateFromFile(path);
            File.Delete(path);
            Assert.Equal(new List<int> { 1, 2, 3 }, back.GetStreamIndices());
            // The saved file keeps the streams in index order, each named by its grabber.
            Assert.Equal(new[] { "Stereo", "Stereo", "Side" }, back.GetStreamIDs());
        }

        [Fact]
        public void TheBuildersPipelineGoesToTheRecorderWhichRunsAndRecordsIt()
        {
            var port = RecorderClientTests.FreePorts();
            var folder = Path.Combine(Path.GetTempPath(), "builder-" + Guid.NewGuid().ToString("N"));
            using (var server = new Server(port, folder))
            using (var client = new RecorderClient())
            {
                server.Start();
                var connected = new TaskCompletionSource<bool>();
                client.Connected += (s, e) => connected.TrySetResult(true);
                client.Connect("127.0.0.1", port);
                // Requests are only sent once the client has raised Connected.
                Wait(connected);

                // The Devices expander: the discovered devices come as an event, named by grabber type.
                var devices = new TaskCompletionSource<IDiscoveredDevice[]>();
                client.DiscoveredDevices += (s, e) => devices.TrySetResult(e.Devices.ToArray());
                client.DiscoverDevicesAsync(this);
                // The stub reports its camera as "Camera 2" with a FrameRate of "5".
                var camera = Wait(devices).First(x => x.GrabberType == "Camera");
                Assert.Equal("Camera 2", camera.Name);
                Assert.Equal("5", camera.Properties["FrameRate"].Single());

                // Export serial pipeline writes the raw request.
                var request = Serializer.Deserialize<MessageBase>(new MemoryStream(client.GeneratePipelineRequest(BuilderPipeline()))).Request;
                Assert.Equal(MessageType.SET_PIPELINE, request.Type);
                Assert.Equal(2, request.SetPipelineRequest.Pipeline.Version);

                var sent = new TaskCompletionSource<Exception>();
                client.SendPipelineToRecorderCompleted += (s, e) => sent.TrySetResult(e.Error);
                client.SendPipelineToRecorder(BuilderPipeline(), null);
                // A null Error in a completion event means success; a non-null one fails the
                // assert.
                Assert.Null(Wait(sent));
                var stored = new TaskCompletionSource<byte[]>();
                client.GetPipelineCompleted += (s, e) => stored.TrySetResult(e.SerializedPipeline);
                client.GetPipelineAsync();
                // Fetching the stored pipeline back shows the recorder kept the connection's
                // thread mode.
                var connection = Serializer.Deserialize<Pipeline>(new MemoryStream(Wait(stored))).RecordingSettings.PipelineComponentConnections.Single();
                Assert.Equal(PipelineComponentConnection.ThreadingMode.MULTI_THREADED, connection.ThreadMode);

                var started = new TaskCompletionSource<Exception>();
                client.StartCompleted += (s, e) => started.TrySetResult(e.Error);
                // Start pipeline, start recording, stop recording and stop pipeline run in that
                // order, each awaited before the next.
                client.StartPipelineAsync();
                Assert.Null(Wait(started));
                var recording = new TaskCompletionSource<Exception>();
                client.StartRecordingCompleted += (s, e) => recording.TrySetResult(e.Error);
                client.StartRecordingAsync();
                Assert.Null(Wait(recording));
                var stoppedRecording = new TaskCompletionSource<Exception>();
                client.StopRecordingCompleted += (s, e) => stoppedRecording.TrySetResult(e.Error);
                client.StopRecordingAsync();
                Assert.Null(Wait(stoppedRecording));
                var stopped = new TaskCompletionSource<Exception>();
                client.StopCompleted += (s, e) => stopped.TrySetResult(e.Error);
                client.StopPipelineAsync();
                Assert.Null(Wait(stopped));
            }
            // Removed only after the using blocks have disposed the server and client.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ADoubleDefaultOfAPluginReadsUnderACommaDecimalCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // nl-NL also uses a comma as the decimal separator.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            try
            {
                // The default is stored as text with a point; the descriptor must still turn it
                // into the double 0.5.
                var property = new Telviren.SDK.Recorder.Data.Property(new PipelineComponentPropertyDefinition { Name = "Scale", ValueType = PipelineComponentPropertyDefinition.PipelineComponentPropertyValueType.DOUBLE, DefaultValue = "0.5" });
                Assert.Equal(0.5, new Descriptor(property).DefaultValue);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        private static T Wait<T>(TaskCompletionSource<T> completion)
        {
            // The same ten-second bound as NetworkingTests, with its own failure message.
            Assert.True(completion.Task.Wait(TimeSpan.FromSeconds(10)), "no reply in time");
            return completion.Task.Result;
        }
    }
}
