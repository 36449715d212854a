/*
 * Defines the protobuf-net Codec message: a required MajorType, three optional enum fields
 * numbered 21 to 23, and an optional nested CodecProperties message at 30. The optional enums use
 * nullable backing fields with the Specified, ShouldSerialize and Reset pattern, so protobuf-net
 * writes one only while its backing field is non-null. Properties is written only when its
 * reference is non-null. Because every enum here starts at 1, an unset enum getter falls back to
 * its UNKNOWN member, not to 0.
 */
using ProtoBuf;
using System;
using System.ComponentModel;using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Telviren.SDK.ProtocolBuffers.Data;

namespace Telviren.SDK.ProtocolBuffers.Data
{
	/// <summary>
	/// Only MajorType is required. Which of MediaCodec, TextEncoding or NumericCodec is meaningful
	/// follows from MajorType, but nothing here enforces that.
	/// </summary>
	[global::System.Serializable, ProtoContract(Name=@"Codec")]
	public class Codec : IExtensible
	{
		/// <summary>
		/// Not nullable and with no Specified flag, because MajorType is required. A Codec whose
		/// MajorType is never assigned still writes a value, 0.
		/// </summary>
		private Codec.CodecType _MajorType;
		private Codec.MediaCodecType? _MediaCodec;
		private Codec.TextEncodingType? _TextEncoding;
		private Codec.NumericEncodingType? _NumericCodec;
		/// <summary>
		/// A reference field, so null alone marks absence and no Specified flag is needed.
		/// </summary>
		private CodecProperties _Properties;
		private IExtension extensionObject;
        public Codec() { }

