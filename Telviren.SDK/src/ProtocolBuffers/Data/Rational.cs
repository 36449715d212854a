/*
 * Describes an unsigned fraction message that protobuf-net serializes, with the numerator and
 * denominator as required fields 1 and 2, and Metadata uses it for its time base. Nothing here
 * checks the denominator, so a zero is stored exactly as given.
 */
namespace Telviren.SDK.ProtocolBuffers.Data {
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Rational")]
  public class Rational : global::ProtoBuf.IExtensible
  {
    private uint _numerator;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"numerator", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint numerator
    {
      get { return _numerator; }
      set { _numerator = value; }
    }
    private uint _denominator;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"denominator", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint denominator
    {
      get { return _denominator; }
      set { _denominator = value; }
    }

    /// <summary>
    /// This holds undeclared fields for protobuf-net and is allocated only when asked for.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
