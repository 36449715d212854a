/*
 * Describes one discovered system with a protobuf contract whose scalar fields are all optional.
 * Each field sits in a nullable backing field, the getter substitutes a default when it is null,
 * and a paired Specified flag with ShouldSerialize and Reset methods shows whether a value was
 * ever set. Only set fields are written, so an unset name and one set to the empty string read the
 * same through name but differ on the wire. Services repeat at tag 2, and lists of these messages
 * travel inside DiscoveredSystemEventMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Discovery
{
	[Serializable]
	[ProtoContract(Name="DiscoveredSystemMessage")]
	public class DiscoveredSystemMessage : IExtensible
	{
		[ProtoContract(Name="SystemType")]
		public enum SystemType
		{
			[ProtoEnum(Name = @"SystemV1", Value = 0)]
			SystemV1 = 0,
			
			[ProtoEnum(Name = @"SystemV2", Value = 1)]
			SystemV2 = 1,

			/// <summary>
			/// Only the numbers given here go on the wire, not declaration positions; no member
			/// uses 2.
			/// </summary>
			[ProtoEnum(Name = @"NetClient", Value = 3)]
			NetClient = 3
		}
		
		private SystemType? _system;
		
		[ProtoMember(1, IsRequired = false, Name="system", DataFormat = DataFormat.TwosComplement)]
		public SystemType system
		{
			// Unset reads as SystemV1, the zero value, while systemSpecified stays false, so the
			// getter alone cannot tell an explicit SystemV1 from no value.
			get { return this._system ?? SystemType.SystemV1; }
			set { this._system = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		[global::System.ComponentModel.Browsable(false)]
		public bool systemSpecified
		{
			get { return this._system != null; }
			// Changes state only when the flag disagrees with the field. True on an unset field
			// stores the current getter result, here SystemV1, so the field becomes set to the
			// default. False on a set field clears it to null. Any other call does nothing.
			set { if (value == (this._system == null)) this._system = value ? this.system : null; }
		}
		
		/// <summary>
		/// protobuf-net calls this to decide whether tag 1 is written, so an unset system never
		/// reaches the wire.
		/// </summary>
		private bool ShouldSerializesystem() {
			return systemSpecified;
		}
		private void Resetsystem() {
			systemSpecified = false;
		}
		private readonly List<Service> _services = new List<Service>();
		
		[ProtoMember(2, Name="services", DataFormat = DataFormat.Default)]
		public List<Service> services {
			get { return this._services; }
		}
		private string _name;
		
		[ProtoMember(3, IsRequired = false, Name="name")]
		public string name
		{
			// Unset returns the empty string, never null; check nameSpecified to tell unset from
			// an explicit empty value.
			get { return this._name ?? ""; }
			set { this._name = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		[global::System.ComponentModel.Browsable(false)]
		public bool nameSpecified
		{
			get { return this._name != null; }
			set { if (value == (this._name == null)) this._name = value ? this.name : null; }
		}
		
		private bool ShouldSerializename() {
			return nameSpecified;
		}
		private void Resetname() {
			nameSpecified = false;
		}
		private string _hostname;
		
		[ProtoMember(4, IsRequired = false, Name="hostname")]
		public string hostname
		{
			get { return this._hostname ?? ""; }
			set { this._hostname = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		[global::System.ComponentModel.Browsable(false)]
		public bool hostnameSpecified
		{
			get { return this._hostname != null; }
			set { if (value == (this._hostname == null)) this._hostname = value ? this.hostname : null; }
		}
		
		private bool ShouldSerializehostname() {
			return hostnameSpecified;
		}
		private void Resethostname() {
			hostnameSpecified = false;
		}
		private string _svg_icon;
		
		[ProtoMember(5, IsRequired = false, Name="svg_icon")]
		public string svg_icon
		{
			get { return this._svg_icon ?? ""; }
			set { this._svg_icon = value; }
		}
		[global::System.Xml.Serialization.XmlIgnore]
		[global::System.ComponentModel.Browsable(false)]
		public bool svg_iconSpecified
		{
			get { return this._svg_icon != null; }
			set { if (value == (this._svg_icon == null)) this._svg_icon = value ? this.svg_icon : null; }
		}
		
		private bool ShouldSerializesvg_icon() {
			return svg_iconSpecified;
		}
		private void Resetsvg_icon() {
			svg_iconSpecified = false;
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
