/*
 * Converts SDK message objects into protobuf BaseType messages. Transform(IMessage) copies the
 * source id and passes each coordinate, data item, command and event to its converter: the
 * Transform overloads here, CommandFactory or EventFactory. Coordinates and codec properties use
 * protobuf-net extension fields: a base message carries a type enum, and the concrete payload is
 * appended under a fixed field number (100 geographic, 101 time; inside codec properties 100
 * Ladybug and 200 media, with video at 300 and audio at 400 inside the media properties). A reader
 * has to look up each payload under these same numbers.
 */
using System;
using System.Linq;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Telviren.SDK.ProtocolBuffers.Data;
using ProtoBuf;
using Coordinate = Telviren.SDK.ProtocolBuffers.Coordinates.Coordinate;
using Metadata = Telviren.SDK.ProtocolBuffers.Data.Metadata;

namespace Telviren.SDK.Messages {
    public class BaseTypeFactory {
        /// <summary>
        /// Builds a BaseType from the message; each collection that is null is skipped, so the
        /// matching output list stays empty instead of throwing.
        /// </summary>
        public static BaseType Transform(IMessage input) {
            var message = new BaseType();
            message.SourceId = input.SourceId;

            if (input.Coordinates != null){
                foreach (var coordinate in input.Coordinates) {
                    message.Coordinates.Add(Transform(coordinate));
                }
            }

            if (input.Data != null){
                foreach (var protoMessage in input.Data) {
                    message.Data.Add(Transform(protoMessage));
                }
            }

            if (input.Commands != null){
                foreach (var command in input.Commands) {
                    message.Commands.Add(CommandFactory.GetProtobufCommand(command));
                }
            }

            if (input.Events != null) {
                // Events are converted one by one through EventFactory and appended in input
                // order.
                message.Events.AddRange(input.Events.Select(x => EventFactory.Transform(x)));
            }

            return message;
        }

        /// <summary>
        /// Checks for a geographic coordinate first, then for the time subtypes in a fixed order,
        /// so an object that implements several time interfaces is encoded as the first match.
        /// Input that is neither geographic nor time returns a Coordinate with no type set and no
        /// extension.
        /// </summary>
        public static Coordinate Transform(ICoordinate input) {
            var retVal = new Coordinate();

            // Geographic
            if (input is IGeographicCoordinate) {
                // Latitude goes to Y, longitude to X and altitude to Z; each null value leaves its
                // field unassigned, at its default.
                var c = (IGeographicCoordinate)input;
                retVal.MyType = Coordinate.Type.Geographic;
                retVal.SystemCoordinate = input.SystemCoordinate;

                var geo = new Geographic();
                if (c.Latitude != null)
                    geo.Y = c.Latitude.Value;
                if (c.Longitude != null)
                    geo.X = c.Longitude.Value;
                if (c.Altitude != null)
                    geo.Z = c.Altitude.Value;
                if (c.Roll != null)
                    geo.Roll = c.Roll.Value;
                if (c.Pitch != null)
                    geo.Pitch = c.Pitch.Value;
                if (c.Yaw != null)
                    geo.Yaw = c.Yaw.Value;

                geo.NMEA = c.NMEA;

                // Attaches the Geographic payload as extension field 100 of the Coordinate.
                Extensible.AppendValue(retVal, 100, geo);
                return retVal;
            }


                // Time
            else if (input is ITimeCoordinate) {
                // UTC Time coordinates
                if (input is Interfaces.Messages.Coordinates.IUTCTimeCoordinate) {
                    // A UTC coordinate always gets SystemCoordinate false, whatever the input
                    // says.
                    var c = (Interfaces.Messages.Coordinates.IUTCTimeCoordinate)input;
                    retVal.MyType = Coordinate.Type.Time;
                    retVal.SystemCoordinate = false;

                    var time = new Time();
                    time.Format = Time.TimeFormat.UtcEpoch;
                    time.Source = Time.TimeSource.Grabber;
                    // Stamp is microseconds since the Unix epoch: milliseconds times 1000, so
                    // 1970-01-01 00:00:01 gives 1000 ms and a stamp of 1,000,000. DateTime
                    // subtraction ignores Kind, so a local-time value is used as if it were UTC.
                    time.Stamp = (ulong)((c.UtcDateTime - new DateTime(1970, 1, 1)).TotalMilliseconds * 1000);

                    Extensible.AppendValue(retVal, 101, time);
                }
                    // Ladybug cycle
                else if (input is Interfaces.Messages.Coordinates.ILadybugCyclesTimeCoordinate) {
                    // Ladybug cycle time is recorded as coming from the grabber, and its stamp is
                    // passed through unchanged.
                    var c = (Interfaces.Messages.Coordinates.ILadybugCyclesTimeCoordinate)input;
                    retVal.MyType = Coordinate.Type.Time;
                    retVal.SystemCoordinate = c.SystemCoordinate;

                    var time = new Time();
                    time.Format = Time.TimeFormat.LadybugCycles;
                    time.Source = Time.TimeSource.Grabber;
                    time.Stamp = c.Stamp;

                    Extensible.AppendValue(retVal, 101, time);
                }
                    // Trigger
                else if (input is Interfaces.Messages.Coordinates.ITriggerTimeCoordinate) {
                    // Trigger time is stored as a Count format from the device, keeping the raw
                    // stamp.
                    var c = (Interfaces.Messages.Coordinates.ITriggerTimeCoordinate)input;
                    retVal.MyType = Coordinate.Type.Time;
                    retVal.SystemCoordinate = c.SystemCoordinate;

                    var time = new Time();
                    time.Format = Time.TimeFormat.Count;
                    time.Source = Time.TimeSource.Device;
                    time.Stamp = c.Stamp;

                    Extensible.AppendValue(retVal, 101, time);
                }
                    // Pts
                else if (input is Interfaces.Messages.Coordinates.IPtsTimeCoordinate) {
                    // Presentation timestamps are stored in Pts format from the device.
                    var c = (Interfaces.Messages.Coordinates.IPtsTimeCoordinate)input;
                    retVal.MyType = Coordinate.Type.Time;
                    retVal.SystemCoordinate = c.SystemCoordinate;

                    var time = new Time();
                    time.Format = Time.TimeFormat.Pts;
                    time.Source = Time.TimeSource.Device;
                    time.Stamp = c.Stamp;

                    Extensible.AppendValue(retVal, 101, time);
                }
                    // Cycle
                else if (input is Interfaces.Messages.Coordinates.ICycleTimeCoordinate) {
                    // Cycle time is the only variant that also carries CycleLength.
                    var c = (Interfaces.Messages.Coordinates.ICycleTimeCoordinate)input;
                    retVal.MyType = Coordinate.Type.Time;
                    retVal.SystemCoordinate = c.SystemCoordinate;

                    var time = new Time();
                    time.Format = Time.TimeFormat.Cycle;
                    time.Source = Time.TimeSource.Device;
                    time.Stamp = c.Stamp;
                    time.CycleLength = c.CycleLength;

                    Extensible.AppendValue(retVal, 101, time);
                }
                    // Default
                else {
                    // A time coordinate that matches no known subtype still becomes a Time
                    // coordinate, but its payload has no format, source or stamp set.
                    retVal.MyType = Coordinate.Type.Time;
                    retVal.SystemCoordinate = false;

                    var time = new Time();

                    Extensible.AppendValue(retVal, 101, time);
                }
            }
            // Reached by the time branches and by input that is neither geographic nor time.
            return retVal;
        }

