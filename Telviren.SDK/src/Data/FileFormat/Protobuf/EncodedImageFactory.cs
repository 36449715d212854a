/*
 * Converts one deserialized protobuf Data entry, together with its message coordinates, into an
 * IEncodedImage. The timestamp comes from the first Grabber-sourced Time coordinate, and the
 * optional stream-index strings are parsed as invariant-culture integers. The method then
 * dispatches on the media codec, and only VIDEO entries produce an image. A Ladybug raw codec ID
 * builds a LadybugImageCodec from extension field 100. MJPEG builds an EncodedImage with a
 * JPEGCodec, and any other codec builds an EncodedStreamImage whose VideoCodec comes from
 * extension field 300. Entries that are not video return null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Ladybug;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Telviren.SDK.ProtocolBuffers.Data;
using ProtoBuf;
using LadybugDataFormat = Telviren.SDK.Data.Types.LadybugDataFormat;
using LadybugImageInfo = Telviren.SDK.Decoding.Ladybug.LadybugImageInfo;
using LadybugResolution = Telviren.SDK.Data.Types.LadybugResolution;
using LadybugStippledFormat = Telviren.SDK.Decoding.Ladybug.LadybugStippledFormat;
using Time = Telviren.SDK.ProtocolBuffers.Coordinates.Time;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    public static class EncodedImageFactory
    {
        public static IEncodedImage TransformToEncodedImage(ProtocolBuffers.Data.Data data, IEnumerable<Coordinate> coordinates)
        {
            var times = coordinates.Values<Time>();
            // Time coordinates from any other source are ignored; only the first Grabber-sourced
            // one sets the image stamp.
            var time = times.FirstOrDefault(x => x.Source == Time.TimeSource.Grabber).ToDateTime();
            IEnumerable<int> streamIndices = null;
            if (data.StreamIndices != null)
            {
                // Select is lazy, so parsing happens only when the indices are enumerated; a
                // non-numeric entry throws FormatException then, not here. For example, "3"
                // becomes 3.
                streamIndices = data.StreamIndices.Select(x => int.Parse(x, CultureInfo.InvariantCulture));
            }

            // Stays null for every media codec other than VIDEO, and callers skip null results.
            IEncodedImage encodedImage = null;
            switch (data.Metadata.Codec.MediaCodec)
            {
                case ProtocolBuffers.Data.Codec.MediaCodecType.VIDEO:

                    // Extension field 200 of the codec properties holds the MediaCodecProperties,
                    // whose CodecId chooses the Ladybug or the stream path.
                    var codec = Extensible.GetValue<MediaCodecProperties>(data.Metadata.Codec.Properties, 200);
                    switch (codec.CodecId)
                    {
                        case MediaCodecProperties.MediaCodecId.CODEC_ID_LADYBUG_RAW:
                            // The Ladybug-specific properties come from a different extension
                            // field, 100, on the same codec properties.
                            encodedImage = ConstructEncodedLadybugImage(data.Buffer, time,
                                                                        Extensible.GetValue
                                                                            <LadybugCodecProperties>(
                                                                                data.Metadata.Codec.Properties, 100),
                                                                                streamIndices);
                            break;
                        // Covers MJPEG and all other video codec IDs; ConstructEncodedStreamImage
                        // separates MJPEG from the rest.
                        default: // Stream images
                            encodedImage = ConstructEncodedStreamImage(data, time, streamIndices);
                            break;
                    }
                    break;
            }

            return encodedImage;
        }

        private static IEncodedImage ConstructEncodedLadybugImage(byte[] data, DateTime stamp, LadybugCodecProperties codecProperties, IEnumerable<int> streamIndices)
        {
            // FullColumns and FullRows fall back to Columns and Rows when unspecified; for
            // example, with Columns = 1024 and no FullColumns, FullColumns becomes 1024. The enum
            // casts carry numeric values across from the protobuf enums to the SDK enums.
            var codec = new LadybugImageCodec
                            {
                                Columns = codecProperties.Columns,
                                DataFormat = (LadybugDataFormat) codecProperties.DataFormat,
                                Resolution = (LadybugResolution) codecProperties.Resolution,
                                Rows = codecProperties.Rows,
                                Stippled = codecProperties.Stippled,
                                StippledFormat = (LadybugStippledFormat) codecProperties.StippledFormat,
                                FullColumns =
                                    codecProperties.FullColumnsSpecified
                                        ? codecProperties.FullColumns
                                        : codecProperties.Columns,
                                FullRows =
                                    codecProperties.FullRowsSpecified ? codecProperties.FullRows : codecProperties.Rows,
                                ImageInfo = ConstructLadybugImageInfo(codecProperties.ImageInfo),
                                Border = ConstructLadybugBorder(codecProperties.Border)
                            };

            return new EncodedImage(data, stamp, codec, streamIndices);
        }

        /// <summary>
        /// Starts from a default border and copies each edge only when its Specified flag is set; a
        /// null input returns the default border unchanged.
        /// </summary>
        private static Decoding.Ladybug.LadybugImageBorder ConstructLadybugBorder(ProtocolBuffers.Data.LadybugImageBorder ladybugImageBorder)
        {
            var border = new Decoding.Ladybug.LadybugImageBorder();
            if (ladybugImageBorder != null)
            {
                // Needs cast to uint
                if (ladybugImageBorder.uiBottomRowsSpecified)
                {
                    border.uiBottomRows = (uint)ladybugImageBorder.uiBottomRows;
                }

                if (ladybugImageBorder.uiLeftColsSpecified)
                {
                    border.uiLeftCols = (uint)ladybugImageBorder.uiLeftCols;
                }

                if (ladybugImageBorder.uiRightColsSpecified)
                {
                    border.uiRightCols = (uint)ladybugImageBorder.uiRightCols;
                }

                if (ladybugImageBorder.uiTopRowsSpecified)
                {
                    border.uiTopRows = (uint)ladybugImageBorder.uiTopRows;
                }
            }
            return border;
        }

        /// <summary>
        /// Follows the same pattern as the border: fields not flagged as specified, or all fields
        /// when the input is null, keep the defaults of a new LadybugImageInfo.
        /// </summary>
        private static LadybugImageInfo ConstructLadybugImageInfo(ProtocolBuffers.Data.LadybugImageInfo ladybugImageInfo)
        {
            var info = new LadybugImageInfo();
            if (ladybugImageInfo != null)
            {
                if (ladybugImageInfo.ulBayerGainSpecified)
                {
                    info.ulBayerGain = ladybugImageInfo.ulBayerGain;
                }

                if (ladybugImageInfo.ulBayerMapSpecified)
                {
                    info.ulBayerMap = ladybugImageInfo.ulBayerMap;
                }

                if (ladybugImageInfo.ulBrightnessSpecified)
                {
                    info.ulBrightness = ladybugImageInfo.ulBrightness;
                }

                if (ladybugImageInfo.ulGammaSpecified)
                {
                    info.ulGamma = ladybugImageInfo.ulGamma;
                }

                if (ladybugImageInfo.ulSerialNumSpecified)
                {
                    info.ulSerialNum = ladybugImageInfo.ulSerialNum;
                }

                if (ladybugImageInfo.ulWhiteBalanceSpecified)
                {
                    info.ulWhiteBalance = ladybugImageInfo.ulWhiteBalance;
                }
            }

            return info;
        }

        private static IEncodedImage ConstructEncodedStreamImage(ProtocolBuffers.Data.Data data, DateTime time, IEnumerable<int> streamIndices)
        {
            // Reads the media properties again from field 200; the video properties sit nested
            // inside them at extension field 300.
            var mediaCodecProperties = Extensible.GetValue<MediaCodecProperties>(data.Metadata.Codec.Properties, 200);
            // Read before the branch, so it is fetched even for MJPEG, where only the else branch
            // uses it.
            var videoCodecProperties = Extensible.GetValue<VideoCodecProperties>(mediaCodecProperties, 300);

            // An MJPEG frame is wrapped as a plain EncodedImage with a JPEGCodec, and the width,
            // height and pixel format from the video properties are not used for it.
            if (mediaCodecProperties.CodecId == MediaCodecProperties.MediaCodecId.CODEC_ID_MJPEG)
            {
                return new EncodedImage(
                    data.Buffer,
                    time,
                    new JPEGCodec(),
                    streamIndices);
            }
            else
            {
                // Width, height, pixel format and codec ID are converted to int, which is the form
                // VideoCodec takes.
                var videoCodec = new VideoCodec
                                     {
                                         PixelFormat=(int)videoCodecProperties.PixelFormat,
                                         Height=(int)videoCodecProperties.Height,
                                         Width=(int)videoCodecProperties.Width,
                                         CodecID = (int) mediaCodecProperties.CodecId,
                                     };
                // The key-frame flag comes from the video properties and is passed through so the
                // decoder can tell whether the frame starts a decodable sequence.
                return new EncodedStreamImage(
                    data.Buffer,
                    time,
                    videoCodec,
                    0,
                    videoCodecProperties.IsKeyFrame,streamIndices);
            }
        }
    }
}
