using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
	/// <summary>
	/// When a grabber property can be set: in the pipeline only (Normal), also while running
	/// (ReadWrite, WriteOnly), as an action while running (Runtime), or not at all.
	/// </summary>
	[ProtoContract(Name = "PropertyAvailability")]
	public enum PropertyAvailability
	{
		[ProtoEnum(Name = "Normal", Value = 0)]
		Normal = 0,
		[ProtoEnum(Name = "ReadWrite", Value = 1)]
		ReadWrite = 1,
		[ProtoEnum(Name = "WriteOnly", Value = 2)]
		WriteOnly = 2,
		[ProtoEnum(Name = "Runtime", Value = 3)]
		Runtime = 3,
		[ProtoEnum(Name = "Unavailable", Value = 4)]
		Unavailable = 4
	}
}
