/*
 * An event payload with no fields of its own; setting it in EventBase.ShuttingDownEvent is the
 * whole message.
 */
using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Events
{
	[Serializable]
	[ProtoContract(Name="ShuttingDownEventMessage")]
	public class ShuttingDownEventMessage : IExtensible
	{
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
