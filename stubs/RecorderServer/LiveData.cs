// Stand-in recorder server: the output catalog and its live streams. Each entry publishes on its
// own loopback port, with the SDK's BaseType encoding as far as it goes (see LiveMessage below):
// JPEG images from a camera, NMEA sentences, IMU readings, audio, PTZ positions, Arduino triggers
// and serial sensor readings; a PTZ head takes the frontend's commands on an incoming entry.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NetMQ;
using ProtoBuf;
using Telviren.Recorder.ControlMessages;

namespace Telviren.Stubs.RecorderServer
{
    internal sealed class LiveData : IDisposable
    {
        private const int TickMilliseconds = 100;

        private readonly OutputCatalog _catalog = new OutputCatalog();
        private readonly List<NetMQSocket> _sockets = new List<NetMQSocket>();
        private readonly Thread _thread;
        private volatile bool _stop;
        private long _packets, _bytes, _packetsPerSecond, _bytesPerSecond;
        /// <summary>Messages per second of each outgoing stream, sent as its time base 1/rate.</summary>
        private static readonly uint[] Rates = { 5, 4, 10, 10, 1, 1, 10 };
        private readonly NetMQSocket _ptzControl;
        /// <summary>The head's pan (0 to 360) and tilt (-90 to 90) in degrees, zoom and focus in percent.</summary>
        private double _pan, _tilt, _zoom, _focus;

        /// <summary>Binds the streams on the ports from firstPort on.</summary>
        public LiveData(NetMQContext context, int firstPort)
        {
            var streams = new[] { "Camera", "NMEA", "IMU", "Audio", "PTZ", "Arduino", "Serial-Sensor" };
            for (int i = 0; i < streams.Length; i++)
            {
                var url = string.Format(CultureInfo.InvariantCulture, "tcp://127.0.0.1:{0}", firstPort + i);
                var socket = context.CreatePublisherSocket();
                socket.Options.Linger = TimeSpan.Zero;
                socket.Bind(url);
                _sockets.Add(socket);

                var entry = new OutputCatalogEntry { Url = url, Name = streams[i] + " 1", Direction = OutputCatalogEntry.DirectionEnum.OUTGOING };
                entry.Options.Add(new OutputCatalogEntryOption { Key = "TransportStrategy", Value = "PublishSubscribe" });
                var grabber = new OutputCatalogEntryGrabber { Name = entry.Name, Type = streams[i] };
                if (i == 0)
                {
                    grabber.StreamIndices.Add("0");
                }
                entry.Grabbers.Add(grabber);
                _catalog.Entries.Add(entry);
            }
            // The PTZ head's commands come in on the port after the streams (PUSH to PULL); the entry
            // lists no grabber: the PTZ tab subscribes to the entries that list a PTZ grabber.
            var controlUrl = string.Format(CultureInfo.InvariantCulture, "tcp://127.0.0.1:{0}", firstPort + streams.Length);
            _ptzControl = context.CreatePullSocket();
            _ptzControl.Options.Linger = TimeSpan.Zero;
            _ptzControl.Bind(controlUrl);
            var control = new OutputCatalogEntry { Url = controlUrl, Name = "PTZ control 1", Direction = OutputCatalogEntry.DirectionEnum.INCOMING };
            _catalog.Entries.Add(control);
            _thread = new Thread(Publish) { IsBackground = true, Name = "live data" };
            _thread.Start();
        }

        public OutputCatalog Catalog { get { return _catalog; } }

        /// <summary>What the streams published in the last second.</summary>
        public long PacketsPerSecond { get { return Interlocked.Read(ref _packetsPerSecond); } }

        public long BytesPerSecond { get { return Interlocked.Read(ref _bytesPerSecond); } }

