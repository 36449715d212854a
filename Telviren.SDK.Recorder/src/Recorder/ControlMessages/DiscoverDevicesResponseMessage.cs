/*
 * Declares no data fields. A non-null instance serializes as a zero-length message, and the
 * extension slot holds any fields it does not declare.
 */
using ProtoBuf;
using System;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "DiscoverDevicesResponseMessage")]
	[Serializable]
	public class DiscoverDevicesResponseMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
