using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Events
{
	/// <summary>
	/// Kind of an event; each value is the field number of the event's message in EventBase.
	/// </summary>
	[ProtoContract(Name = "EventType")]
	public enum EventType
	{
		[ProtoEnum(Name = "NEW_PIPELINE_STATE", Value = 50)]
		NEW_PIPELINE_STATE = 50,
		[ProtoEnum(Name = "SHUTTING_DOWN", Value = 51)]
		SHUTTING_DOWN = 51,
		[ProtoEnum(Name = "DISCOVERED_DEVICE", Value = 52)]
		DISCOVERED_DEVICE = 52,
		[ProtoEnum(Name = "LOG_MESSAGE", Value = 53)]
		LOG_MESSAGE = 53,
		[ProtoEnum(Name = "DISCOVERED_SYSTEM", Value = 54)]
		DISCOVERED_SYSTEM = 54
	}
}
