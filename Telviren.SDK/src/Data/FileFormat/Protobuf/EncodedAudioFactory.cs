/*
 * Turns a protobuf data record and its coordinates into an IEncodedAudio, using the grabber time
 * coordinate as the stamp and parsing stream indices from strings with invariant culture. Only
 * records whose media codec type is AUDIO produce a result; any other type returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Codecs;
using ProtoBuf;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    public static class EncodedAudioFactory
    {
        public static IEncodedAudio TransformToEncodedAudio(ProtocolBuffers.Data.Data data, IEnumerable<Coordinate> coordinates)
        {
            var timeValues = coordinates.Values<ProtocolBuffers.Coordinates.Time>();
            var grabberStamp = timeValues.FirstOrDefault(x => x.Source == ProtocolBuffers.Coordinates.Time.TimeSource.Grabber).ToDateTime();

            IEnumerable<int> streamIndices = null;
            if (data.StreamIndices != null)
            {
                // Select is lazy, so a malformed index only throws FormatException when
                // ConstructEncodedAudio calls ToList.
                streamIndices = data.StreamIndices.Select(x => Int32.Parse(x, CultureInfo.InvariantCulture));
            }

            IEncodedAudio encodedAudio = null;
            var mediaCodecType = data.Metadata.Codec.MediaCodec;
            switch (mediaCodecType)
            {
                case ProtocolBuffers.Data.Codec.MediaCodecType.AUDIO:
                    encodedAudio = ConstructEncodedAudio(data, grabberStamp, streamIndices);
                    break;
            }
            return encodedAudio;
        }

        private static IEncodedAudio ConstructEncodedAudio(ProtocolBuffers.Data.Data data, DateTime grabberStamp, IEnumerable<int> streamIndices)
        {
            // Media codec properties come from extension field 200 of the codec properties, and
            // audio properties from extension field 400 of those.
            var mediaCodecProperties = Extensible.GetValue<ProtocolBuffers.Data.MediaCodecProperties>(data.Metadata.Codec.Properties, 200);
            var audioCodecProperties = Extensible.GetValue<ProtocolBuffers.Data.AudioCodecProperties>(mediaCodecProperties, 400);
            return new EncodedAudio
            {
                Codec = new AudioCodec(MapCodecId(mediaCodecProperties.CodecId), audioCodecProperties.Channels, audioCodecProperties.SampleRate),
                Data = data.Buffer,
                GrabberStamp = grabberStamp,
                StreamIndices = streamIndices.ToList(),
            };
        }

        /// <summary>
        /// Casts by numeric value, so each MediaCodecId must share its number with the matching
        /// AudioCodecType member.
        /// </summary>
        private static Decoding.Interfaces.Media.AudioCodecType MapCodecId(ProtocolBuffers.Data.MediaCodecProperties.MediaCodecId mediaCodecId)
        {
            return (Decoding.Interfaces.Media.AudioCodecType)mediaCodecId;
        }
    }
}
