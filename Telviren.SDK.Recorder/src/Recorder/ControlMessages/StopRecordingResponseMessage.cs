/*
 * Has no fields of its own. Only presence matters when it is sent, and the extension slot
 * preserves unrecognized wire fields.
 */
using ProtoBuf;
using System;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "StopRecordingResponseMessage")]
	[Serializable]
	public class StopRecordingResponseMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
