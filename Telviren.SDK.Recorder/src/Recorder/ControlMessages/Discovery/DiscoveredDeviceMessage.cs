/*
 * Describes one discovered grabber as a protobuf contract: two required strings for its type and
 * name at tags 1 and 2, plus repeated Property entries at tag 3. Instances are collected in
 * DiscoveredDeviceEventMessage.Devices, and unknown fields read from the wire are kept in
 * extensionObject so they survive a re-serialize.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Discovery
{
	[Serializable]
	[ProtoContract(Name="DiscoveredDeviceMessage")]
	public class DiscoveredDeviceMessage : IExtensible
	{
		private string _GrabberType;
		
		[ProtoMember(1, IsRequired = true, Name="GrabberType")]
		public string GrabberType
		{
			get
			{
				return this._GrabberType;
			}
			set
			{
				this._GrabberType = value;
			}
		}
		private string _GrabberName;
		
		[ProtoMember(2, IsRequired = true, Name="GrabberName")]
		public string GrabberName
		{
			get
			{
				return this._GrabberName;
			}
			set
			{
				this._GrabberName = value;
			}
		}
		private readonly List<Property> _Properties = new List<Property>();
		
		[ProtoMember(3, Name="Properties", DataFormat = DataFormat.Default)]
		public List<Property> Properties {
			get { return this._Properties; }
		}
		
		private IExtension extensionObject;
		
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