        /// <summary>
        /// Every tick: IMU, a serial sensor reading and 100 ms of audio, and the PTZ commands that
        /// came in; every second tick a camera image; every ten ticks GGA, GSA and GSV sentences,
        /// the PTZ head's position and an Arduino trigger count.
        /// </summary>
        private void Publish()
        {
            for (long tick = 0; !_stop; tick++)
            {
                var seconds = tick * TickMilliseconds / 1000.0;
                if (tick % 2 == 0)
                {
                    Send(0, Media(_catalog.Entries[0].Name, CameraImage(tick), 2, new LiveMediaProperties { CodecId = 7, Video = new LiveVideoProperties() }));
                }
                while (_ptzControl.Poll(TimeSpan.Zero))
                {
                    Steer(_ptzControl.Receive());
                }
                if (tick % 10 == 0)
                {
                    foreach (var sentence in new[] { Gga(seconds) }.Concat(Satellites(seconds)))
                    {
                        Send(1, Nmea(_catalog.Entries[1].Name, sentence, seconds));
                    }
                    Send(4, Head(_catalog.Entries[4].Name));
                    Send(5, Text(_catalog.Entries[5].Name, string.Format(CultureInfo.InvariantCulture, "TRIGGER,{0}", tick / 10)));
                    Interlocked.Exchange(ref _packetsPerSecond, Interlocked.Exchange(ref _packets, 0));
                    Interlocked.Exchange(ref _bytesPerSecond, Interlocked.Exchange(ref _bytes, 0));
                }
                var imu = Text(_catalog.Entries[2].Name, string.Format(CultureInfo.InvariantCulture, "IMU,{0:0.000},{1:0.000},{2:0.000},{3:0.00},{4:0.00},{5:0.00}", 0.1 * Math.Sin(seconds), 0.1 * Math.Cos(seconds), 9.81, Math.Sin(seconds), Math.Cos(seconds), (seconds * 10) % 360));
                imu.Coordinates.Add(new LiveCoordinate { MyType = 100, Geographic = new LiveGeographic { Roll = 10 * Math.Sin(seconds), Pitch = 5 * Math.Cos(seconds), Yaw = (seconds * 10) % 360 } });
                Send(2, imu);
                Send(6, Reading(_catalog.Entries[6].Name, Math.Sin(seconds), Math.Cos(seconds), 9.81 + 0.1 * Math.Sin(3 * seconds)));
                Send(3, Media(_catalog.Entries[3].Name, Tone(tick), 3, new LiveMediaProperties { CodecId = 0x10000, Audio = new LiveAudioProperties() }));
                Thread.Sleep(TickMilliseconds);
            }
        }

        private void Send(int stream, LiveMessage message)
        {
            foreach (var item in message.Data)
            {
                item.Metadata.TimeBase = new LiveRational { Numerator = 1, Denominator = Rates[stream] };
            }
            using (var buffer = new MemoryStream())
            {
                Serializer.Serialize(buffer, message);
                _sockets[stream].Send(buffer.ToArray());
                Interlocked.Increment(ref _packets);
                Interlocked.Add(ref _bytes, buffer.Length);
            }
        }

        /// <summary>A 320 x 240 JPEG with a bar that moves across it.</summary>
        private static byte[] CameraImage(long tick)
        {
            using (var bitmap = new Bitmap(320, 240))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.LightSkyBlue);
                graphics.FillRectangle(Brushes.DarkGreen, 0, 160, 320, 80);
                graphics.FillRectangle(Brushes.Orange, (int)(tick * 4 % 320), 100, 20, 60);
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>100 ms of a 440 Hz tone, 16-bit mono PCM at 8000 Hz.</summary>
        private static byte[] Tone(long tick)
        {
            var samples = new byte[1600];
            for (int i = 0; i < 800; i++)
            {
                var value = (short)(8000 * Math.Sin(2 * Math.PI * 440 * (tick * 800 + i) / 8000.0));
                samples[2 * i] = (byte)value;
                samples[2 * i + 1] = (byte)(value >> 8);
            }
            return samples;
        }

        private static double Latitude(double seconds) { return 52.0 + 0.001 * Math.Sin(seconds / 60); }

        private static double Longitude(double seconds) { return 5.0 + 0.001 * Math.Cos(seconds / 60); }

