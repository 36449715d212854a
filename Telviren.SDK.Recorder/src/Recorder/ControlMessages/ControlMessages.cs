/*
 * Declares the protobuf-net message contracts that describe a recorder pipeline and the plugins it
 * is built from: component and grabber definitions, connections between them, key/value
 * properties, editor layout geometry, property schemas and numeric ranges. Each class is a
 * property bag whose ProtoMember numbers fix the wire tags, so encoding and decoding happen in the
 * protobuf-net serializer, not in methods here. Nested messages form a tree: a definition owns a
 * list of Property items, each Property owns a list of PropertyValue items, and a PropertyValue
 * may own a PropertyBlobValue. Optional scalars share one pattern of a nullable backing field, a
 * defaulting getter, an XSpecified flag and ShouldSerializeX/ResetX hooks, and each class keeps an
 * extension object so unrecognised fields survive a decode and re-encode.
 */
namespace Telviren.Recorder.ControlMessages {
  /// <summary>
  /// An edge between two pipeline elements, identified by the integers FromId and ToId; nothing
  /// here checks those values against any definition Id, so consistency is up to whoever builds the
  /// message.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PipelineComponentConnection")]
  public class PipelineComponentConnection : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Leaves every field at its language default: both ids and Order are 0, ThreadMode is UNKNOWN,
    /// the optional flag is absent and the layout is null.
    /// </summary>
    public PipelineComponentConnection() {}
    
