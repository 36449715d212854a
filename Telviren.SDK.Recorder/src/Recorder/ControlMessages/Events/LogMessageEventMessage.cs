/*
 * Carries one log line as an event payload: a single required string at tag 1, sent inside
 * EventBase.LogMessageEvent, with unknown fields kept for pass-through.
 */
using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Events
{
	[Serializable]
	[ProtoContract(Name="LogMessageEventMessage")]
	public class LogMessageEventMessage : IExtensible
	{
		private string _Message;
		
		[ProtoMember(1, IsRequired = true, Name="Message")]
		public string Message
		{
			get
			{
				return this._Message;
			}
			set
			{
				this._Message = value;
			}
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
