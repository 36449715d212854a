/*
 * Wraps a repeated list of DiscoveredDeviceMessage entries at tag 1 so a batch of devices can
 * travel as the DiscoveredDeviceEvent payload of EventBase. The list is created once, and only its
 * contents change.
 */
using System;
using System.Collections.Generic;
using Telviren.Recorder.ControlMessages.Discovery;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Events
{
	[Serializable]
	[ProtoContract(Name="DiscoveredDeviceEventMessage")]
	public class DiscoveredDeviceEventMessage : IExtensible
	{
		private readonly List<DiscoveredDeviceMessage> _Devices = new List<DiscoveredDeviceMessage>();
		
		[ProtoMember(1, Name="Devices", DataFormat = DataFormat.Default)]
		public List<DiscoveredDeviceMessage> Devices {
			get { return this._Devices; }
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
