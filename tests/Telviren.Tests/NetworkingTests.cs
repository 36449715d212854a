/*
 * Tests send MJPEG image, GPS fix and command messages over ZeroMQ on loopback, and check that the
 * SDK's subscriber and request-reply providers turn them back into frame images, coordinates and
 * commands. Image and Fix build fresh protobuf BaseType messages. Result bounds every wait by the
 * same ten-second limit. PublishUntil keeps resending until the subscriber has seen something.
 * Reply runs a REP responder on a background task while a request-reply provider polls it, and
 * always stops that task before the socket is disposed. The last test goes end to end through the
 * stub recorder server and the frontend's StreamsManager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NetMQ;
using ProtoBuf;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Commands;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Networking;
using Telviren.SDK.Messages;
using Telviren.SDK.Messages.Coordinates;
using Telviren.SDK.Networking.Messages;
using Telviren.SDK.Networking.ZeroMQ;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Commands;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Networking;
using Telviren.Recorder.Frontend.Core.Streams;
using Telviren.Recorder.Frontend.Interfaces;
using RecorderServer = Telviren.Stubs.RecorderServer.RecorderServer;
using Xunit;

namespace Telviren.Tests
{
    /// <summary>The SDK's ZeroMQ streams on loopback: Server (PUB), the SUB and REQ providers.</summary>
    public class NetworkingTests
    {
        /// <summary>
        /// 2254.400,S is 22 degrees 54.4 minutes south: -(22 + 54.4 / 60) = -22.906667, the
        /// latitude the first test expects.
        /// </summary>
        const string Gga = "$GPGGA,123519,2254.400,S,04310.200,W,1,08,0.9,21.4,M,-5.6,M,,*69";
        /// <summary>
        /// The one time limit for this class: both Result and the PublishUntil loop give up after
        /// it.
        /// </summary>
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// xUnit builds a new instance for each test, so each test binds its own free port and
        /// tests never share an endpoint.
        /// </summary>
        readonly string _url = "tcp://127.0.0.1:" + RecorderClientTests.FreePorts();
        readonly MessageFactory _factory = new MessageFactory();

        /// <summary>A 64 x 48 MJPEG frame from camera "cam1", grabbed now.</summary>
        BaseType Image()
        {
            byte[] jpeg;
            using (var bitmap = new Bitmap(64, 48))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                // A solid orange fill lets the tests check a single pixel after JPEG loss: red
                // must stay in 240 to 255 and green in 150 to 180.
                graphics.Clear(Color.Orange);
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            // The JPEG bytes become an MJPEG video item whose codec is sized like the bitmap. That
            // item goes into a "cam1" message stamped with the current UTC time, which is then
            // turned into the BaseType that the Server sends.
            var video = _factory.GetVideo("cam1", jpeg, _factory.GetRational(1, 25), true,
                _factory.GetVideoCodec(VideoCodecType.MJPEG, PixelFormatType.YCbCr420, 64, 48, 64, 48));
            var message = _factory.GetMessage("cam1");
            message.Data.Add(video);
            message.Coordinates.Add(_factory.GetUTCTimeCoordinate(DateTime.UtcNow));
            return BaseTypeFactory.Transform(message);
        }

        BaseType Fix()
        {
            // A "gps" message with no data items, only a geographic coordinate parsed from Gga.
            var message = _factory.GetMessage("gps");
            message.Coordinates.Add(new GeographicCoordinate(Gga, false));
            return BaseTypeFactory.Transform(message);
        }

        static T Result<T>(TaskCompletionSource<T> source)
        {
            // Fails with "nothing received" rather than hanging. If the task faulted instead,
            // Task.Result rethrows that fault inside an AggregateException.
            Assert.True(source.Task.Wait(Wait), "nothing received");
            return source.Task.Result;
        }

        /// <summary>A subscriber only hears what is published after it has joined: send until it has.</summary>
        static void PublishUntil(Server server, Task received, params BaseType[] messages)
        {
            // Returns quietly when Wait runs out; the caller's later Result call is what fails the
            // test. Every message is resent every 100 ms until then.
            var clock = Stopwatch.StartNew();
            while (!received.IsCompleted && clock.Elapsed < Wait)
            {
                foreach (var message in messages)
                    server.Send(message);
                Thread.Sleep(100);
            }
        }

        static byte[] Bytes(BaseType message)
        {
            using (var stream = new MemoryStream())
            {
                // protobuf-net encoding of the whole BaseType, which are the exact bytes the REP
                // responder in Reply sends.
                Serializer.Serialize(stream, message);
                return stream.ToArray();
            }
        }

        static TaskCompletionSource<IFrameImage[]> Images(INetworkImageProvider provider)
        {
            var images = new TaskCompletionSource<IFrameImage[]>();
            // TrySetResult keeps only the first batch; later frames, which keep arriving while
            // PublishUntil resends, are ignored instead of throwing.
            provider.NewFrameImages += (s, e) => images.TrySetResult(e.ToArray());
            return images;
        }

        [Fact]
        public void AServerPublishesAnImageAndAFixThatTheSubscriberGetsAsFrameImagesAndCoordinates()
        {
            using (var server = new Server())
            {
                // opened elsewhere first: a second Open moves the socket
                server.Open("tcp://127.0.0.1:" + RecorderClientTests.FreePorts());
                // The second Open must find an already opened socket, so the test waits for IsOpen
                // first.
                Assert.True(SpinWait.SpinUntil(() => server.IsOpen, Wait));
                server.Open(_url);
                // The provider connects to _url, the address the server moved to, not the first
                // one.
                var provider = new NetworkImageProviderFactory().Create(_url, "PublishSubscribe");
                var images = Images(provider);
                var fix = new TaskCompletionSource<IGeographicCoordinate>();
                provider.NetworkStreamMessageEvent += (s, e) =>
                {
                    // The event carries every message, images included. The wrapper's BaseType is
                    // turned back into a message, and only one holding a geographic coordinate
                    // completes fix.
                    var message = MessageTransformFactory.TransformMessage(((BaseTypeWrapper)e.Message).BaseType);
                    var position = message.Coordinates.OfType<IGeographicCoordinate>().FirstOrDefault();
                    if (position != null)
                        fix.TrySetResult(position);
                };
                provider.Start();

                // Both the image and the fix are resent until both have arrived, because either
                // one can be lost before the subscription takes hold.
                PublishUntil(server, Task.WhenAll(images.Task, fix.Task), Image(), Fix());

                // Single asserts that the first event held exactly one image.
                var image = Result(images).Single();
                Assert.Equal("cam1", image.Device);
                Assert.Equal(64, image.Width);
                Assert.Equal(48, image.Height);
                var pixel = image.Bitmap.GetPixel(32, 24);
                Assert.InRange(pixel.R, 240, 255);
                Assert.InRange(pixel.G, 150, 180);
                // Compared to six decimal places, the precision of the worked value beside Gga.
                Assert.Equal(-22.906667, Result(fix).Latitude.Value, 6);
                // IsConnected is true while the provider runs and false once it is disposed.
                Assert.True(provider.IsConnected);
                provider.Dispose();
                Assert.False(provider.IsConnected);
            }
        }

        [Fact]
        public void AnImageSharedByTwoListenersIsReleasedWhenBothHaveDisposedIt()
        {
            using (var server = new Server())
            {
                server.Open(_url);
                var provider = new NetworkImageProviderFactory().Create(_url, "PublishSubscribe");
                var images = Images(provider);
                var second = new TaskCompletionSource<bool>();
                // A second listener disposes every image it is handed. The first listener keeps
                // the same images, so the test can check what disposal by one of two holders does.
                provider.NewFrameImages += (s, e) => { foreach (var x in e) x.Dispose(); second.TrySetResult(true); };
                provider.Start();

                PublishUntil(server, images.Task, Image());
                var image = Result(images).Single();
                // Waiting here ensures the other listener has already disposed its share before
                // the pixel is read.
                Result(second);
                Assert.InRange(image.Bitmap.GetPixel(32, 24).R, 240, 255);
                image.Dispose();
                // After the last holder disposes, the bitmap is no longer usable. Only some
                // exception is required, not its type.
                Assert.ThrowsAny<Exception>(() => image.Bitmap.GetPixel(0, 0));
                provider.Dispose();
            }
        }

        [Fact]
        public void ASubscriberWithoutAPublisherTimesOutAndStops()
        {
            // Nothing is bound at _url, so the subscriber never receives anything.
            var provider = new NetworkImageProviderFactory().Create(_url, "PublishSubscribe");
            var images = Images(provider);
            provider.Start();

            Assert.False(images.Task.Wait(500));
            // the receiving thread waits for a message no longer than its poll timeout
            var clock = Stopwatch.StartNew();
            provider.Dispose();
            // Dispose must return within four seconds even though no message ever came.
            Assert.InRange(clock.Elapsed, TimeSpan.Zero, TimeSpan.FromSeconds(4));
        }

        /// <summary>
        /// Answers each request "1" on a REP socket until the provider is disposed: the first with
        /// the given reply, the later ones with a message of the same source that holds nothing.
        /// </summary>
        void Reply(BaseType first, Action poll)
        {
            // stop is set by the test thread and read by the responder task, hence the Volatile
            // reads and writes.
            var stop = false;
            // Counted with Interlocked, so exactly the first request gets the real reply whatever
            // thread the responder runs on.
            var requests = 0;
            var reply = Bytes(first);
            // The empty answer keeps the SourceId so every later reply names the same source.
            var nothing = Bytes(new BaseType { SourceId = first.SourceId });
            using (var context = NetMQContext.Create())
            using (var socket = context.CreateResponseSocket())
            {
                // Bound before poll runs, so the provider connects to a socket that is already
                // listening.
                socket.Bind(_url);
                var responder = Task.Run(() =>
                {
                    while (!Volatile.Read(ref stop))
                    {
                        // The 50 ms poll bounds how long the loop takes to notice stop.
                        if (socket.Poll(TimeSpan.FromMilliseconds(50)))
                        {
                            // Every request must be the ASCII text "1". A failed assert faults the
                            // responder task and surfaces from responder.Wait.
                            Assert.Equal("1", System.Text.Encoding.ASCII.GetString(socket.Receive()));
                            // A REP socket must send exactly one reply after each receive before
                            // it can receive again.
                            socket.Send(Interlocked.Increment(ref requests) == 1 ? reply : nothing);
                        }
                    }
                });
                try
                {
                    poll();
                }
                finally
                {
                    // Done in finally so the responder ends even when poll throws. Waiting for it
                    // comes before the using blocks dispose the socket and context it uses.
                    Volatile.Write(ref stop, true);
                    responder.Wait();
                }
            }
        }

        [Fact]
        public void ARequestReplyImageProviderGetsTheImageOfItsFirstPoll()
        {
            // The image is the reply to the first poll; any later polls get the empty message.
            Reply(Image(), () =>
            {
                var provider = new NetworkImageProviderFactory().Create(_url, "RequestReply");
                var images = Images(provider);
                provider.Start();
                Assert.Equal("cam1", Result(images).Single().Device);
                provider.Dispose();
            });
        }

        [Fact]
        public void ARequestReplyCommandProviderHandsOutTheRepliedCommandsAndStopsOnDispose()
        {
            // A message carrying one PTZ command and no data items.
            var ptz = new BaseType { SourceId = "ptz" };
            ptz.Commands.Add(new Command { CommandId = "pan", MyType = Command.Type.PTZ });
            Reply(ptz, () =>
            {
                var provider = new NetworkCommandProviderFactory().Create(_url, TransportStrategy.RequestReply);
                var commands = new TaskCompletionSource<ICommand[]>();
                provider.NewCommandsEvent += (s, e) => commands.TrySetResult(e.ToArray());
                provider.Start();
                // The handed-out ICommand wraps the protobuf Command in its Data property.
                var command = (Command)Result(commands).Single().Data;
                Assert.Equal("pan", command.CommandId);
                Assert.Equal(Command.Type.PTZ, command.MyType);
                provider.Dispose();
                Assert.False(provider.IsConnected);
            });
        }

        /// <summary>Settings without values: the streams manager only looks for its exclude filter.</summary>
        class NoSettings : ISettings
        {
            /// <summary>
            /// Every key reads as null and writes are ignored.
            /// </summary>
            public string this[string name] { get { return null; } set { } }
            /// <summary>
            /// TryGet always reports false with a default result, and GetOrDefault always returns
            /// the caller's default.
            /// </summary>
            public bool TryGet<T>(string key, out T result) { result = default(T); return false; }
            public T GetOrDefault<T>(string key, T defaultValue) { return defaultValue; }
            public IUserSettings UserSettings { get { return null; } }
            public IEnumerable<ISettingsComponent> Components { get { return new ISettingsComponent[0]; } }
            public TPage GetPage<TPage>() where TPage : ISettingsPage { return default(TPage); }
            public DirectoryInfo DataDirectory { get { return null; } }
            public void Save() { }
        }

        [Fact]
        public void TheFrontendsStreamsManagerShowsTheLiveImagesOfTheRecordersCamera()
        {
            var port = RecorderClientTests.FreePorts();
            // A fresh folder for the stub server's output, removed recursively once the server has
            // been disposed.
            var folder = Path.Combine(Path.GetTempPath(), "live-" + Guid.NewGuid().ToString("N"));
            using (var server = new RecorderServer(port, folder))
            using (var client = new RecorderClient())
            {
                // The server must be running before the client connects.
                server.Start();
                var manager = new StreamsManager(client, new NoSettings());
                var camera = new TaskCompletionSource<ICatalogEntry>();
                // The handler is attached before Connect so entries added during connection are
                // not missed. Only the entry named "Camera 1" completes camera.
                manager.CatalogEntryAdded += (s, e) =>
                {
                    if (e.Entry.Name == "Camera 1")
                        camera.TrySetResult(e.Entry);
                };
                client.Connect("127.0.0.1", port);

                // The test instance itself is passed as the subscriber.
                var subscription = manager.SubscribeToImages(this, Result(camera));
                var images = new TaskCompletionSource<IFrameImage[]>();
                subscription.ImageReceived += (s, e) => images.TrySetResult(e.FrameImages.ToArray());
                var image = Result(images).Single();
                Assert.Equal("Camera 1", image.Device);
                // 320 x 240 are the stub recorder's camera dimensions, not those of the 64 x 48
                // test image.
                Assert.Equal(320, image.Width);
                Assert.Equal(240, image.Height);
                image.Dispose();
                manager.Dispose();
            }
            Directory.Delete(folder, true);
        }
    }
}
