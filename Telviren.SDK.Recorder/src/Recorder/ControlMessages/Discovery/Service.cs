using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages.Discovery
{
	/// <summary>
	/// A service of a discovered system; its fields are kept in the extension object.
	/// </summary>
	[Serializable]
	[ProtoContract(Name = "Service")]
	public class Service : IExtensible
	{
		private IExtension extensionObject;

		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
		}
	}
}
