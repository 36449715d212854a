/*
 * Reports pipeline state and recording state together as an event payload, both required enum
 * fields written as varints at tags 1 and 2. The two enums are independent, so any pairing can be
 * sent. A new instance holds the zero value of each, which is the NO_PIPELINE member.
 */
using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Events
{
	[Serializable]
	[ProtoContract(Name="NewPipelineStateEventMessage")]
	public class NewPipelineStateEventMessage : IExtensible
	{
		[ProtoContract(Name="PipelineState")]
		public enum PipelineState
		{
			/// <summary>
			/// The declared order differs from the numbers: RUNNING is 1 and INITIALIZED is 2. Only
			/// the numbers go on the wire, so reordering these lines changes nothing, but changing
			/// a number changes what the other side decodes.
			/// </summary>
			[ProtoEnum(Name = @"RUNNINGSTATE_NO_PIPELINE", Value = 0)]
			RUNNINGSTATE_NO_PIPELINE = 0,
			
			[ProtoEnum(Name = @"RUNNINGSTATE_INITIALIZED", Value = 2)]
			RUNNINGSTATE_INITIALIZED = 2,
			
			[ProtoEnum(Name = @"RUNNINGSTATE_RUNNING", Value = 1)]
			RUNNINGSTATE_RUNNING = 1,
			
			[ProtoEnum(Name = @"RUNNINGSTATE_STOPPED", Value = 3)]
			RUNNINGSTATE_STOPPED = 3
		}
		private PipelineState _State;
		
		[ProtoMember(1, IsRequired = true, Name="State", DataFormat = DataFormat.TwosComplement)]
		public PipelineState State
		{
			get
			{
				return this._State;
			}
			set
			{
				this._State = value;
			}
		}
		[ProtoContract(Name="RecordingStateEnum")]
		public enum RecordingStateEnum
		{
			[ProtoEnum(Name = @"RECORDINGSTATE_NO_PIPELINE", Value = 0)]
			RECORDINGSTATE_NO_PIPELINE = 0,
			
			[ProtoEnum(Name = @"RECORDINGSTATE_RUNNING", Value = 1)]
			RECORDINGSTATE_RUNNING = 1,
			
			[ProtoEnum(Name = @"RECORDINGSTATE_PAUSED", Value = 2)]
			RECORDINGSTATE_PAUSED = 2,
			
			[ProtoEnum(Name = @"RECORDINGSTATE_STOPPED", Value = 3)]
			RECORDINGSTATE_STOPPED = 3
		}
		private RecordingStateEnum _RecordingState;
		
		[ProtoMember(2, IsRequired = true, Name="RecordingState", DataFormat = DataFormat.TwosComplement)]
		public RecordingStateEnum RecordingState
		{
			get
			{
				return this._RecordingState;
			}
			set
			{
				this._RecordingState = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
