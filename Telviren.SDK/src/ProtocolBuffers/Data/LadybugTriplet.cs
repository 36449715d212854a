/*
 * Holds three float readings as a protocol-buffer message that protobuf-net reads and writes
 * through its attributes; the class has no logic of its own.
 */
namespace Telviren.SDK.ProtocolBuffers.Data
{
	/// <summary>
	/// Three readings of a Ladybug sensor (compass, accelerometer or gyroscope), one per axis.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LadybugTriplet")]
	public class LadybugTriplet : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// FixedSize writes each float as four raw bytes, and IsRequired writes it even at 0, so
		/// every triplet carries all three fields.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"x", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float x { get; set; }

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"y", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float y { get; set; }

		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"z", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
		public float z { get; set; }

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
