/*
 * An empty contract with no fields. A non-null instance in the envelope marks the reply by
 * presence, and the extension slot keeps unknown fields.
 */
using ProtoBuf;
using System;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "SetComponentPropertyValueResponseMessage")]
	[Serializable]
	public class SetComponentPropertyValueResponseMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