    /// <summary>
    /// Backing field for wire tag 1; the tag numbers, not the Name strings, are what go on the
    /// wire, so renumbering a member makes previously encoded data decode into the wrong field.
    /// </summary>
    private int _FromId;
    /// <summary>
    /// TwosComplement writes the int as a plain varint, so small positive ids take one or two bytes
    /// while any negative id takes ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"FromId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int FromId
    {
      get { return _FromId; }
      set { _FromId = value; }
    }
    private int _ToId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"ToId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ToId
    {
      get { return _ToId; }
      set { _ToId = value; }
    }
    /// <summary>
    /// Kept as a raw int; this class enforces no sorting and no uniqueness of Order across
    /// connections.
    /// </summary>
    private int _Order;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"Order", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Order
    {
      get { return _Order; }
      set { _Order = value; }
    }
    /// <summary>
    /// Holds UNKNOWN (0) in a new instance, and because the member is required that 0 is still
    /// written when the sender never sets a mode.
    /// </summary>
    private Telviren.Recorder.ControlMessages.PipelineComponentConnection.ThreadingMode _ThreadMode;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"ThreadMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public Telviren.Recorder.ControlMessages.PipelineComponentConnection.ThreadingMode ThreadMode
    {
      get { return _ThreadMode; }
      set { _ThreadMode = value; }
    }
    /// <summary>
    /// Null means tag 5 was absent; the getter maps absence to false, so a reader who must tell
    /// absent from an explicit false has to ask InActiveWhenNotRecordingSpecified.
    /// </summary>
    private bool? _InActiveWhenNotRecording;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"InActiveWhenNotRecording", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool InActiveWhenNotRecording
    {
      get { return _InActiveWhenNotRecording ?? false; }
      set { _InActiveWhenNotRecording = value; }
    }
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Xml.Serialization.XmlIgnore]
    public bool InActiveWhenNotRecordingSpecified
    {
      get { return _InActiveWhenNotRecording != null; }
      // Acts only when the requested state differs from the current one: with the field null,
      // setting true stores the getter's default false and makes it present; with the field
      // present, setting false stores null; setting true on a present field or false on an absent
      // one changes nothing.
      set { if (value == (_InActiveWhenNotRecording == null)) _InActiveWhenNotRecording = value ? InActiveWhenNotRecording : null; }
    }
    /// <summary>
    /// protobuf-net and System.ComponentModel find ShouldSerializeX and ResetX by name, so this
    /// pair decides whether tag 5 is written and clears it back to absent; renaming the property
    /// without renaming these breaks that link.
    /// </summary>
    private bool ShouldSerializeInActiveWhenNotRecording() { return InActiveWhenNotRecordingSpecified; }
    private void ResetInActiveWhenNotRecording() { InActiveWhenNotRecordingSpecified = false; }

    /// <summary>
    /// Optional nested message: null means tag 6 is omitted, and DefaultValue(null) marks null as
    /// the unset state for designers and serializers.
    /// </summary>
    private Telviren.Recorder.ControlMessages.ConnectionLayoutInformation _ConnectionLayoutInformation = null;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"ConnectionLayoutInformation", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Telviren.Recorder.ControlMessages.ConnectionLayoutInformation ConnectionLayoutInformation
    {
      get { return _ConnectionLayoutInformation; }
      set { _ConnectionLayoutInformation = value; }
    }
      /// <summary>
      /// Lets protobuf-net keep fields whose tags this contract does not know in extensionObject,
      /// created lazily only when createIfMissing is true, so a decode followed by an encode
      /// carries them through.
      /// </summary>
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Wire values are the ProtoEnum numbers; UNKNOWN is 0 and therefore the value a connection
    /// reports when no mode was set.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ThreadingMode")]
    public enum ThreadingMode
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"UNKNOWN", Value=0)]
      UNKNOWN = 0,
            
      [global::ProtoBuf.ProtoEnum(Name=@"SINGLE_THREADED", Value=1)]
      SINGLE_THREADED = 1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"MULTI_THREADED", Value=2)]
      MULTI_THREADED = 2
    }
  }

  /// <summary>
  /// One component instance in a pipeline: a required type string and integer Id, a list of
  /// properties, an optional display name and an optional editor layout.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PipelineComponentDefinition")]
  public class PipelineComponentDefinition : global::ProtoBuf.IExtensible
  {
    public PipelineComponentDefinition() {}
    
    /// <summary>
    /// Free-form string that is null in a new instance; this class does not validate it against any
    /// list of known types.
    /// </summary>
    private string _ComponentType;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"ComponentType", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string ComponentType
    {
      get { return _ComponentType; }
      set { _ComponentType = value; }
    }
    /// <summary>
    /// Read-only with no setter: the deserializer and callers add to the list created here instead
    /// of replacing it, and each repeated tag-2 entry is appended in the order it arrives.
    /// </summary>
    private readonly global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.Property> _Properties = new global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.Property>();
    [global::ProtoBuf.ProtoMember(2, Name=@"Properties", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.Property> Properties
    {
      get { return _Properties; }
    }
  
    private int _Id;
    /// <summary>
    /// Required, so an Id of 0 is still written; nothing here keeps Ids unique across definitions.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"Id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Id
    {
      get { return _Id; }
      set { _Id = value; }
    }
    private string _Name;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      // Turns an absent name into an empty string, so NameSpecified is the only way to tell a
      // missing name from one sent as empty.
      get { return _Name ?? ""; }
      set { _Name = value; }
    }
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Xml.Serialization.XmlIgnore]
    public bool NameSpecified
    {
      get { return _Name != null; }
      set { if (value == (_Name == null)) _Name = value ? Name : null; }
    }
    private bool ShouldSerializeName() { return NameSpecified; }
    private void ResetName() { NameSpecified = false; }

    /// <summary>
    /// Optional geometry for an editor view; null means tag 5 is omitted.
    /// </summary>
    private Telviren.Recorder.ControlMessages.LayoutInformation _Layout = null;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Layout", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Telviren.Recorder.ControlMessages.LayoutInformation Layout
    {
      get { return _Layout; }
      set { _Layout = value; }
    }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }

  /// <summary>
  /// Describes a grabber by required Name and GrabberType strings, with a property list, a list of
  /// stream index strings and an optional layout; unlike PipelineComponentDefinition it carries no
  /// integer Id.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GrabberDefinition")]
  public class GrabberDefinition : global::ProtoBuf.IExtensible
  {
    public GrabberDefinition() {}
    
    private string _Name;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }
    private string _GrabberType;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"GrabberType", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string GrabberType
    {
      get { return _GrabberType; }
      set { _GrabberType = value; }
    }
    private readonly global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.Property> _Properties = new global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.Property>();
    [global::ProtoBuf.ProtoMember(3, Name=@"Properties", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.Property> Properties
    {
      get { return _Properties; }
    }
  
    /// <summary>
    /// Indices are held as strings, not numbers; duplicates are not checked and entries keep their
    /// arrival order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _StreamIndices = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(4, Name=@"StreamIndices", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> StreamIndices
    {
      get { return _StreamIndices; }
    }
  
    private Telviren.Recorder.ControlMessages.LayoutInformation _Layout = null;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Layout", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Telviren.Recorder.ControlMessages.LayoutInformation Layout
    {
      get { return _Layout; }
      set { _Layout = value; }
    }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }

  /// <summary>
  /// Binary payload for a property value: required Bytes plus an optional Name that reads as an
  /// empty string when absent.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PropertyBlobValue")]
  public class PropertyBlobValue : global::ProtoBuf.IExtensible
  {
    public PropertyBlobValue() {}
    
    /// <summary>
    /// The setter stores the array reference as given, so changing the array after assignment
    /// changes what will be encoded.
    /// </summary>
    private byte[] _Bytes;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Bytes", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] Bytes
    {
      get { return _Bytes; }
      set { _Bytes = value; }
    }
    private string _Name;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      get { return _Name ?? ""; }
      set { _Name = value; }
    }
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Xml.Serialization.XmlIgnore]
    public bool NameSpecified
    {
      get { return _Name != null; }
      set { if (value == (_Name == null)) _Name = value ? Name : null; }
    }
    private bool ShouldSerializeName() { return NameSpecified; }
    private void ResetName() { NameSpecified = false; }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }

  /// <summary>
  /// One value of a property as an optional string, an optional blob, both or neither; this class
  /// does not enforce that exactly one is present, so readers should check StringValueSpecified and
  /// BlobValue for null.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PropertyValue")]
  public class PropertyValue : global::ProtoBuf.IExtensible
  {
    public PropertyValue() {}
    
    private string _StringValue;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"StringValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string StringValue
    {
      get { return _StringValue ?? ""; }
      set { _StringValue = value; }
    }
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Xml.Serialization.XmlIgnore]
    public bool StringValueSpecified
    {
      get { return _StringValue != null; }
      set { if (value == (_StringValue == null)) _StringValue = value ? StringValue : null; }
    }
    private bool ShouldSerializeStringValue() { return StringValueSpecified; }
    private void ResetStringValue() { StringValueSpecified = false; }

    /// <summary>
    /// Null means no blob was sent; it is independent of StringValue, so setting one does not clear
    /// the other.
    /// </summary>
    private Telviren.Recorder.ControlMessages.PropertyBlobValue _BlobValue = null;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"BlobValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public Telviren.Recorder.ControlMessages.PropertyBlobValue BlobValue
    {
      get { return _BlobValue; }
      set { _BlobValue = value; }
    }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }

  /// <summary>
  /// A key with a list of values, so one key can carry several values: a collection with three
  /// entries sends three PropertyValue items under tag 2.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Property")]
  public class Property : global::ProtoBuf.IExtensible
  {
    public Property() {}
    
    /// <summary>
    /// Required and null in a new instance; duplicate keys across Property items in the same list
    /// are not detected here.
    /// </summary>
    private string _Key;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Key", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Key
    {
      get { return _Key; }
      set { _Key = value; }
    }
    /// <summary>
    /// Same read-only list rule as the other repeated members: add to it, never replace it, and
    /// order is kept as received.
    /// </summary>
    private readonly global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.PropertyValue> _Values = new global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.PropertyValue>();
    [global::ProtoBuf.ProtoMember(2, Name=@"Values", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.PropertyValue> Values
    {
      get { return _Values; }
    }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }

  /// <summary>
  /// Editor geometry for a node: a required Point and Size, both reference types that stay null in
  /// a new instance until assigned.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LayoutInformation")]
  public class LayoutInformation : global::ProtoBuf.IExtensible
  {
    public LayoutInformation() {}
    
    private Telviren.Recorder.ControlMessages.Point _Location;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Location", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public Telviren.Recorder.ControlMessages.Point Location
    {
      get { return _Location; }
      set { _Location = value; }
    }
    private Telviren.Recorder.ControlMessages.Size _Size;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"Size", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public Telviren.Recorder.ControlMessages.Size Size
    {
      get { return _Size; }
      set { _Size = value; }
    }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }

  /// <summary>
  /// Names the connectors at each end of a drawn connection as two required strings, with no check
  /// against any component's connectors here.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ConnectionLayoutInformation")]
  public class ConnectionLayoutInformation : global::ProtoBuf.IExtensible
  {
    public ConnectionLayoutInformation() {}
    
    private string _SourceConnector;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"SourceConnector", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string SourceConnector
    {
      get { return _SourceConnector; }
      set { _SourceConnector = value; }
    }
    private string _SinkConnector;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"SinkConnector", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string SinkConnector
    {
      get { return _SinkConnector; }
      set { _SinkConnector = value; }
    }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }

  /// <summary>
  /// Integer X and Y pair; being a class, one instance assigned to two layouts is shared, so
  /// changing it moves both.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Point")]
  public class Point : global::ProtoBuf.IExtensible
  {
    public Point() {}
    
    private int _X;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"X", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int X
    {
      get { return _X; }
      set { _X = value; }
    }
    private int _Y;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"Y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Y
    {
      get { return _Y; }
      set { _Y = value; }
    }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }

  /// <summary>
  /// Integer Width and Height with no range check, so zero or negative values pass through
  /// unchanged.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Size")]
  public class Size : global::ProtoBuf.IExtensible
  {
    public Size() {}
    
    private int _Width;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Width", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Width
    {
      get { return _Width; }
      set { _Width = value; }
    }
    private int _Height;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"Height", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int Height
    {
      get { return _Height; }
      set { _Height = value; }
    }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }

  /// <summary>
  /// Schema entry for one property a plugin accepts: name, value type, required flag, allowed
  /// values, and optional description, collection flag and default. DefaultValue travels as a
  /// string whatever ValueType says, so converting it to the typed value is left to the reader.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PipelineComponentPropertyDefinition")]
  public class PipelineComponentPropertyDefinition : global::ProtoBuf.IExtensible
  {
    public PipelineComponentPropertyDefinition() {}
    
    private string _Name;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }
    /// <summary>
    /// Holds STRING (0) in a new instance, and as a required member that value is written even if
    /// never set.
    /// </summary>
    private Telviren.Recorder.ControlMessages.PipelineComponentPropertyDefinition.PipelineComponentPropertyValueType _ValueType;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"ValueType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public Telviren.Recorder.ControlMessages.PipelineComponentPropertyDefinition.PipelineComponentPropertyValueType ValueType
    {
      get { return _ValueType; }
      set { _ValueType = value; }
    }
    /// <summary>
    /// Required on the wire, so false is written explicitly rather than omitted.
    /// </summary>
    private bool _Required;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"Required", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool Required
    {
      get { return _Required; }
      set { _Required = value; }
    }
    /// <summary>
    /// A repeated field with zero items writes nothing, so an empty ValidValues cannot be told
    /// apart on the wire from one that was never filled.
    /// </summary>
    private readonly global::System.Collections.Generic.List<string> _ValidValues = new global::System.Collections.Generic.List<string>();
    [global::ProtoBuf.ProtoMember(4, Name=@"ValidValues", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<string> ValidValues
    {
      get { return _ValidValues; }
    }
  
    private string _Description;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Description
    {
      get { return _Description ?? ""; }
      set { _Description = value; }
    }
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Xml.Serialization.XmlIgnore]
    public bool DescriptionSpecified
    {
      get { return _Description != null; }
      set { if (value == (_Description == null)) _Description = value ? Description : null; }
    }
    private bool ShouldSerializeDescription() { return DescriptionSpecified; }
    private void ResetDescription() { DescriptionSpecified = false; }

    private bool? _IsCollectionProperty;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"IsCollectionProperty", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool IsCollectionProperty
    {
      // Absent reads as false; IsCollectionPropertySpecified distinguishes that from an explicit
      // false.
      get { return _IsCollectionProperty ?? false; }
      set { _IsCollectionProperty = value; }
    }
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Xml.Serialization.XmlIgnore]
    public bool IsCollectionPropertySpecified
    {
      get { return _IsCollectionProperty != null; }
      set { if (value == (_IsCollectionProperty == null)) _IsCollectionProperty = value ? IsCollectionProperty : null; }
    }
    private bool ShouldSerializeIsCollectionProperty() { return IsCollectionPropertySpecified; }
    private void ResetIsCollectionProperty() { IsCollectionPropertySpecified = false; }

    private string _DefaultValue;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"DefaultValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string DefaultValue
    {
      // Absent reads as an empty string; DefaultValueSpecified distinguishes no default from an
      // empty default.
      get { return _DefaultValue ?? ""; }
      set { _DefaultValue = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool DefaultValueSpecified
    {
      get { return _DefaultValue != null; }
      set { if (value == (_DefaultValue == null)) _DefaultValue = value ? DefaultValue : null; }
    }
    private bool ShouldSerializeDefaultValue() { return DefaultValueSpecified; }
    private void ResetDefaultValue() { DefaultValueSpecified = false; }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Wire values are the listed numbers, which skip 9; an added member needs a number not already
    /// listed, and existing numbers must stay fixed for stored data to stay readable.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"PipelineComponentPropertyValueType")]
    public enum PipelineComponentPropertyValueType
    {
            
      [global::ProtoBuf.ProtoEnum(Name=@"STRING", Value=0)]
      STRING = 0,
            
      [global::ProtoBuf.ProtoEnum(Name=@"BOOLEAN", Value=1)]
      BOOLEAN = 1,
            
      [global::ProtoBuf.ProtoEnum(Name=@"DOUBLE", Value=2)]
      DOUBLE = 2,
            
      [global::ProtoBuf.ProtoEnum(Name=@"INTEGER", Value=3)]
      INTEGER = 3,
            
      [global::ProtoBuf.ProtoEnum(Name=@"FILESIZE", Value=4)]
      FILESIZE = 4,
            
      [global::ProtoBuf.ProtoEnum(Name=@"TIMESPAN", Value=5)]
      TIMESPAN = 5,
            
      [global::ProtoBuf.ProtoEnum(Name=@"BLOB", Value=6)]
      BLOB = 6,
            
      [global::ProtoBuf.ProtoEnum(Name=@"EPSG", Value=7)]
      EPSG = 7,
            
      [global::ProtoBuf.ProtoEnum(Name=@"SENSORCONFIGURATION", Value=8)]
      SENSORCONFIGURATION = 8,
            
      [global::ProtoBuf.ProtoEnum(Name=@"DIRECTORY", Value=10)]
      DIRECTORY = 10,
            
      [global::ProtoBuf.ProtoEnum(Name=@"KVPLIST", Value=11)]
      KVPLIST = 11
    }
  
  }

  /// <summary>
  /// Advertises a plugin: required Name and DisplayName, the property definitions it supports,
  /// required IsReceiving and IsSending flags, and an optional image as raw bytes.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PipelineComponentPlugin")]
  public class PipelineComponentPlugin : global::ProtoBuf.IExtensible
  {
    public PipelineComponentPlugin() {}
    
    private string _Name;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }
    private string _DisplayName;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"DisplayName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string DisplayName
    {
      get { return _DisplayName; }
      set { _DisplayName = value; }
    }
    /// <summary>
    /// Schemas for the properties a PipelineComponentDefinition using this plugin may carry; only
    /// this list is shown, and no matching against Property keys happens in this class.
    /// </summary>
    private readonly global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.PipelineComponentPropertyDefinition> _SupportedProperties = new global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.PipelineComponentPropertyDefinition>();
    [global::ProtoBuf.ProtoMember(3, Name=@"SupportedProperties", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Telviren.Recorder.ControlMessages.PipelineComponentPropertyDefinition> SupportedProperties
    {
      get { return _SupportedProperties; }
    }
  
    /// <summary>
    /// Both flags are required and so written even when false; nothing here restricts the
    /// combination, so a plugin may set both, one or neither.
    /// </summary>
    private bool _IsReceiving;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"IsReceiving", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool IsReceiving
    {
      get { return _IsReceiving; }
      set { _IsReceiving = value; }
    }
    private bool _IsSending;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"IsSending", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool IsSending
    {
      get { return _IsSending; }
      set { _IsSending = value; }
    }
    private byte[] _Image;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Image", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] Image
    {
      // Returns the stored array or null, so callers must handle a null Image whenever
      // ImageSpecified is false.
      get { return _Image ?? default(byte[]); }
      set { _Image = value; }
    }
    [global::System.Xml.Serialization.XmlIgnore]
    [global::System.ComponentModel.Browsable(false)]
    public bool ImageSpecified
    {
      get { return _Image != null; }
      set { if (value == (_Image == null)) _Image = value ? Image : null; }
    }
    private bool ShouldSerializeImage() { return ImageSpecified; }
    private void ResetImage() { ImageSpecified = false; }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }
  
  /// <summary>
  /// Optional lower and upper bounds that each read as 0.0 when absent, so a range with neither
  /// bound looks like 0 to 0 through the getters; only MinimumSpecified and MaximumSpecified reveal
  /// that no bound was given, and nothing checks Minimum against Maximum.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NumericRange")]
  public class NumericRange : global::ProtoBuf.IExtensible
  {
    public NumericRange() {}
    
    private double? _Minimum;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Minimum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public double Minimum
    {
      get { return _Minimum ?? 0.0; }
      set { _Minimum = value; }
    }
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Xml.Serialization.XmlIgnore]
    public bool MinimumSpecified
    {
      get { return _Minimum != null; }
      // Setting MinimumSpecified to true on an absent bound stores 0.0 as an explicit minimum;
      // setting it to false discards whatever value was held.
      set { if (value == (_Minimum == null)) _Minimum = value ? Minimum : null; }
    }
    private bool ShouldSerializeMinimum() { return MinimumSpecified; }
    private void ResetMinimum() { MinimumSpecified = false; }

    private double? _Maximum;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Maximum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public double Maximum
    {
      get { return _Maximum ?? 0.0; }
      set { _Maximum = value; }
    }
    [global::System.ComponentModel.Browsable(false)]
    [global::System.Xml.Serialization.XmlIgnore]
    public bool MaximumSpecified
    {
      get { return _Maximum != null; }
      // Same toggle as for the minimum: true on an absent field stores 0.0, false drops the stored
      // maximum back to absent.
      set { if (value == (_Maximum == null)) _Maximum = value ? Maximum : null; }
    }
    private bool ShouldSerializeMaximum() { return MaximumSpecified; }
    private void ResetMaximum() { MaximumSpecified = false; }
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    private global::ProtoBuf.IExtension extensionObject;
  }
}
