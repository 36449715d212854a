/*
 * Envelope for events: a required Type at tag 1 and five optional payload messages at tags 50
 * through 54, each null unless set. Nothing in this class ties a Type value to which payload is
 * filled, so a sender may set any number of payloads or none. Unknown tags are kept by the
 * extension object, so a reader that knows fewer payload tags still passes newer ones on when it
 * re-serializes.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Events
{
	[Serializable]
	[ProtoContract(Name="EventBase")]
	public class EventBase : IExtensible
	{
		private EventType _Type;
		
		/// <summary>
		/// Required, so it is written even when it holds the zero enum value.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name="Type", DataFormat = DataFormat.TwosComplement)]
		public EventType Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				this._Type = value;
			}
		}
		private NewPipelineStateEventMessage _NewPipelineStateEvent;
		
		/// <summary>
		/// A null payload is not written; DefaultValue(null) records null as the default for
		/// component-model tools. The same holds for the four payloads below.
		/// </summary>
		[ProtoMember(50, IsRequired = false, Name="NewPipelineStateEvent", DataFormat = DataFormat.Default)]
		[DefaultValue(null)]
		public NewPipelineStateEventMessage NewPipelineStateEvent
		{
			get
			{
				return this._NewPipelineStateEvent;
			}
			set
			{
				this._NewPipelineStateEvent = value;
			}
		}
		private ShuttingDownEventMessage _ShuttingDownEvent;
		
		[ProtoMember(51, IsRequired = false, Name="ShuttingDownEvent", DataFormat = DataFormat.Default)]
		[DefaultValue(null)]
		public ShuttingDownEventMessage ShuttingDownEvent
		{
			get
			{
				return this._ShuttingDownEvent;
			}
			set
			{
				this._ShuttingDownEvent = value;
			}
		}
		private DiscoveredDeviceEventMessage _DiscoveredDeviceEvent;
		
		[ProtoMember(52, IsRequired = false, Name="DiscoveredDeviceEvent", DataFormat = DataFormat.Default)]
		[DefaultValue(null)]
		public DiscoveredDeviceEventMessage DiscoveredDeviceEvent
		{
			get
			{
				return this._DiscoveredDeviceEvent;
			}
			set
			{
				this._DiscoveredDeviceEvent = value;
			}
		}
		private LogMessageEventMessage _LogMessageEvent;
		
		[ProtoMember(53, IsRequired = false, Name="LogMessageEvent", DataFormat = DataFormat.Default)]
		[DefaultValue(null)]
		public LogMessageEventMessage LogMessageEvent
		{
			get
			{
				return this._LogMessageEvent;
			}
			set
			{
				this._LogMessageEvent = value;
			}
		}
		private DiscoveredSystemEventMessage _DiscoveredSystemEvent;
		
		[ProtoMember(54, IsRequired = false, Name="DiscoveredSystemEvent", DataFormat = DataFormat.Default)]
		[DefaultValue(null)]
		public DiscoveredSystemEventMessage DiscoveredSystemEvent
		{
			get
			{
				return this._DiscoveredSystemEvent;
			}
			set
			{
				this._DiscoveredSystemEvent = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