        /// <summary>
        /// Picks the text, video or audio converter by the runtime interface of the item, then sets
        /// the fields those share. Any other data type returns null and skips the shared fields.
        /// </summary>
        public static ProtocolBuffers.Data.Data Transform(IData input) {
            ProtocolBuffers.Data.Data retVal = null;

            if (input is Interfaces.Messages.Data.IText) {
                retVal = Transform((Interfaces.Messages.Data.IText)input);
            }

            else if (input is Interfaces.Messages.Data.IVideo) {
                retVal = Transform((Interfaces.Messages.Data.IVideo)input);
            }

            else if (input is Interfaces.Messages.Data.IAudio) {
                retVal = Transform((Interfaces.Messages.Data.IAudio)input);
            }

            if (retVal != null) {
                retVal.DataId = input.DataId;
                if (input.Coordinates != null) {
                    // Each coordinate of the data item goes through the same coordinate converter
                    // that is used for message-level coordinates.
                    retVal.Coordinates.AddRange(input.Coordinates.Select(x => Transform(x)));    
                }
                
                // Clearing first leaves StreamIndices exactly equal to the input's indices.
                retVal.StreamIndices.Clear();
                retVal.StreamIndices.AddRange(input.StreamIndices);
            }
            return retVal;
        }

        private static ProtocolBuffers.Data.Data Transform(Interfaces.Messages.Data.IText input) {
            var retVal = new ProtocolBuffers.Data.Data();
            retVal.Metadata = new Metadata();
            retVal.Metadata.Codec = new Codec();
            retVal.Metadata.Codec.MajorType = Codec.CodecType.TEXT;

            // Stores the text as UTF-16 in machine byte order, two bytes per char, by
            // block-copying the raw char array; on a little-endian machine "Hi" becomes the 4
            // bytes 48 00 69 00.
            var bytes = new byte[input.TextValue.Length*2];
            Buffer.BlockCopy(input.TextValue.ToCharArray(), 0, bytes, 0, bytes.Length);
            retVal.Buffer = bytes;

            return retVal;
        }

