/*
 * These are protobuf-net contracts. Each one implements IExtensible by holding an extensionObject
 * that Extensible.GetExtensionObject creates on demand. protobuf-net keeps fields that a contract
 * does not declare in that object when reading, and writes them back out again. The Serializable
 * attribute also lets the classes go through .NET binary serialization. Every declared field
 * carries IsRequired = true, which makes protobuf-net write it even when it holds its default
 * value.
 */
using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
	// The request messages that RequestBase carries besides the pipeline ones. Those without
	// fields are requests whose type says it all; the fields of the others are numbered from 1.
	[Serializable]
	[ProtoContract(Name = "PingRequestMessage")]
	public class PingRequestMessage : IExtensible
	{
		/// <summary>
		/// This stays null until protobuf-net asks for it with createIfMissing true, which happens
		/// when it meets an undeclared field.
		/// </summary>
		private IExtension extensionObject;

		/// <summary>
		/// The implementation is explicit, so it is reached through the IExtensible interface by
		/// protobuf-net rather than through the class.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "GetRunningStateRequestMessage")]
	public class GetRunningStateRequestMessage : IExtensible
	{
		/// <summary>
		/// The same extension-object pattern is repeated unchanged in every class below.
		/// </summary>
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "ListGrabberPluginsRequestMessage")]
	public class ListGrabberPluginsRequestMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "ListPipelineComponentsRequestMessage")]
	public class ListPipelineComponentsRequestMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "GetOutputCatalogRequestMessage")]
	public class GetOutputCatalogRequestMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "ListComponentInstancesRequestMessage")]
	public class ListComponentInstancesRequestMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "ListGrabberInstancesRequestMessage")]
	public class ListGrabberInstancesRequestMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "GetComponentPropertyValuesRequestMessage")]
	public class GetComponentPropertyValuesRequestMessage : IExtensible
	{
		/// <summary>
		/// This is field 1 and the message's only field.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "ComponentName")]
		public string ComponentName { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "SetComponentPropertyValueRequestMessage")]
	public class SetComponentPropertyValueRequestMessage : IExtensible
	{
		/// <summary>
		/// Field numbers restart at 1 in each message, so this 1 does not clash with the same
		/// number in the other messages.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "ComponentName")]
		public string ComponentName { get; set; }

		/// <summary>
		/// Property is a nested message type written as field 2. The same type is reused by
		/// SetGrabberPropertyValueRequestMessage.
		/// </summary>
		[ProtoMember(2, IsRequired = true, Name = "Property")]
		public Property Property { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "GetGrabberPropertyValuesRequestMessage")]
	public class GetGrabberPropertyValuesRequestMessage : IExtensible
	{
		/// <summary>
		/// This has the same shape as GetComponentPropertyValuesRequestMessage, with GrabberName as
		/// its only field.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "GrabberName")]
		public string GrabberName { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "SetGrabberPropertyValueRequestMessage")]
	public class SetGrabberPropertyValueRequestMessage : IExtensible
	{
		/// <summary>
		/// Field 1 is GrabberName and field 2 is the Property to set.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "GrabberName")]
		public string GrabberName { get; set; }

		[ProtoMember(2, IsRequired = true, Name = "Property")]
		public Property Property { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "StartRecordingRequestMessage")]
	public class StartRecordingRequestMessage : IExtensible
	{
		/// <summary>
		/// StartRecordingRequestMessage, StopRecordingRequestMessage and
		/// PauseRecordingRequestMessage have no fields; the message type alone selects the action.
		/// </summary>
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "StopRecordingRequestMessage")]
	public class StopRecordingRequestMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "PauseRecordingRequestMessage")]
	public class PauseRecordingRequestMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "ListDirectoryContentsRequestMessage")]
	public class ListDirectoryContentsRequestMessage : IExtensible
	{
		/// <summary>
		/// The single Path field 1 here has the same layout as in CreateDirectoryRequestMessage and
		/// DeletePathRequestMessage.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "Path")]
		public string Path { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "CreateDirectoryRequestMessage")]
	public class CreateDirectoryRequestMessage : IExtensible
	{
		/// <summary>
		/// The field layout matches ListDirectoryContentsRequestMessage, so the two differ only in
		/// the message type that carries them.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "Path")]
		public string Path { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "DeletePathRequestMessage")]
	public class DeletePathRequestMessage : IExtensible
	{
		/// <summary>
		/// Path is again field 1.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "Path")]
		public string Path { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "RenamePathRequestMessage")]
	public class RenamePathRequestMessage : IExtensible
	{
		/// <summary>
		/// OldPath is field 1 and NewPath is field 2, and both are always written.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "OldPath")]
		public string OldPath { get; set; }

		[ProtoMember(2, IsRequired = true, Name = "NewPath")]
		public string NewPath { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "GetRecordingNameRequestMessage")]
	public class GetRecordingNameRequestMessage : IExtensible
	{
		/// <summary>
		/// No field is needed, because the request only asks for the current name.
		/// </summary>
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "SetRecordingNameRequestMessage")]
	public class SetRecordingNameRequestMessage : IExtensible
	{
		/// <summary>
		/// RecordingName is the message's only field.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "RecordingName")]
		public string RecordingName { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "GetPropertyValueSuggestionsRequestMessage")]
	public class GetPropertyValueSuggestionsRequestMessage : IExtensible
	{
		/// <summary>
		/// Both strings are required, GrabberPluginName as field 1 and PropertyName as field 2.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "GrabberPluginName")]
		public string GrabberPluginName { get; set; }

		[ProtoMember(2, IsRequired = true, Name = "PropertyName")]
		public string PropertyName { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "GetPipelineRequestMessage")]
	public class GetPipelineRequestMessage : IExtensible
	{
		/// <summary>
		/// GetPipelineRequestMessage and GetConnectionStatisticsRequestMessage have no fields.
		/// </summary>
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "GetConnectionStatisticsRequestMessage")]
	public class GetConnectionStatisticsRequestMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "ToggleDayNightRequestMessage")]
	public class ToggleDayNightRequestMessage : IExtensible
	{
		/// <summary>
		/// The nested enum has its own ProtoContract, and its ProtoEnum values match the C# values.
		/// </summary>
		[ProtoContract(Name = "DayNightState")]
		public enum DayNightState
		{
			[ProtoEnum(Name = "Day", Value = 0)]
			Day = 0,
			[ProtoEnum(Name = "Night", Value = 1)]
			Night = 1
		}

		/// <summary>
		/// TwosComplement writes the enum as a plain varint of its numeric value, so Night goes on
		/// the wire as 1 and Day as 0.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name = "State", DataFormat = DataFormat.TwosComplement)]
		public DayNightState State { get; set; }

		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "DiscoverDevicesRequestMessage")]
	public class DiscoverDevicesRequestMessage : IExtensible
	{
		/// <summary>
		/// DiscoverDevicesRequestMessage has no fields, like DiscoverSystemsRequestMessage below.
		/// </summary>
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}

	[Serializable]
	[ProtoContract(Name = "DiscoverSystemsRequestMessage")]
	public class DiscoverSystemsRequestMessage : IExtensible
	{
		/// <summary>
		/// This is the last request message; like the discovery request above it, it carries
		/// nothing but its extension object.
		/// </summary>
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