        [ProtoMember(1, IsRequired = true, Name=@"MajorType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public Codec.CodecType MajorType
		{
			get { return _MajorType; }
			set { _MajorType = value; }
		}
        
        [ProtoMember(21, IsRequired = false, Name=@"MediaCodec", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public Codec.MediaCodecType MediaCodec
		{
			// When unset this returns UNKNOWN_MEDIACODECTYPE (1), not 0, because every enum in
			// this message starts at 1.
			get { return _MediaCodec ?? Codec.MediaCodecType.UNKNOWN_MEDIACODECTYPE; }
			// Any assigned value, UNKNOWN_MEDIACODECTYPE included, marks the field present and
			// gets it written.
			set { _MediaCodec = value; }
		}
        
        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool MediaCodecSpecified
		{
			get { return _MediaCodec != null; }
			set
            {
                if (value == (_MediaCodec == null))
                {
                    // Turning this on when it is unset stores UNKNOWN_MEDIACODECTYPE as an
                    // explicit value.
                    _MediaCodec = value ? MediaCodec : null;
                }
            }
		}

		private bool ShouldSerializeMediaCodec()
		{
			// Returns false while the backing field is null, so protobuf-net leaves field 21 out.
			return MediaCodecSpecified;
		}
		private void ResetMediaCodec()
		{
			MediaCodecSpecified = false;
		}

        [ProtoMember(22, IsRequired = false, Name=@"TextEncoding", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public Codec.TextEncodingType TextEncoding
		{
			// Unset reads as UNKNOWN_TEXTENCODINGTYPE (1); use TextEncodingSpecified to tell that
			// apart from an explicit UNKNOWN.
			get { return _TextEncoding ?? Codec.TextEncodingType.UNKNOWN_TEXTENCODINGTYPE; }
			set { _TextEncoding = value; }
		}
        
        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool TextEncodingSpecified
		{
			get { return _TextEncoding != null; }
			set
            {
                if (value == (_TextEncoding == null))
                {
                    _TextEncoding = value ? TextEncoding : null;
                }
            }
		}

		private bool ShouldSerializeTextEncoding()
		{
			return TextEncodingSpecified;
		}
		private void ResetTextEncoding()
		{
			TextEncodingSpecified = false;
		}

        [ProtoMember(23, IsRequired = false, Name=@"NumericCodec", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public Codec.NumericEncodingType NumericCodec
		{
			// Unset reads as UNKNOWN_NUMERICENCODINGTYPE (1), the same fallback as the other two
			// enum fields.
			get { return _NumericCodec ?? Codec.NumericEncodingType.UNKNOWN_NUMERICENCODINGTYPE; }
			set { _NumericCodec = value; }
		}
        
		[Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool NumericCodecSpecified
		{
			get { return _NumericCodec != null; }
			set
            {
                if (value == (_NumericCodec == null))
                {
                    // With NumericCodec already set to INT16, setting the flag to true skips the
                    // branch and keeps INT16, while setting it to false clears it.
                    _NumericCodec = value ? NumericCodec : null;
                }
            }
		}

		private bool ShouldSerializeNumericCodec()
		{
			return NumericCodecSpecified;
		}
		private void ResetNumericCodec()
		{
			NumericCodecSpecified = false;
		}

		/// <summary>
		/// A null reference means the field is absent, so it is not written.
		/// </summary>
		[ProtoMember(30, IsRequired = false, Name=@"Properties", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[DefaultValue(null)]
		public CodecProperties Properties
		{
			// Returns the stored instance itself, so changes made through it are changes to this
			// Codec's properties.
			get { return _Properties; }
			set { _Properties = value; }
		}

		/// <summary>
		/// Unknown fields read into this message are kept here and written back out.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }


        /// <summary>
        /// There is no 0 member; a default Codec has MajorType 0, which matches no named value.
        /// </summary>
        [ProtoContract(Name=@"CodecType")]
		public enum CodecType
		{
			
			[ProtoEnum(Name=@"UNKNOWN_CODECTYPE", Value=1)]
			UNKNOWN_CODECTYPE = 1,
			
			[ProtoEnum(Name=@"TEXT", Value=2)]
			TEXT = 2,
			
			[ProtoEnum(Name=@"MEDIA", Value=3)]
			MEDIA = 3,
			
			[ProtoEnum(Name=@"NUMERIC", Value=4)]
			NUMERIC = 4
		}

        [ProtoContract(Name=@"MediaCodecType")]
		public enum MediaCodecType
		{
			
			/// <summary>
			/// An unset MediaCodec getter returns this member, so it also stands for the absent
			/// value.
			/// </summary>
			[ProtoEnum(Name=@"UNKNOWN_MEDIACODECTYPE", Value=1)]
			UNKNOWN_MEDIACODECTYPE = 1,
			
			[ProtoEnum(Name=@"VIDEO", Value=2)]
			VIDEO = 2,
			
			[ProtoEnum(Name=@"AUDIO", Value=3)]
			AUDIO = 3,
			
			[ProtoEnum(Name=@"DATA", Value=4)]
			DATA = 4,
			
			[ProtoEnum(Name=@"SUBTITLE", Value=5)]
			SUBTITLE = 5,
			
			[ProtoEnum(Name=@"ATTACHMENT", Value=6)]
			ATTACHMENT = 6,
			
			/// <summary>
			/// Wire values are fixed; add new members only after the existing ones.
			/// </summary>
			[ProtoEnum(Name=@"NB", Value=7)]
			NB = 7
		}

        [ProtoContract(Name=@"NumericEncodingType")]
		public enum NumericEncodingType
		{
			
			/// <summary>
			/// Numbering starts at 1, as in the other enums here; keep all existing values
			/// unchanged.
			/// </summary>
			[ProtoEnum(Name=@"UNKNOWN_NUMERICENCODINGTYPE", Value=1)]
			UNKNOWN_NUMERICENCODINGTYPE = 1,
			
			/// <summary>
			/// Signed and unsigned members alternate by width, for example INT16 is 4 and UINT16 is
			/// 5, up to UINT64 at 9. FLOAT and DOUBLE follow at 10 and 11.
			/// </summary>
			[ProtoEnum(Name=@"INT8", Value=2)]
			INT8 = 2,
			
			[ProtoEnum(Name=@"UINT8", Value=3)]
			UINT8 = 3,
			
			[ProtoEnum(Name=@"INT16", Value=4)]
			INT16 = 4,
			
			[ProtoEnum(Name=@"UINT16", Value=5)]
			UINT16 = 5,
			
			[ProtoEnum(Name=@"INT32", Value=6)]
			INT32 = 6,
			
			[ProtoEnum(Name=@"UINT32", Value=7)]
			UINT32 = 7,
			
			[ProtoEnum(Name=@"INT64", Value=8)]
			INT64 = 8,
			
			[ProtoEnum(Name=@"UINT64", Value=9)]
			UINT64 = 9,
			
			[ProtoEnum(Name=@"FLOAT", Value=10)]
			FLOAT = 10,
			
			[ProtoEnum(Name=@"DOUBLE", Value=11)]
			DOUBLE = 11
		}

        [ProtoContract(Name=@"TextEncodingType")]
		public enum TextEncodingType
		{
			
			/// <summary>
			/// There are only two members, and an unset TextEncoding getter returns this one.
			/// </summary>
			[ProtoEnum(Name=@"UNKNOWN_TEXTENCODINGTYPE", Value=1)]
			UNKNOWN_TEXTENCODINGTYPE = 1,
			
			[ProtoEnum(Name=@"ASCII", Value=2)]
			ASCII = 2
		}
	
	}
	
}