        private static ProtocolBuffers.Data.Data Transform(Interfaces.Messages.Data.IVideo input) {
            var retVal = new ProtocolBuffers.Data.Data();
            retVal.Metadata = new Metadata();
            retVal.Metadata.Codec = new Codec();
            retVal.Metadata.Codec.MajorType = Codec.CodecType.MEDIA;
            retVal.Metadata.Codec.MediaCodec = Codec.MediaCodecType.VIDEO;

            // The video payload nests as media properties (200) holding video properties (300);
            // Ladybug properties are added at 100 only when the codec is a Ladybug codec.
            retVal.Metadata.Codec.Properties = new CodecProperties();

            var mediaProps = TransformMediaCodecProperties(input);
            var videoProps = TransformVideoCodecProperties(input);

            Extensible.AppendValue(mediaProps, 300, videoProps);

            Extensible.AppendValue(retVal.Metadata.Codec.Properties, 200, mediaProps);

            if (input.VideoCodec is ILadybugVideoCodec) {
                var ladybugCodecProperties = TransformLadybugCodecProperties((ILadybugVideoCodec)input.VideoCodec);
                Extensible.AppendValue(retVal.Metadata.Codec.Properties, 100, ladybugCodecProperties);
            }

            retVal.Buffer = input.Data;

            return retVal;
        }

        /// <summary>
        /// Copies the Ladybug grid, format and resolution fields, casting the enums by their
        /// numeric value; the border and image info are built by their own constructors from the
        /// whole codec.
        /// </summary>
        private static LadybugCodecProperties TransformLadybugCodecProperties(ILadybugVideoCodec ladybugVideoCodec) {
            var props = new LadybugCodecProperties();
            props.Columns = ladybugVideoCodec.Columns;
            props.Rows = ladybugVideoCodec.Rows;
            props.FullRows = ladybugVideoCodec.FullRows;
            props.FullColumns = ladybugVideoCodec.FullColumns;
            props.DataFormat = (uint)ladybugVideoCodec.DataFormat;
            props.Stippled = ladybugVideoCodec.Stippled;
            props.StippledFormat = (LadybugCodecProperties.LadybugStippledFormat)ladybugVideoCodec.StippledFormat;
            props.Resolution = (uint)ladybugVideoCodec.Resolution;
            props.Border = new LadybugImageBorder(ladybugVideoCodec);
            props.ImageInfo = new LadybugImageInfo(ladybugVideoCodec);
            return props;
        }

        /// <summary>
        /// Marks the codec id as present. The cast assumes the SDK codec enum and MediaCodecId
        /// share numeric values.
        /// </summary>
        private static MediaCodecProperties TransformMediaCodecProperties(IVideo input) {
            var retVal = new MediaCodecProperties {
                CodecIdSpecified = true,
                CodecId = (MediaCodecProperties.MediaCodecId)input.VideoCodec.Codec
            };
            return retVal;
        }

        /// <summary>
        /// Copies the display and coded frame sizes and the key-frame flag; the pixel format is
        /// cast by numeric value.
        /// </summary>
        private static VideoCodecProperties TransformVideoCodecProperties(IVideo input) {
            var retVal = new VideoCodecProperties();
            retVal.Width = input.VideoCodec.Width;
            retVal.Height = input.VideoCodec.Height;
            retVal.IsKeyFrame = input.KeyFrame;
            retVal.CodedWidth = input.VideoCodec.CodedWidth;
            retVal.CodedHeight = input.VideoCodec.CodedHeight;
            retVal.IsKeyFrame = input.KeyFrame;
            retVal.PixelFormat = (VideoCodecProperties.PixelFormatType)input.VideoCodec.PixelFormat;

            return retVal;
        }

        /// <summary>
        /// Audio data gets the codec id, channel count and sample rate, with the audio properties
        /// at 400 inside the media properties at 200; no Ladybug properties are added.
        /// </summary>
        public static ProtocolBuffers.Data.Data Transform(IAudio input) {
            var retVal = new ProtocolBuffers.Data.Data();
            retVal.Metadata = new Metadata();
            retVal.Metadata.Codec = new Codec();
            retVal.Metadata.Codec.MajorType = Codec.CodecType.MEDIA;
            retVal.Metadata.Codec.MediaCodec = Codec.MediaCodecType.AUDIO;

            retVal.Metadata.Codec.Properties = new CodecProperties();

            var mediaProps = new MediaCodecProperties();
            mediaProps.CodecId = (MediaCodecProperties.MediaCodecId)input.AudioCodec.Codec;

            var audioProps = new AudioCodecProperties();
            audioProps.Channels = input.AudioCodec.Channels;
            audioProps.SampleRate = input.AudioCodec.SampleRate;

            Extensible.AppendValue(mediaProps, 400, audioProps);

            Extensible.AppendValue(retVal.Metadata.Codec.Properties, 200, mediaProps);

            retVal.Buffer = input.Data;

            return retVal;
        }
    }
}