        /// <summary>A GGA sentence of a position that goes round a small circle.</summary>
        private static string Gga(double seconds)
        {
            var latitude = Latitude(seconds);
            var longitude = Longitude(seconds);
            var time = DateTime.UtcNow;
            return Sentence(string.Format(CultureInfo.InvariantCulture, "GPGGA,{0:HHmmss.ff},{1:00}{2:00.0000},N,{3:000}{4:00.0000},E,1,08,0.9,10.0,M,46.9,M,,",
                time, Math.Floor(latitude), (latitude - Math.Floor(latitude)) * 60, Math.Floor(longitude), (longitude - Math.Floor(longitude)) * 60));
        }

        /// <summary>
        /// A GSA sentence and two GSV sentences: eight satellites whose azimuths turn slowly, and
        /// whose signal strengths vary.
        /// </summary>
        private static IEnumerable<string> Satellites(double seconds)
        {
            yield return Sentence("GPGSA,A,3,02,05,09,12,15,18,21,24,,,,,1.8,0.9,1.5");
            for (int part = 0; part < 2; part++)
            {
                var body = string.Format(CultureInfo.InvariantCulture, "GPGSV,2,{0},08", part + 1);
                for (int i = part * 4; i < part * 4 + 4; i++)
                {
                    body += string.Format(CultureInfo.InvariantCulture, ",{0:00},{1:00},{2:000},{3:00}",
                        2 + 3 * i, 15 + 9 * i, (45 * i + (int)seconds) % 360, 25 + (int)(20 * Math.Abs(Math.Sin(seconds / 10 + i))));
                }
                yield return Sentence(body);
            }
        }

        private static string Sentence(string body)
        {
            var checksum = body.Aggregate(0, (sum, c) => sum ^ c);
            return string.Format(CultureInfo.InvariantCulture, "${0}*{1:X2}", body, checksum);
        }

        /// <summary>An NMEA sentence, as text and as the geographic coordinate that carries it.</summary>
        private static LiveMessage Nmea(string source, string sentence, double seconds)
        {
            var message = Text(source, sentence);
            message.Coordinates.Add(new LiveCoordinate { MyType = 100, Geographic = new LiveGeographic { Y = Latitude(seconds), X = Longitude(seconds), NMEA = sentence } });
            return message;
        }

        /// <summary>
        /// Applies a PTZ command of the frontend: pan and tilt (yaw and pitch, normalized: the place
        /// clicked, or its offset from the centre when relative), zoom and focus (normalized) or a
        /// zoom step. Other messages are dropped.
        /// </summary>
        private void Steer(byte[] bytes)
        {
            LiveMessage message;
            try
            {
                message = Serializer.Deserialize<LiveMessage>(new MemoryStream(bytes));
            }
            catch (ProtoException)
            {
                return;
            }
            foreach (var ptz in message.Commands.Where(x => x.MyType == 100).Select(x => Extensible.GetValue<LivePtz>(x, 100)).Where(x => x != null))
            {
                foreach (var o in ptz.Orientation)
                {
                    var relative = o.Offset == 2;
                    if (o.MyOrientation == 8)
                        _pan = relative ? (_pan + (o.Quantity - 0.5) * 360 + 360) % 360 : o.Quantity * 360;
                    else if (o.MyOrientation == 7)
                        _tilt = Math.Max(-90, Math.Min(90, relative ? _tilt + (0.5 - o.Quantity) * 180 : 90 - o.Quantity * 180));
                }
                foreach (var lens in ptz.Lens)
                {
                    if (lens.Action == 14) _zoom = lens.Quantity * 100;
                    else if (lens.Action == 11) _focus = lens.Quantity * 100;
                    else if (lens.Action == 5) _zoom = Math.Min(100, _zoom + 10);
                    else if (lens.Action == 4) _zoom = Math.Max(0, _zoom - 10);
                }
            }
        }

