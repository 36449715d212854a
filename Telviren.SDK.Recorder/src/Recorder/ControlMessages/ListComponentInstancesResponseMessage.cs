/*
 * Returns a repeated list of ComponentInstance entries. Each entry has a required Name and an
 * optional ComponentName whose presence is tracked apart from its value. Presence lives entirely
 * in whether the backing field is null. The getter hides null as an empty string, while the
 * Specified property and the ShouldSerialize and Reset helpers all read or flip that null state.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "ListComponentInstancesResponseMessage")]
	[Serializable]
	public class ListComponentInstancesResponseMessage : IExtensible
	{
		/// <summary>
		/// Never null. An empty list writes no field 1 entries, so an empty result and an omitted
		/// one look the same on the wire.
		/// </summary>
		private readonly List<ComponentInstance> _Instances = new List<ComponentInstance>();

		private IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, Name = "Instances", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<ComponentInstance> Instances
		{
			get
			{
				return _Instances;
			}
		}

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}

		[global::ProtoBuf.ProtoContract(Name = "ComponentInstance")]
		[Serializable]
		public class ComponentInstance : IExtensible
		{
			private string _Name;

			private string _ComponentName;

			private IExtension extensionObject;

			[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = "Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public string Name
			{
				get
				{
					return _Name;
				}
				set
				{
					_Name = value;
				}
			}

			[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = "ComponentName", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public string ComponentName
			{
				get
				{
					// Callers see "" both when the name is absent and when it is empty.
					// ComponentNameSpecified is the only way to tell the two apart.
					return _ComponentName ?? "";
				}
				set
				{
					_ComponentName = value;
				}
			}

			[XmlIgnore]
			[Browsable(false)]
			public bool ComponentNameSpecified
			{
				get
				{
					return _ComponentName != null;
				}
				set
				{
					// Acts only when the requested state differs from the current one. Setting
					// true on a null name stores "" taken from the getter, so an empty string is
					// then serialized. Setting false clears the field to null.
					if (value == (_ComponentName == null))
					{
						_ComponentName = value ? ComponentName : null;
					}
				}
			}

			/// <summary>
			/// Follows the ShouldSerialize naming pattern that protobuf-net looks up by name. The
			/// shown code never calls it directly.
			/// </summary>
			private bool ShouldSerializeComponentName()
			{
				return ComponentNameSpecified;
			}

			private void ResetComponentName()
			{
				ComponentNameSpecified = false;
			}

			IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{
				return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
			}
		}
	}
}
