/*
 * MessageType names each kind of control request. Every member's ProtoEnum Value equals its C#
 * value, so the number on the wire is the enum's own number. There are 30 members, numbered
 * contiguously from 50 to 79.
 */
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
	/// <summary>
	/// Kind of a request, and of the response to it. Each value is the field number of the request's
	/// message in RequestBase (and of the response's in ResponseBase).
	/// </summary>
	[ProtoContract(Name = "MessageType")]
	public enum MessageType
	{
		/// <summary>
		/// A new kind has to take an unused number and give the same number to both the ProtoEnum
		/// Value and the C# value.
		/// </summary>
		[ProtoEnum(Name = "START_PIPELINE", Value = 50)]
		START_PIPELINE = 50,
		[ProtoEnum(Name = "SET_PIPELINE", Value = 51)]
		SET_PIPELINE = 51,
		[ProtoEnum(Name = "LIST_GRABBER_PLUGINS", Value = 52)]
		LIST_GRABBER_PLUGINS = 52,
		[ProtoEnum(Name = "STOP_PIPELINE", Value = 53)]
		STOP_PIPELINE = 53,
		[ProtoEnum(Name = "DISCOVER_DEVICES", Value = 54)]
		DISCOVER_DEVICES = 54,
		[ProtoEnum(Name = "LIST_PIPELINE_COMPONENTS", Value = 55)]
		LIST_PIPELINE_COMPONENTS = 55,
		[ProtoEnum(Name = "GET_OUTPUT_CATALOG", Value = 56)]
		GET_OUTPUT_CATALOG = 56,
		[ProtoEnum(Name = "GET_RUNNING_STATE", Value = 57)]
		GET_RUNNING_STATE = 57,
		/// <summary>
		/// PingRequestMessage, the request of the same name, has no fields.
		/// </summary>
		[ProtoEnum(Name = "PING", Value = 58)]
		PING = 58,
		[ProtoEnum(Name = "LIST_COMPONENT_INSTANCES", Value = 59)]
		LIST_COMPONENT_INSTANCES = 59,
		[ProtoEnum(Name = "LIST_GRABBER_INSTANCES", Value = 60)]
		LIST_GRABBER_INSTANCES = 60,
		[ProtoEnum(Name = "GET_COMPONENT_PROPERTY_VALUES", Value = 61)]
		GET_COMPONENT_PROPERTY_VALUES = 61,
		[ProtoEnum(Name = "SET_COMPONENT_PROPERTY_VALUE", Value = 62)]
		SET_COMPONENT_PROPERTY_VALUE = 62,
		[ProtoEnum(Name = "START_RECORDING", Value = 63)]
		START_RECORDING = 63,
		[ProtoEnum(Name = "STOP_RECORDING", Value = 64)]
		STOP_RECORDING = 64,
		[ProtoEnum(Name = "PAUSE_RECORDING", Value = 65)]
		PAUSE_RECORDING = 65,
		/// <summary>
		/// The request messages for this value and for CREATE_DIRECTORY and DELETE_PATH each carry
		/// one Path field, while RENAME_PATH's carries OldPath and NewPath.
		/// </summary>
		[ProtoEnum(Name = "LIST_DIRECTORY_CONTENTS", Value = 66)]
		LIST_DIRECTORY_CONTENTS = 66,
		[ProtoEnum(Name = "CREATE_DIRECTORY", Value = 67)]
		CREATE_DIRECTORY = 67,
		[ProtoEnum(Name = "SET_RECORDING_NAME", Value = 68)]
		SET_RECORDING_NAME = 68,
		[ProtoEnum(Name = "GET_RECORDING_NAME", Value = 69)]
		GET_RECORDING_NAME = 69,
		[ProtoEnum(Name = "AUTO_CALIBRATE", Value = 70)]
		AUTO_CALIBRATE = 70,
		[ProtoEnum(Name = "DELETE_PATH", Value = 71)]
		DELETE_PATH = 71,
		[ProtoEnum(Name = "RENAME_PATH", Value = 72)]
		RENAME_PATH = 72,
		[ProtoEnum(Name = "GET_GRABBER_PROPERTY_VALUES", Value = 73)]
		GET_GRABBER_PROPERTY_VALUES = 73,
		[ProtoEnum(Name = "SET_GRABBER_PROPERTY_VALUE", Value = 74)]
		SET_GRABBER_PROPERTY_VALUE = 74,
		[ProtoEnum(Name = "GET_PROPERTY_VALUE_SUGGESTIONS", Value = 75)]
		GET_PROPERTY_VALUE_SUGGESTIONS = 75,
		[ProtoEnum(Name = "GET_PIPELINE", Value = 76)]
		GET_PIPELINE = 76,
		[ProtoEnum(Name = "GET_CONNECTION_STATISTICS", Value = 77)]
		GET_CONNECTION_STATISTICS = 77,
		/// <summary>
		/// ToggleDayNightRequestMessage carries the wanted DayNightState.
		/// </summary>
		[ProtoEnum(Name = "TOGGLE_DAY_NIGHT", Value = 78)]
		TOGGLE_DAY_NIGHT = 78,
		/// <summary>
		/// 79 is the highest value in use.
		/// </summary>
		[ProtoEnum(Name = "DISCOVER_SYSTEMS", Value = 79)]
		DISCOVER_SYSTEMS = 79
	}
}
