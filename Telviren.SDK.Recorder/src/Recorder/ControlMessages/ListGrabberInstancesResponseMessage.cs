/*
 * Returns GrabberInstance entries, each with a required Name and an optional PluginName. An unset
 * PluginName is kept as a null backing field. The public getter turns that null into "", and
 * PluginNameSpecified, ShouldSerializePluginName and ResetPluginName all test or change the null
 * state, which decides whether field 2 is written.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "ListGrabberInstancesResponseMessage")]
	[Serializable]
	public class ListGrabberInstancesResponseMessage : IExtensible
	{
		/// <summary>
		/// Get-only and initialised empty, so callers add instances to it rather than assigning a
		/// new list.
		/// </summary>
		private readonly List<GrabberInstance> _Instances = new List<GrabberInstance>();

		private IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, Name = "Instances", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<GrabberInstance> Instances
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

		[global::ProtoBuf.ProtoContract(Name = "GrabberInstance")]
		[Serializable]
		public class GrabberInstance : IExtensible
		{
			private string _Name;

			private string _PluginName;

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

			[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = "PluginName", DataFormat = global::ProtoBuf.DataFormat.Default)]
			public string PluginName
			{
				get
				{
					// A null backing field reads as "". Use PluginNameSpecified to distinguish a
					// missing plugin name from an empty one.
					return _PluginName ?? "";
				}
				set
				{
					_PluginName = value;
				}
			}

			/// <summary>
			/// XmlIgnore keeps this flag out of XML output, and Browsable(false) hides it from
			/// property grids. It only mirrors whether _PluginName is null.
			/// </summary>
			[Browsable(false)]
			[XmlIgnore]
			public bool PluginNameSpecified
			{
				get
				{
					return _PluginName != null;
				}
				set
				{
					// Only a change of state does anything. For example, true on a null name
					// stores "" so an empty field 2 is sent, false on a set name stores null, and
					// a repeated value is ignored.
					if (value == (_PluginName == null))
					{
						_PluginName = value ? PluginName : null;
					}
				}
			}

			private bool ShouldSerializePluginName()
			{
				return PluginNameSpecified;
			}

			/// <summary>
			/// Turns off presence by nulling the backing field. This follows the Reset naming
			/// pattern that component-model tooling looks up by name.
			/// </summary>
			private void ResetPluginName()
			{
				PluginNameSpecified = false;
			}

			IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{
				return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
			}
		}
	}
}
