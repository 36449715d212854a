/*
 * An empty protobuf-net contract: no fields of its own, only an extension slot that keeps
 * unrecognized wire fields for the round trip.
 */
using ProtoBuf;
using System;

namespace Telviren.Recorder.ControlMessages
{
	[global::ProtoBuf.ProtoContract(Name = "CreateDirectoryResponseMessage")]
	[Serializable]
	public class CreateDirectoryResponseMessage : IExtensible
	{
		private IExtension extensionObject;

		IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
