/*
 * Holds a repeated list of Property messages under field 1 and a required string under field 2.
 * Unknown wire fields go into the extension slot.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "GetComponentPropertyValuesResponseMessage")]
	[Serializable]
	public class GetComponentPropertyValuesResponseMessage : IExtensible
	{
		private string _ComponentName;

		/// <summary>
		/// Get-only and created empty, so it is never null. When the message is deserialized, each
		/// incoming field 1 entry is appended to this list.
		/// </summary>
		private readonly List<Property> _Properties = new List<Property>();

		private IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, Name = "Properties", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<Property> Properties
		{
			get
			{
				return _Properties;
			}
		}

		/// <summary>
		/// The wire number decides placement, not the declaration order: this string is field 2
		/// although its backing field is declared before the list's.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = "ComponentName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string ComponentName
		{
			get
			{
				return _ComponentName;
			}
			set
			{
				_ComponentName = value;
			}
		}

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
