/*
 * Holds the settings of one media codec as a record that both protobuf-net and .NET can serialize,
 * and exposes them through IStreamCodec and IImageCodec. Each setting lives in a lowercase
 * auto-property with a ProtoMember number. The constructor gives the settings it assigns a "not
 * set" value. PascalCase accessors at the end wrap these fields and turn the enum ones into plain
 * ints.
 */
using System;
using ProtoBuf;
using Telviren.SDK.Decoding.Interfaces.Codecs;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Data.Types
{
    [Serializable]
    [ProtoContract]
    public class Codec : IStreamCodec, IImageCodec 
    {
        /// <summary>
        /// The ProtoMember numbers 1 to 15 are the wire tags. Changing or reusing one makes data
        /// serialized earlier decode into the wrong field.
        /// </summary>
        [ProtoMember(1)]
        public Guid guid { get; set; }

        [ProtoMember(2)]
        public CodecID    codecID { get; set; }

        [ProtoMember(3)]
        public CodecType  codecType { get; set; }

        [ProtoMember(4)]
        public int        bitRate { get; set; }

        [ProtoMember(5)]
        public int        width { get; set; }

        [ProtoMember(6)]
        public int        height { get; set; }

        [ProtoMember(7)]
        public int        gopSize { get; set; }

        [ProtoMember(8)]
        public Rational   rational { get; set; }

        [ProtoMember(9)]
        public PixelFormat pixelFormat { get; set; }

        [ProtoMember(10)]
        public byte[]      extradata { get; set; }

        [ProtoMember(11)]
        public int        codecTag { get; set; }

        [ProtoMember(12)]
        public int        idctAlgo { get; set; }

        [ProtoMember(13)]
        public int        streamCodecTag { get; set; }

        [ProtoMember(14)]
        public int        codedWidth { get; set; }

        [ProtoMember(15)]
        public int        codedHeight { get; set; }

        /// <summary>
        /// Every int field starts at -1 to mean "not set", because 0 can be a real tag or size.
        /// guid and pixelFormat are not assigned here and keep their type defaults.
        /// </summary>
        public Codec()
        {
            // Qualified in full so it names the enum type, because the class also declares an int
            // property called CodecID.
            this.codecID = Telviren.SDK.Data.Types.CodecID.CODEC_ID_NONE;
            this.bitRate = -1;
            this.codecType = CodecType.AVMEDIA_TYPE_UNKNOWN;
            this.codecTag = -1;
            this.codedHeight = -1;
            this.codedWidth = -1;

            this.extradata   = null; 
            this.gopSize     = -1;
            this.height      = -1;
            this.idctAlgo    = -1;
            this.width       = -1;
            this.streamCodecTag = -1;

            // rational starts as a new Rational instead of null, so ToString can call
            // rational.ToString() without a null check.
            this.rational = new Rational();
        }
        
        /// <summary>
        /// Writes one "label : value" line per field. For example, a new Codec prints "Bitrate :
        /// -1" and "ExtraData : null". codedWidth, guid and pixelFormat are left out.
        /// </summary>
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            
            builder.Append("CodecID : "); 
            builder.AppendLine(codecID.ToString());
                
            builder.Append("Bitrate : "); 
            builder.AppendLine(bitRate.ToString());
                
            builder.Append("CodecType : "); 
            builder.AppendLine(codecType.ToString());
            
            builder.Append("CodecTag : "); 
            builder.AppendLine(codecTag.ToString());
            
            builder.Append("CodedHeight : "); 
            builder.AppendLine(codedHeight.ToString());
            
            builder.Append("ExtraData : "); 
            builder.AppendLine(extradata == null ? "null" : "filled");

            
            builder.Append("GOPSize: "); 
            builder.AppendLine(gopSize.ToString());
            
            builder.Append("IDCTAlgo : "); 
            builder.AppendLine(idctAlgo.ToString());
            
            builder.Append("Height : "); 
            builder.AppendLine(height.ToString());
            
            builder.Append("width : "); 
            builder.AppendLine(width.ToString());
            
            builder.Append("streamCodecTag : ");
            builder.AppendLine(this.streamCodecTag.ToString());
            
            builder.Append("rational : "); 
            builder.AppendLine(rational.ToString());
            
            return builder.ToString();
        }

        #region SETTER/GETTER
        /// <summary>
        /// Exposes codecID as an int in both directions. The setter casts any int to the enum
        /// without checking that it names a defined member.
        /// </summary>
        public int CodecID
        {
            get { return (int)this.codecID; }
            set { this.codecID = (CodecID)value; }
        }

        /// <summary>
        /// Width is the only wrapper other than CodecID with a setter. The others are read-only,
        /// and PixelFormat returns the enum's int value.
        /// </summary>
        public int Width { get { return this.width; } set { this.width = value; } }
        public int Height { get { return this.height; } }
        public int PixelFormat { get { return (int)this.pixelFormat; } }
        public byte[] Extradata { get { return this.extradata; } }
        public int CodecTag { get { return this.codecTag; } }
        public int IdctAlgo { get { return this.idctAlgo; } }
        public int StreamCodecTag { get { return this.streamCodecTag; } }
        public int CodedWidth { get { return this.codedWidth; } }
        public int CodedHeight { get { return this.codedHeight; } }
        #endregion
    }
}
