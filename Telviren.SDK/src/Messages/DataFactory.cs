/*
 * Converts protocol-buffer Data messages into SDK data objects. Transform picks text, media or raw
 * data from the codec's major type, then attaches converted coordinates and attributes and copies
 * the stream indices. GetMedia splits media into video and audio, reading codec details from
 * nested protobuf-net extension fields. Small Transform helpers cast the codec and pixel-format
 * enumerations numerically. A second Transform builds CoordinateData from an index entry's
 * coordinates alone.
 */
using System;
using System.Linq;
using Telviren.SDK.Decoding.Interfaces.Media;
using ProtoBuf;
using Telviren.SDK.Interfaces.Messages.Attributes;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;
using Telviren.SDK.Interfaces.Messages.Types;
using Telviren.SDK.Messages.Coordinates;
using Telviren.SDK.Messages.Data;
using Telviren.SDK.Messages.Media;
using Telviren.SDK.Messages.Types;
using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Telviren.SDK.ProtocolBuffers.Data;
using Telviren.SDK.ProtocolBuffers.Attributes;
using Telviren.SDK.Decoding.Codecs;
using Coordinate = Telviren.SDK.ProtocolBuffers.Coordinates.Coordinate;
using Attribute = Telviren.SDK.ProtocolBuffers.Attributes.Attribute;

namespace Telviren.SDK.Messages {
    /// <summary>
    /// Creates Data.
    /// </summary>
    public static class DataFactory
    {
        public static IData Transform(ProtocolBuffers.Data.Data input) {
            IData retval = null;
            // Without Metadata no data object is built, and the method returns null.
            if (input.Metadata != null) {
                //choose Data-type
                switch (input.Metadata.Codec.MajorType) {
                    case Codec.CodecType.MEDIA:
                        retval = GetMedia(input);
                        break;
                    case Codec.CodecType.TEXT:
                        retval = GetText(input);
                        break;
                    case Codec.CodecType.UNKNOWN_CODECTYPE:
                        // Unknown codec types keep the payload as raw bytes.
                        retval = new RawData(input.Buffer);
                        break;
                }

                // Coordinates and attributes that their factories cannot convert come back as null
                // and are dropped rather than added.
                if (retval != null) {
                    //attach and convert Coordinates
                    foreach (Coordinate coordinate in input.Coordinates) {
                        ICoordinate c = CoordinateFactory.Transform(coordinate);
                        if (c!=null) {
                            retval.Coordinates.Add(c);
                        }
                    }
                    //attach Attributes
                    foreach (Attribute attribute in input.Attributes) {
                        IAttribute a = AttributeFactory.Transform(attribute);
                        if (a != null) {
				            retval.Attributes.Add(a);
                        }	                  
                    }

                }
            }

            // Stream indices are copied only when a data object was built and its list exists.
            if (retval != null && retval.StreamIndices != null)
            {
              //Copy Stream-Information for this data.
              foreach (var streamIndice in input.StreamIndices)
              {
                retval.StreamIndices.Add(streamIndice);
              }
            }

            return retval;
        }

