/*
 * Defines the reply envelope that the response classes here hang off. It holds a required int and
 * MessageType under fields 1 and 2, and a repeated ResponseError list under field 3. It also has
 * one nullable payload slot per reply kind under fields 52 to 78. Each slot is a plain get/set
 * over its own backing field. Nothing ties Type to the slot that is filled, and any slot left
 * non-null is serialized. Unknown field numbers read from the wire are kept in the extension
 * object and written back out.
 */
using Telviren.Recorder.ControlMessages;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "ResponseBase")]
	[Serializable]
	public class ResponseBase : IExtensible
	{
		private int _ResponseTo;

		private MessageType _Type;

		/// <summary>
		/// Created once and exposed without a setter, so Errors is never null. An empty list
		/// produces no field 3 entries.
		/// </summary>
		private readonly List<ResponseError> _Errors = new List<ResponseError>();

		/// <summary>
		/// Each payload slot starts null and stays null unless a caller or the deserializer assigns
		/// it.
		/// </summary>
		private ListGrabberPluginsResponseMessage _ListGrabberPluginsResponse;

		private AutoCalibrateResponseMessage _AutoCalibrateResponse;

		private DiscoverDevicesResponseMessage _DiscoverDevicesResponse;

		private ListPipelineComponentsResponseMessage _ListPipelineComponentsResponse;

		private GetOutputCatalogResponseMessage _GetOutputCatalogResponse;

		private GetRunningStateResponseMessage _GetRunningStateResponse;

		private PingResponseMessage _PingResponse;

		private ListComponentInstancesResponseMessage _ListComponentInstancesResponse;

		private ListGrabberInstancesResponseMessage _ListGrabberInstancesResponse;

		private GetComponentPropertyValuesResponseMessage _GetComponentPropertyValuesResponse;

		private SetComponentPropertyValueResponseMessage _SetComponentPropertyValueResponse;

		private StartRecordingResponseMessage _StartRecordingResponse;

		private StopRecordingResponseMessage _StopRecordingResponse;

		private PauseRecordingResponseMessage _PauseRecordingResponse;

		private ListDirectoryContentsResponseMessage _ListDirectoryContentsResponse;

		private CreateDirectoryResponseMessage _CreateDirectoryResponse;

		private SetRecordingNameResponseMessage _SetRecordingNameResponse;

		private GetRecordingNameResponseMessage _GetRecordingNameResponse;

		private DeletePathResponseMessage _DeletePathResponse;

		private RenamePathResponseMessage _RenamePathResponse;

		private GetGrabberPropertyValuesResponseMessage _GetGrabberPropertyValuesResponse;

		private SetGrabberPropertyValueResponseMessage _SetGrabberPropertyValueResponse;

		private GetPropertyValueSuggestionsResponseMessage _GetPropertyValueSuggestionsResponse;

		private GetPipelineResponseMessage _GetPipelineResponse;

		private GetConnectionStatisticsResponseMessage _GetConnectionStatisticsResponse;

		private ToggleDayNightResponseMessage _ToggleDayNightResponse;

		/// <summary>
		/// Holds wire fields this contract does not declare. The extension helper creates it
		/// lazily, only when asked to.
		/// </summary>
		private IExtension extensionObject;

		/// <summary>
		/// Field 1 is a varint: ResponseTo = 5 encodes as 0x08 0x05, while a negative value is
		/// sign-extended to ten bytes. IsRequired makes it written even when it is 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = "ResponseTo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int ResponseTo
		{
			get
			{
				return _ResponseTo;
			}
			set
			{
				_ResponseTo = value;
			}
		}

		/// <summary>
		/// Field 2 carries the enum's integer as a varint keyed 0x10. Because it is required, it is
		/// written even when its value is 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = "Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public MessageType Type
		{
			get
			{
				return _Type;
			}
			set
			{
				_Type = value;
			}
		}

		/// <summary>
		/// Repeated field 3: each ResponseError is its own length-prefixed entry keyed 0x1A. A
		/// reader rebuilds the list by appending entries in the order they arrive.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, Name = "Errors", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public List<ResponseError> Errors
		{
			get
			{
				return _Errors;
			}
		}

		/// <summary>
		/// Field numbers above 15 need a two-byte key. For field 52 as a message the key is 52*8+2
		/// = 418, sent as 0xA2 0x03. DefaultValue(null) records null as the default, and a null
		/// slot is left out of the output entirely.
		/// </summary>
		[global::ProtoBuf.ProtoMember(52, IsRequired = false, Name = "ListGrabberPluginsResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ListGrabberPluginsResponseMessage ListGrabberPluginsResponse
		{
			get
			{
				return _ListGrabberPluginsResponse;
			}
			set
			{
				_ListGrabberPluginsResponse = value;
			}
		}

		/// <summary>
		/// Declared out of numeric order, with 70 sitting between 52 and 54. Only the number fixes
		/// the wire identity, so moving the declaration is harmless but renumbering changes what
		/// peers read.
		/// </summary>
		[global::ProtoBuf.ProtoMember(70, IsRequired = false, Name = "AutoCalibrateResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public AutoCalibrateResponseMessage AutoCalibrateResponse
		{
			get
			{
				return _AutoCalibrateResponse;
			}
			set
			{
				_AutoCalibrateResponse = value;
			}
		}

		/// <summary>
		/// Like every slot here, the setter stores the reference as given. It does not copy it or
		/// check it against Type.
		/// </summary>
		[global::ProtoBuf.ProtoMember(54, IsRequired = false, Name = "DiscoverDevicesResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public DiscoverDevicesResponseMessage DiscoverDevicesResponse
		{
			get
			{
				return _DiscoverDevicesResponse;
			}
			set
			{
				_DiscoverDevicesResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(55, IsRequired = false, Name = "ListPipelineComponentsResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ListPipelineComponentsResponseMessage ListPipelineComponentsResponse
		{
			get
			{
				return _ListPipelineComponentsResponse;
			}
			set
			{
				_ListPipelineComponentsResponse = value;
			}
		}

		/// <summary>
		/// Field 56 wraps a message that itself wraps the catalog, so the catalog sits two length
		/// prefixes deep.
		/// </summary>
		[global::ProtoBuf.ProtoMember(56, IsRequired = false, Name = "GetOutputCatalogResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public GetOutputCatalogResponseMessage GetOutputCatalogResponse
		{
			get
			{
				return _GetOutputCatalogResponse;
			}
			set
			{
				_GetOutputCatalogResponse = value;
			}
		}

		/// <summary>
		/// An instance with State and RecordingState set sends both enums nested inside field 57 as
		/// a short length-prefixed block.
		/// </summary>
		[global::ProtoBuf.ProtoMember(57, IsRequired = false, Name = "GetRunningStateResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public GetRunningStateResponseMessage GetRunningStateResponse
		{
			get
			{
				return _GetRunningStateResponse;
			}
			set
			{
				_GetRunningStateResponse = value;
			}
		}

		/// <summary>
		/// PingResponseMessage has no fields, so a non-null instance still goes out as key 0xD2
		/// 0x03 followed by a zero length byte. Presence alone carries the signal, and null sends
		/// nothing.
		/// </summary>
		[global::ProtoBuf.ProtoMember(58, IsRequired = false, Name = "PingResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public PingResponseMessage PingResponse
		{
			get
			{
				return _PingResponse;
			}
			set
			{
				_PingResponse = value;
			}
		}

		/// <summary>
		/// The instance list travels nested inside field 59. Each ComponentInstance leaves out its
		/// ComponentName when that name's Specified flag is false.
		/// </summary>
		[global::ProtoBuf.ProtoMember(59, IsRequired = false, Name = "ListComponentInstancesResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ListComponentInstancesResponseMessage ListComponentInstancesResponse
		{
			get
			{
				return _ListComponentInstancesResponse;
			}
			set
			{
				_ListComponentInstancesResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(60, IsRequired = false, Name = "ListGrabberInstancesResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ListGrabberInstancesResponseMessage ListGrabberInstancesResponse
		{
			get
			{
				return _ListGrabberInstancesResponse;
			}
			set
			{
				_ListGrabberInstancesResponse = value;
			}
		}

		/// <summary>
		/// Nested inside field 61 are the property list as repeated field 1 and the component name
		/// as field 2 of the inner message.
		/// </summary>
		[global::ProtoBuf.ProtoMember(61, IsRequired = false, Name = "GetComponentPropertyValuesResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public GetComponentPropertyValuesResponseMessage GetComponentPropertyValuesResponse
		{
			get
			{
				return _GetComponentPropertyValuesResponse;
			}
			set
			{
				_GetComponentPropertyValuesResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(62, IsRequired = false, Name = "SetComponentPropertyValueResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public SetComponentPropertyValueResponseMessage SetComponentPropertyValueResponse
		{
			get
			{
				return _SetComponentPropertyValueResponse;
			}
			set
			{
				_SetComponentPropertyValueResponse = value;
			}
		}

		/// <summary>
		/// The Start, Stop and Pause payloads declare no fields of their own, so a reader can only
		/// test these slots for null.
		/// </summary>
		[global::ProtoBuf.ProtoMember(63, IsRequired = false, Name = "StartRecordingResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public StartRecordingResponseMessage StartRecordingResponse
		{
			get
			{
				return _StartRecordingResponse;
			}
			set
			{
				_StartRecordingResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(64, IsRequired = false, Name = "StopRecordingResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public StopRecordingResponseMessage StopRecordingResponse
		{
			get
			{
				return _StopRecordingResponse;
			}
			set
			{
				_StopRecordingResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(65, IsRequired = false, Name = "PauseRecordingResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public PauseRecordingResponseMessage PauseRecordingResponse
		{
			get
			{
				return _PauseRecordingResponse;
			}
			set
			{
				_PauseRecordingResponse = value;
			}
		}

		/// <summary>
		/// The listing's Path and its entries travel nested inside field 66 as one length-prefixed
		/// block.
		/// </summary>
		[global::ProtoBuf.ProtoMember(66, IsRequired = false, Name = "ListDirectoryContentsResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ListDirectoryContentsResponseMessage ListDirectoryContentsResponse
		{
			get
			{
				return _ListDirectoryContentsResponse;
			}
			set
			{
				_ListDirectoryContentsResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(67, IsRequired = false, Name = "CreateDirectoryResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public CreateDirectoryResponseMessage CreateDirectoryResponse
		{
			get
			{
				return _CreateDirectoryResponse;
			}
			set
			{
				_CreateDirectoryResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(68, IsRequired = false, Name = "SetRecordingNameResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public SetRecordingNameResponseMessage SetRecordingNameResponse
		{
			get
			{
				return _SetRecordingNameResponse;
			}
			set
			{
				_SetRecordingNameResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(69, IsRequired = false, Name = "GetRecordingNameResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public GetRecordingNameResponseMessage GetRecordingNameResponse
		{
			get
			{
				return _GetRecordingNameResponse;
			}
			set
			{
				_GetRecordingNameResponse = value;
			}
		}

		/// <summary>
		/// Numbering resumes at 71 here, after the AutoCalibrate slot that holds 70.
		/// </summary>
		[global::ProtoBuf.ProtoMember(71, IsRequired = false, Name = "DeletePathResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public DeletePathResponseMessage DeletePathResponse
		{
			get
			{
				return _DeletePathResponse;
			}
			set
			{
				_DeletePathResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(72, IsRequired = false, Name = "RenamePathResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public RenamePathResponseMessage RenamePathResponse
		{
			get
			{
				return _RenamePathResponse;
			}
			set
			{
				_RenamePathResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(73, IsRequired = false, Name = "GetGrabberPropertyValuesResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public GetGrabberPropertyValuesResponseMessage GetGrabberPropertyValuesResponse
		{
			get
			{
				return _GetGrabberPropertyValuesResponse;
			}
			set
			{
				_GetGrabberPropertyValuesResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(74, IsRequired = false, Name = "SetGrabberPropertyValueResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public SetGrabberPropertyValueResponseMessage SetGrabberPropertyValueResponse
		{
			get
			{
				return _SetGrabberPropertyValueResponse;
			}
			set
			{
				_SetGrabberPropertyValueResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(75, IsRequired = false, Name = "GetPropertyValueSuggestionsResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public GetPropertyValueSuggestionsResponseMessage GetPropertyValueSuggestionsResponse
		{
			get
			{
				return _GetPropertyValueSuggestionsResponse;
			}
			set
			{
				_GetPropertyValueSuggestionsResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(76, IsRequired = false, Name = "GetPipelineResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public GetPipelineResponseMessage GetPipelineResponse
		{
			get
			{
				return _GetPipelineResponse;
			}
			set
			{
				_GetPipelineResponse = value;
			}
		}

		[global::ProtoBuf.ProtoMember(77, IsRequired = false, Name = "GetConnectionStatisticsResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public GetConnectionStatisticsResponseMessage GetConnectionStatisticsResponse
		{
			get
			{
				return _GetConnectionStatisticsResponse;
			}
			set
			{
				_GetConnectionStatisticsResponse = value;
			}
		}

		/// <summary>
		/// This is the highest slot number. Its key is 78*8+2 = 626, sent as 0xF2 0x04.
		/// </summary>
		[global::ProtoBuf.ProtoMember(78, IsRequired = false, Name = "ToggleDayNightResponse", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public ToggleDayNightResponseMessage ToggleDayNightResponse
		{
			get
			{
				return _ToggleDayNightResponse;
			}
			set
			{
				_ToggleDayNightResponse = value;
			}
		}

		/// <summary>
		/// Explicit interface implementation, reachable only through an IExtensible reference. With
		/// createIfMissing false it returns null when no unknown fields were stored.
		/// </summary>
		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
