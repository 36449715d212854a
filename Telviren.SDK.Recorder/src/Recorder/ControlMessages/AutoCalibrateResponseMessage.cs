/*
 * Has no declared fields. Its only state is the extension slot, which holds any field numbers read
 * from the wire so they are written back out again.
 */
using ProtoBuf;
using System;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "AutoCalibrateResponseMessage")]
	[Serializable]
	public class AutoCalibrateResponseMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
