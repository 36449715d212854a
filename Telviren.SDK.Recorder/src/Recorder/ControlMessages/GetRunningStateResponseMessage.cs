/*
 * Reports two required enum values, State and RecordingState, each written as a plain varint. The
 * nested enums fix which integer every name takes on the wire, and readers map those integers back
 * through the same tables.
 */
using ProtoBuf;
using System;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "GetRunningStateResponseMessage")]
	[Serializable]
	public class GetRunningStateResponseMessage : IExtensible
	{
		private RunningState _State;

		private RecordingStateEnum _RecordingState;

		private IExtension extensionObject;

		/// <summary>
		/// TwosComplement sends the enum's integer as an ordinary varint. For example,
		/// RUNNINGSTATE_STOPPED goes out as key byte 0x08 followed by 0x03.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = "State", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public RunningState State
		{
			get
			{
				return _State;
			}
			set
			{
				_State = value;
			}
		}

		/// <summary>
		/// Field 2 is keyed 0x10, so RECORDINGSTATE_PAUSED encodes as 0x10 0x02. Being required, it
		/// is written even when it holds 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = "RecordingState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public RecordingStateEnum RecordingState
		{
			get
			{
				return _RecordingState;
			}
			set
			{
				_RecordingState = value;
			}
		}

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}

		[global::ProtoBuf.ProtoContract(Name = "RecordingStateEnum")]
		public enum RecordingStateEnum
		{
			/// <summary>
			/// Each ProtoEnum Value equals the C# integer. This makes 0 both the default of a fresh
			/// instance and the NO_PIPELINE name.
			/// </summary>
			[global::ProtoBuf.ProtoEnum(Name = "RECORDINGSTATE_NO_PIPELINE", Value = 0)]
			RECORDINGSTATE_NO_PIPELINE = 0,

			[global::ProtoBuf.ProtoEnum(Name = "RECORDINGSTATE_RUNNING", Value = 1)]
			RECORDINGSTATE_RUNNING = 1,

			[global::ProtoBuf.ProtoEnum(Name = "RECORDINGSTATE_PAUSED", Value = 2)]
			RECORDINGSTATE_PAUSED = 2,

			[global::ProtoBuf.ProtoEnum(Name = "RECORDINGSTATE_STOPPED", Value = 3)]
			RECORDINGSTATE_STOPPED = 3
		}

		[global::ProtoBuf.ProtoContract(Name = "RunningState")]
		public enum RunningState
		{
			[global::ProtoBuf.ProtoEnum(Name = "RUNNINGSTATE_NO_PIPELINE", Value = 0)]
			RUNNINGSTATE_NO_PIPELINE = 0,

			/// <summary>
			/// Values are explicit, so INITIALIZED keeps 2 on the wire even though it is declared
			/// before RUNNING (1). Reordering members is harmless, but changing a Value alters what
			/// peers decode.
			/// </summary>
			[global::ProtoBuf.ProtoEnum(Name = "RUNNINGSTATE_INITIALIZED", Value = 2)]
			RUNNINGSTATE_INITIALIZED = 2,

			[global::ProtoBuf.ProtoEnum(Name = "RUNNINGSTATE_RUNNING", Value = 1)]
			RUNNINGSTATE_RUNNING = 1,

			[global::ProtoBuf.ProtoEnum(Name = "RUNNINGSTATE_STOPPED", Value = 3)]
			RUNNINGSTATE_STOPPED = 3
		}
	}
}
