/*
 * Describes a protobuf message that protobuf-net serializes, carrying a required codec, an
 * optional time-base ratio and an optional frame rate whose presence is tracked apart from its
 * value. The frame rate is kept in a nullable field, so an unset rate reads as 0 but is still left
 * off the wire. The Specified, ShouldSerialize and Reset members all depend on that null check.
 */
namespace Telviren.SDK.ProtocolBuffers.Data {
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Metadata")]
  public class Metadata : global::ProtoBuf.IExtensible
  {
    private Telviren.SDK.ProtocolBuffers.Data.Codec _Codec;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Codec", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public Telviren.SDK.ProtocolBuffers.Data.Codec Codec
    {
      get { return _Codec; }
      set { _Codec = value; }
    }
    private Telviren.SDK.ProtocolBuffers.Data.Rational _TimeBase = null;
    [global::ProtoBuf.ProtoMember(100, IsRequired = false, Name=@"TimeBase", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Telviren.SDK.ProtocolBuffers.Data.Rational TimeBase
    {
      get { return _TimeBase; }
      set { _TimeBase = value; }
    }
    /// <summary>
    /// A null here means the field is absent, and the public getter hides this by returning 0.
    /// </summary>
    private double? _FrameRate;
    [global::ProtoBuf.ProtoMember(110, IsRequired = false, Name=@"FrameRate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public double FrameRate
    {
      get { return _FrameRate ?? default(double); }
      set { _FrameRate = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool FrameRateSpecified
    {
      get { return _FrameRate != null; }
      // This acts only when the flag would change: setting true on an absent rate stores 0 (the
      // getter's default), and setting false clears it, while repeating the current state does
      // nothing.
      set { if (value == (_FrameRate == null)) _FrameRate = value ? FrameRate : null; }
    }
    private bool ShouldSerializeFrameRate() { return FrameRateSpecified; }
    private void ResetFrameRate() { FrameRateSpecified = false; }

    /// <summary>
    /// This lets protobuf-net keep fields the contract doesn't declare, and it is created only when
    /// a caller passes createIfMissing.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
