/*
 * Audio codec properties message serialized by protobuf-net, with two optional unsigned fields
 * under tags 401 and 402. Each field has a nullable backing value, so absent differs from 0. Each
 * also follows the Specified/ShouldSerialize/Reset pattern, which leaves an unset field out of the
 * output.
 */
using ProtoBuf;
using System;
using System.ComponentModel;using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Telviren.SDK.ProtocolBuffers.Data;

namespace Telviren.SDK.ProtocolBuffers.Data
{
	[global::System.Serializable, ProtoContract(Name=@"AudioCodecProperties")]
	public class AudioCodecProperties : IExtensible
	{
		private uint? _SampleRate;
		private uint? _Channels;
		private IExtension extensionObject;
        public AudioCodecProperties() { }

        [ProtoMember(401, IsRequired = false, Name=@"SampleRate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint SampleRate
		{
			// Returns 0 when the field is absent.
			get { return _SampleRate ?? default(uint); }
			set { _SampleRate = value; }
		}
        
		[Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool SampleRateSpecified
		{
			get { return _SampleRate != null; }
			set
            {
                // Changes presence only when it differs from the current state. Turning it on
                // while absent stores 0.
                if (value == (_SampleRate == null))
                {
                    _SampleRate = value ? SampleRate : null;
                }
            }
		}

		/// <summary>
		/// protobuf-net finds this method by name and writes tag 401 only when it returns true.
		/// </summary>
		private bool ShouldSerializeSampleRate()
		{
			return SampleRateSpecified;
		}
		private void ResetSampleRate()
		{
			SampleRateSpecified = false;
		}

        /// <summary>
        /// Same optional-field pattern as SampleRate, under tag 402.
        /// </summary>
        [ProtoMember(402, IsRequired = false, Name=@"Channels", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint Channels
		{
			get { return _Channels ?? default(uint); }
			set { _Channels = value; }
		}

		[Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool ChannelsSpecified
		{
			get { return _Channels != null; }
			set
            {
                if (value == (_Channels == null))
                {
                    _Channels = value ? Channels : null;
                }
            }
		}

		private bool ShouldSerializeChannels()
		{
			return ChannelsSpecified;
		}
		private void ResetChannels()
		{
			ChannelsSpecified = false;
		}
		/// <summary>
		/// Holds fields read from the wire that this class does not declare, so they are written
		/// out again on re-serialization.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
