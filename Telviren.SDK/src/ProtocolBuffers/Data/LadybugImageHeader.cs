/*
 * Defines a protobuf-net message for an image header that carries environmental readings, three
 * sensor triplets and an adjustment flag. Each optional scalar is kept in a nullable backing
 * field, so an unset value can be told apart from a zero or false one. The paired Specified,
 * ShouldSerialize and Reset members let serializers skip unset scalars. Unknown fields read from
 * the wire are kept in an extension object so they can be written back out.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Xml;
using System.Xml.Serialization;
using IEnumerable = System.Collections.IEnumerable;
using ProtoBuf.Meta;

namespace Telviren.SDK.ProtocolBuffers.Data
{
	/// <summary>
	/// The contract name and the ProtoMember tag numbers 1 to 7 define the wire format, so changing
	/// a tag breaks compatibility with data already written.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LadybugImageHeader")]
	public class LadybugImageHeader : global::ProtoBuf.IExtensible
	{
		public LadybugImageHeader() {}
		
		/// <summary>
		/// A null value means the field was never set. The getter then reports 0, which cannot be
		/// told apart from a real zero without checking uiTemperatureSpecified.
		/// </summary>
		private uint? _uiTemperature;
		/// <summary>
		/// With TwosComplement the value is written as a plain varint, so small readings take fewer
		/// bytes than a fixed 32-bit field.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"uiTemperature", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint uiTemperature
		{
			get { return _uiTemperature ?? default(uint); }
			set { _uiTemperature = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
		public bool uiTemperatureSpecified
		{
			get { return _uiTemperature != null; }
			// The assignment runs only when the requested state differs from the current one.
			// Setting true on an unset field stores 0; setting false on a field holding 25 clears
			// it. Setting true on 25 leaves 25 unchanged.
			set { if (value == (_uiTemperature == null)) _uiTemperature = value ? this.uiTemperature : null; }
		}
        /// <summary>
        /// Serializers that follow the ShouldSerialize/Reset naming pattern call these members, so
        /// unset values are left out of the output instead of being written as 0.
        /// </summary>
        private bool ShouldSerializeuiTemperature() { return uiTemperatureSpecified; }
        private void ResetuiTemperature() { uiTemperatureSpecified = false; }

		private uint? _uiHumidity;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"uiHumidity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint uiHumidity
		{
			get { return _uiHumidity ?? default(uint); }
			set { _uiHumidity = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
		public bool uiHumiditySpecified
		{
			get { return _uiHumidity != null; }
			set { if (value == (_uiHumidity == null)) _uiHumidity = value ? this.uiHumidity : null; }
		}
        private bool ShouldSerializeuiHumidity() { return uiHumiditySpecified; }
        private void ResetuiHumidity() { uiHumiditySpecified = false; }

		private uint? _uiAirPressure;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"uiAirPressure", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint uiAirPressure
		{
			get { return _uiAirPressure ?? default(uint); }
			set { _uiAirPressure = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
		public bool uiAirPressureSpecified
		{
			get { return _uiAirPressure != null; }
			set { if (value == (_uiAirPressure == null)) _uiAirPressure = value ? this.uiAirPressure : null; }
		}
        private bool ShouldSerializeuiAirPressure() { return uiAirPressureSpecified; }
        private void ResetuiAirPressure() { uiAirPressureSpecified = false; }

		/// <summary>
		/// A null triplet is treated as absent, and DefaultValue(null) keeps it out of the output.
		/// The same holds for accelerometer and gyroscope.
		/// </summary>
		private LadybugTriplet _compass = null;
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"compass", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public LadybugTriplet compass
		{
			get { return _compass; }
			set { _compass = value; }
		}

		private LadybugTriplet _accelerometer = null;
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"accelerometer", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public LadybugTriplet accelerometer
		{
			get { return _accelerometer; }
			set { _accelerometer = value; }
		}

		private LadybugTriplet _gyroscope = null;
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"gyroscope", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public LadybugTriplet gyroscope
		{
			get { return _gyroscope; }
			set { _gyroscope = value; }
		}

		private bool? _needSoftwareAdjustment;
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"needSoftwareAdjustment", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool needSoftwareAdjustment
		{
			get { return _needSoftwareAdjustment ?? default(bool); }
			set { _needSoftwareAdjustment = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
		public bool needSoftwareAdjustmentSpecified
		{
			get { return _needSoftwareAdjustment != null; }
			// This follows the same toggle rule as the other Specified setters: turning it on
			// while unset stores false.
			set { if (value == (_needSoftwareAdjustment == null)) _needSoftwareAdjustment = value ? this.needSoftwareAdjustment : null; }
		}
        private bool ShouldSerializeneedSoftwareAdjustment() { return needSoftwareAdjustmentSpecified; }
        private void ResetneedSoftwareAdjustment() { needSoftwareAdjustmentSpecified = false; }
		/// <summary>
		/// Holds fields whose tags this class does not declare. It is created only when
		/// createIfMissing is true, so a message with no unknown fields never allocates it.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