        private static IText GetText(ProtocolBuffers.Data.Data input) {
            IRational timebase = null;
            // TimeBase is optional; without it the text gets a null timebase.
            if (input.Metadata.TimeBase!=null) {
                timebase = new Types.Rational(input.Metadata.TimeBase.numerator, input.Metadata.TimeBase.denominator);
            }
            // An unspecified buffer becomes an empty array and an unspecified DataId an empty
            // string, so Text receives neither as unset.
            var buffer = (input.BufferSpecified) ? input.Buffer : new byte[0];
            var dataId = string.Empty;
            if (input.DataIdSpecified) {
                dataId = input.DataId;
            }
            return new Text(dataId, timebase, buffer);
        }
        private static IMedia GetMedia(ProtocolBuffers.Data.Data input)
        {
            IMedia retval = null;
            IRational timebase = null;
            if (input.Metadata.TimeBase!=null) {
                timebase = new Types.Rational(input.Metadata.TimeBase.numerator, input.Metadata.TimeBase.denominator);
            }
            // The media codec kind decides between video and audio; the shared media codec
            // properties live in extension field 200 of Codec.Properties.
            switch (input.Metadata.Codec.MediaCodec) {
                case Codec.MediaCodecType.VIDEO: {
                    MediaCodecProperties mcdp = Extensible.GetValue<MediaCodecProperties>(input.Metadata.Codec.Properties, 200);
				    retval = GetVideo(input, timebase, mcdp);
                    break;
                }
                case Codec.MediaCodecType.AUDIO:
                {
                    MediaCodecProperties mcdp = Extensible.GetValue<MediaCodecProperties>(input.Metadata.Codec.Properties, 200);
                    // Audio-specific properties sit one level deeper, in extension field 400 of
                    // the media codec properties.
                    AudioCodecProperties acdp = Extensible.GetValue<AudioCodecProperties>(mcdp, 400);
                  // The computed timebase is not passed to the audio object; channels and sample
                  // rate come from the audio properties.
                  retval = new Data.Audio(input.DataId, input.Buffer, new AudioCodec(TransformAudio(mcdp.CodecId), acdp.Channels, acdp.SampleRate));
                    break;
                }
            }
            return retval;
        }
        private static IMedia GetVideo(ProtocolBuffers.Data.Data input, IRational timebase, MediaCodecProperties mcdp)
        {
            IMedia retval = null;
            // Video properties come from extension field 300 of the media codec properties and
            // supply the key-frame flag and the frame sizes.
            VideoCodecProperties vcdp = Extensible.GetValue<VideoCodecProperties>(mcdp, 300);

		    switch (mcdp.CodecId) {
		    // Ladybug raw video gets a dedicated codec, built from the video properties plus
		    // Ladybug properties read from extension field 100 of Codec.Properties.
		    case MediaCodecProperties.MediaCodecId.CODEC_ID_LADYBUG_RAW:
			    {
				    LadybugCodecProperties ldp = Extensible.GetValue<LadybugCodecProperties>(input.Metadata.Codec.Properties, 100);
					retval = new Data.Video(input.DataId, input.Buffer, timebase, vcdp.IsKeyFrame, new LadybugVideoCodec(vcdp, ldp));
				    break;
			    }
		    default:
				    // Every other codec id is cast to VideoCodecType, and the pixel format, width,
				    // height and coded sizes are passed individually.
				    retval = new Data.Video(input.DataId, input.Buffer, timebase, vcdp.IsKeyFrame, TransformVideo(mcdp.CodecId), Transform(vcdp.PixelFormat), vcdp.Width, vcdp.Height, vcdp.CodedWidth, vcdp.CodedHeight);
				    break;
		    }

		    return retval;
        }
                
        /// <summary>
        /// A codec id with no matching VideoCodecType member passes through as an unnamed value.
        /// </summary>
        private static VideoCodecType TransformVideo(MediaCodecProperties.MediaCodecId codecId)
        {
            // The MediaCodecId enum has the same numeric values as VideoCodecType
            return (VideoCodecType)codecId;
        }
        
        private static AudioCodecType TransformAudio(MediaCodecProperties.MediaCodecId codecId)
        {
            // The MediaCodecId enum has the same numeric values as AudioCodecType
            return (AudioCodecType)codecId;
        }

        /// <summary>
        /// Used only by GetVideo.
        /// </summary>
        private static PixelFormatType Transform(VideoCodecProperties.PixelFormatType pixelformat)
        {
            // The PixelFormatType has the same numeric values in both enums.
            return (PixelFormatType)pixelformat;
        }

        /// <summary>
        /// Builds CoordinateData with coordinates only; no attributes, stream indices or payload
        /// are set.
        /// </summary>
        internal static IData Transform(IndexEntryDataCoordinates dataCoordinate)
        {
            var retval = new CoordinateData();
            // Coordinates are converted in their original order through
            // CoordinateFactory.Transform.
            var coordinates = dataCoordinate.Coordinates.Select(x => CoordinateFactory.Transform(x)).ToList();

            if (coordinates != null)
            {
                foreach (var coordinate in coordinates)
                {
                    retval.Coordinates.Add(coordinate);
                }
            }

            return retval;
        }
    }
}
