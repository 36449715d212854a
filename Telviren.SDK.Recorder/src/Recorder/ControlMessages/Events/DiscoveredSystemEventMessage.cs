/*
 * Wraps a repeated list of DiscoveredSystemMessage entries at tag 1 so a batch of systems can
 * travel as the DiscoveredSystemEvent payload of EventBase. The list is created once, and only its
 * contents change.
 */
using System;
using System.Collections.Generic;
using Telviren.Recorder.ControlMessages.Discovery;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Events
{
	[Serializable]
	[ProtoContract(Name="DiscoveredSystemEventMessage")]
	public class DiscoveredSystemEventMessage : IExtensible
	{
		private readonly List<DiscoveredSystemMessage> _Systems = new List<DiscoveredSystemMessage>();
		
		[ProtoMember(1, Name="Systems", DataFormat = DataFormat.Default)]
		public List<DiscoveredSystemMessage> Systems {
			get { return this._Systems; }
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
