/*
 * Declares no data. Its serialized form is a zero-length message, and any undeclared wire fields
 * are held in the extension slot.
 */
using ProtoBuf;
using System;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "StartRecordingResponseMessage")]
	[Serializable]
	public class StartRecordingResponseMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