        /// <summary>The head's position as a PTZ command: pan as UP and tilt as RIGHT in degrees, zoom and focus in percent.</summary>
        private LiveMessage Head(string source)
        {
            var ptz = new LivePtz();
            ptz.Orientation.Add(new LiveOrientation { MyOrientation = 4, Units = new LiveUnit { Value = 2 }, Quantity = _pan, Offset = 3 });
            ptz.Orientation.Add(new LiveOrientation { MyOrientation = 3, Units = new LiveUnit { Value = 2 }, Quantity = _tilt, Offset = 3 });
            ptz.Lens.Add(new LiveLens { Action = 14, Units = new LiveUnit { Value = 26 }, Quantity = _zoom, Offset = 3 });
            ptz.Lens.Add(new LiveLens { Action = 11, Units = new LiveUnit { Value = 26 }, Quantity = _focus, Offset = 3 });
            var command = new LiveCommand();
            Extensible.AppendValue(command, 100, ptz);
            var message = Text(source, Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "PTZ,{0:0.0},{1:0.0},{2:0.0}", _pan, _tilt, _zoom)));
            message.Commands.Add(command);
            return message;
        }

        /// <summary>A three-axis reading (g) of the serial sensor, as a vector of doubles.</summary>
        private static LiveMessage Reading(string source, double x, double y, double z)
        {
            var message = new LiveMessage(source, new byte[0], new LiveCodec { MajorType = 4 });
            var sensor = new LiveSensor { Name = "Acceleration" };
            sensor.Values.AddRange(new[] { x, y, z });
            message.Sensors.Add(sensor);
            return message;
        }

        private static LiveMessage Media(string source, byte[] bytes, int mediaCodec, LiveMediaProperties properties)
        {
            return new LiveMessage(source, bytes, new LiveCodec { MajorType = 3, MediaCodec = mediaCodec, Properties = new LiveCodecProperties { Media = properties } });
        }

        private static LiveMessage Text(string source, string text)
        {
            return Text(source, Encoding.ASCII.GetBytes(text));
        }

        private static LiveMessage Text(string source, byte[] text)
        {
            return new LiveMessage(source, text, new LiveCodec { MajorType = 2, TextEncoding = 2 });
        }

        public void Dispose()
        {
            _stop = true;
            _thread.Join();
            _ptzControl.Dispose();
            foreach (var socket in _sockets)
            {
                socket.Dispose();
            }
        }
    }

    // The live encoding: the fields of the SDK's protobuf BaseType (ProtocolBuffers) that the
    // stand-in fills, with BaseType's field numbers, so that BaseType reads them:
    //   BaseType   { 1 SourceId: string; 50 Coordinates: [Coordinate]; 60 Data: [Data] }
    //   Coordinate { 1 MyType (101 Time); 101 Time { 1 Source (1 Grabber); 2 Stamp: µs since 1970; 30 Format (1 UtcEpoch) } }
    //              { 1 MyType (100 Geographic); 100 Geographic { 2 Y: latitude; 3 X: longitude; 4 NMEA } } (NMEA messages)
    //              { 1 MyType (100 Geographic); 100 Geographic { 6 Roll; 7 Pitch; 8 Yaw } } (IMU messages)
    //   Data       { 1 DataId: string; 2 Buffer: bytes; 10 Metadata }
    //   Metadata   { 1 Codec; 100 TimeBase }
    //   Codec      { 1 MajorType (2 TEXT, 3 MEDIA); 21 MediaCodec (2 VIDEO, 3 AUDIO); 22 TextEncoding (2 ASCII); 30 Properties }
    //   Properties { 1 MyType (200 MEDIA); 200 Media { 201 CodecId (FFmpeg's: 7 MJPEG, 0x10000 PCM S16LE);
    //                300 Video { 301 PixelFormat (12 YUVJ420P); 302/305 Width; 303/306 Height; 304 IsKeyFrame };
    //                400 Audio { 401 SampleRate; 402 Channels } } }
    // Buffer holds a JPEG (camera), an NMEA sentence (GGA, GSA or GSV), "IMU,ax,ay,az,gx,gy,gz", 16-bit
    // mono PCM at 8000 Hz (audio), "PTZ,pan,tilt,zoom" (with the head's position as a PTZ command,
    // 70 Commands) or "TRIGGER,n" (Arduino); the serial sensor's readings are 100 Sensors.
    [ProtoContract(Name = "BaseType")]
    internal class LiveMessage
    {
        public LiveMessage()
        {
        }

        public LiveMessage(string source, byte[] buffer, LiveCodec codec)
        {
            SourceId = source;
            Coordinates.Add(new LiveCoordinate { Time = new LiveTime { Stamp = (ulong)((DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks / 10) } });
            Data.Add(new LiveItem { DataId = source, Buffer = buffer, Metadata = new LiveMetadata { Codec = codec } });
        }

        [ProtoMember(1, IsRequired = true)]
        public string SourceId { get; set; }

        [ProtoMember(50)]
        public List<LiveCoordinate> Coordinates { get; } = new List<LiveCoordinate>();

        [ProtoMember(60)]
        public List<LiveItem> Data { get; } = new List<LiveItem>();

        [ProtoMember(70)]
        public List<LiveCommand> Commands { get; } = new List<LiveCommand>();

        [ProtoMember(100)]
        public List<LiveSensor> Sensors { get; } = new List<LiveSensor>();
    }

    /// <summary>Command { 2 MyType (100 PTZ); extension 100: PTZ }.</summary>
    [ProtoContract(Name = "Command")]
    internal class LiveCommand : Extensible
    {
        [ProtoMember(2, IsRequired = true)]
        public int MyType { get; set; } = 100;
    }

    /// <summary>PTZ { 2 Orientation; 3 Lens }.</summary>
    [ProtoContract(Name = "PTZ")]
    internal class LivePtz
    {
        [ProtoMember(2)]
        public List<LiveOrientation> Orientation { get; } = new List<LiveOrientation>();

        [ProtoMember(3)]
        public List<LiveLens> Lens { get; } = new List<LiveLens>();
    }

    /// <summary>Orientation { 1 MyOrientation (3 RIGHT, 4 UP, 7 PITCH, 8 YAW); 2 Units; 3 Quantity; 4 Offset (2 relative, 3 absolute) }.</summary>
    [ProtoContract(Name = "Orientation")]
    internal class LiveOrientation
    {
        [ProtoMember(1, IsRequired = true)]
        public int MyOrientation { get; set; }

        [ProtoMember(2)]
        public LiveUnit Units { get; set; }

        [ProtoMember(3)]
        public double Quantity { get; set; }

        [ProtoMember(4)]
        public int Offset { get; set; }
    }

    /// <summary>Lens { 1 Action (4 ZOOM_WIDE, 5 ZOOM_TELE, 11 FOCUS, 14 ZOOM); 2 Units; 3 Quantity; 4 Offset }.</summary>
    [ProtoContract(Name = "Lens")]
    internal class LiveLens
    {
        [ProtoMember(1, IsRequired = true)]
        public int Action { get; set; }

        [ProtoMember(2)]
        public LiveUnit Units { get; set; }

        [ProtoMember(3)]
        public double Quantity { get; set; }

        [ProtoMember(4)]
        public int Offset { get; set; }
    }

    /// <summary>Unit { 1 UnitValue (2 Degree, 24 g, 26 Percentage) }.</summary>
    [ProtoContract(Name = "Unit")]
    internal class LiveUnit
    {
        [ProtoMember(1, IsRequired = true)]
        public int Value { get; set; }
    }

    /// <summary>Sensor { 1 Name; 2 Data (3 DOUBLE); 3 Units; 4 Structure (2 VECTOR); 5 Dimension; 8 DoubleValue }.</summary>
    [ProtoContract(Name = "Sensor")]
    internal class LiveSensor
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public int Data { get; set; } = 3;

        [ProtoMember(3)]
        public LiveUnit Units { get; set; } = new LiveUnit { Value = 24 };

        [ProtoMember(4)]
        public int Structure { get; set; } = 2;

        [ProtoMember(5)]
        public List<int> Dimension { get; } = new List<int> { 3 };

        [ProtoMember(8)]
        public List<double> Values { get; } = new List<double>();
    }

    /// <summary>Rational { 1 numerator; 2 denominator }: the time base, seconds per message.</summary>
    [ProtoContract(Name = "Rational")]
    internal class LiveRational
    {
        [ProtoMember(1, IsRequired = true)]
        public uint Numerator { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public uint Denominator { get; set; }
    }

    /// <summary>The time at which the stand-in grabbed the message.</summary>
    [ProtoContract(Name = "Coordinate")]
    internal class LiveCoordinate
    {
        [ProtoMember(1, IsRequired = true)]
        public int MyType { get; set; } = 101;

        [ProtoMember(100)]
        public LiveGeographic Geographic { get; set; }

        [ProtoMember(101)]
        public LiveTime Time { get; set; }
    }

    /// <summary>A position (WGS 84 degrees) and the NMEA sentence it was read from, or the IMU's attitude in degrees.</summary>
    [ProtoContract(Name = "Geographic")]
    internal class LiveGeographic
    {
        [ProtoMember(2)]
        public double Y { get; set; }

        [ProtoMember(3)]
        public double X { get; set; }

        [ProtoMember(4)]
        public string NMEA { get; set; }

        [ProtoMember(6)]
        public double? Roll { get; set; }

        [ProtoMember(7)]
        public double? Pitch { get; set; }

        [ProtoMember(8)]
        public double? Yaw { get; set; }
    }

    [ProtoContract(Name = "Time")]
    internal class LiveTime
    {
        [ProtoMember(1, IsRequired = true)]
        public int Source { get; set; } = 1;

        [ProtoMember(2, IsRequired = true)]
        public ulong Stamp { get; set; }

        [ProtoMember(30, IsRequired = true)]
        public int Format { get; set; } = 1;
    }

    [ProtoContract(Name = "Data")]
    internal class LiveItem
    {
        [ProtoMember(1)]
        public string DataId { get; set; }

        [ProtoMember(2)]
        public byte[] Buffer { get; set; }

        [ProtoMember(10)]
        public LiveMetadata Metadata { get; set; }
    }

    [ProtoContract(Name = "Metadata")]
    internal class LiveMetadata
    {
        [ProtoMember(1, IsRequired = true)]
        public LiveCodec Codec { get; set; }

        [ProtoMember(100)]
        public LiveRational TimeBase { get; set; }
    }

    [ProtoContract(Name = "Codec")]
    internal class LiveCodec
    {
        [ProtoMember(1, IsRequired = true)]
        public int MajorType { get; set; }

        [ProtoMember(21)]
        public int? MediaCodec { get; set; }

        [ProtoMember(22)]
        public int? TextEncoding { get; set; }

        [ProtoMember(30)]
        public LiveCodecProperties Properties { get; set; }
    }

    [ProtoContract(Name = "CodecProperties")]
    internal class LiveCodecProperties
    {
        [ProtoMember(1)]
        public int MyType { get; set; } = 200;

        [ProtoMember(200)]
        public LiveMediaProperties Media { get; set; }
    }

    [ProtoContract(Name = "MediaCodecProperties")]
    internal class LiveMediaProperties
    {
        [ProtoMember(201)]
        public int CodecId { get; set; }

        [ProtoMember(300)]
        public LiveVideoProperties Video { get; set; }

        [ProtoMember(400)]
        public LiveAudioProperties Audio { get; set; }
    }

    /// <summary>The camera's 320 x 240 JPEG frames, each a key frame.</summary>
    [ProtoContract(Name = "VideoCodecProperties")]
    internal class LiveVideoProperties
    {
        [ProtoMember(301)]
        public int PixelFormat { get; set; } = 12;

        [ProtoMember(302)]
        public int Width { get; set; } = 320;

        [ProtoMember(303)]
        public int Height { get; set; } = 240;

        [ProtoMember(304)]
        public bool IsKeyFrame { get; set; } = true;

        [ProtoMember(305)]
        public int CodedWidth { get; set; } = 320;

        [ProtoMember(306)]
        public int CodedHeight { get; set; } = 240;
    }

    /// <summary>The tone's 16-bit mono PCM at 8000 Hz.</summary>
    [ProtoContract(Name = "AudioCodecProperties")]
    internal class LiveAudioProperties
    {
        [ProtoMember(401)]
        public int SampleRate { get; set; } = 8000;

        [ProtoMember(402)]
        public int Channels { get; set; } = 1;
    }
}
