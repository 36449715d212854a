namespace Telviren.SDK.ProtocolBuffers.Data {
    using ProtoBuf;
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Codec of a media data block, carried as extension 200 of CodecProperties; the video
    /// properties follow as its extension 300 and the audio properties as its extension 400.
    /// </summary>
    [global::System.Serializable()]
    [global::ProtoBuf.ProtoContract(Name="MediaCodecProperties")]
    public class MediaCodecProperties : global::ProtoBuf.IExtensible {
        private MediaCodecProperties.MediaCodecId? _CodecId;

        /// <summary>
        /// FFmpeg's codec numbers, the same as VideoCodecType and AudioCodecType, so they convert
        /// by a cast; every number passes through unchanged, named here or not.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name="MediaCodecId")]
        public enum MediaCodecId {

            /// <summary>
            /// Each image is a whole JPEG file.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name="CODEC_ID_MJPEG", Value=7)]
            CODEC_ID_MJPEG = 7,
            Jpeg = CODEC_ID_MJPEG,

            /// <summary>
            /// Uncompressed pixels in the recorded pixel format.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name="AV_CODEC_ID_RAWVIDEO", Value=13)]
            AV_CODEC_ID_RAWVIDEO = 13,
            Raw = AV_CODEC_ID_RAWVIDEO,

            [global::ProtoBuf.ProtoEnum(Name="Tiff", Value=96)]
            Tiff = 96,

            /// <summary>
            /// Raw Ladybug panoramic images, whose layout is in extension 100 of CodecProperties;
            /// a number outside FFmpeg's codecs.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name="CODEC_ID_LADYBUG_RAW", Value=0x20000)]
            CODEC_ID_LADYBUG_RAW = 0x20000,
        }

        [global::ProtoBuf.ProtoMember(201, IsRequired=false, Name="CodecId", DataFormat=global::ProtoBuf.DataFormat.TwosComplement)]
        public MediaCodecProperties.MediaCodecId CodecId {
            // Unset reads as 0, FFmpeg's "no codec"; CodecIdSpecified tells it apart.
            get { return this._CodecId ?? default(MediaCodecProperties.MediaCodecId); }
            set { this._CodecId = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool CodecIdSpecified {
            get { return this._CodecId != null; }
            set { if (value == (this._CodecId == null)) this._CodecId = value ? this.CodecId : null; }
        }

        private bool ShouldSerializeCodecId() { return CodecIdSpecified; }
        private void ResetCodecId() { CodecIdSpecified = false; }

        /// <summary>
        /// Holds the extensions 300 and 400 as well as fields this class does not declare.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
