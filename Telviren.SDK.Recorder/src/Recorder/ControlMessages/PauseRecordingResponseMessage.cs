/*
 * Carries no declared fields. A non-null instance acts purely as a presence marker, and unknown
 * fields are kept in the extension slot.
 */
using ProtoBuf;
using System;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "PauseRecordingResponseMessage")]
	[Serializable]
	public class PauseRecordingResponseMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
