/*
 * A protobuf-net message describing one configurable grabber property: its name, value type,
 * whether it is required, allowed values, aliases, an optional numeric range, an availability
 * level and a category. Optional scalar fields are kept in nullable or null-able backing fields,
 * so "never set" and "set to the default" stay distinct. Each of these fields has a paired
 * XxxSpecified property plus private ShouldSerializeXxx and ResetXxx methods. Serializers and
 * designers that follow that naming convention use them to decide whether to write the field.
 * Unknown fields read from the wire are kept in the extension object, so they survive a
 * read-then-write round trip.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Generic;
using ProtoBuf;
namespace Telviren.Recorder.ControlMessages
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GrabberPropertyDefinition")]
    public class GrabberPropertyDefinition : global::ProtoBuf.IExtensible
    {
        public GrabberPropertyDefinition() { }

        private string _Name;
        /// <summary>
        /// Field 1 is marked required, so protobuf-net writes it even when it holds its default
        /// value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private GrabberPropertyDefinition.GrabberPropertyValueType _ValueType;
        /// <summary>
        /// TwosComplement encodes the enum as its plain integer value, so the wire carries the
        /// numbers declared in GrabberPropertyValueType.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"ValueType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public GrabberPropertyDefinition.GrabberPropertyValueType ValueType
        {
            get { return _ValueType; }
            set { _ValueType = value; }
        }
        private bool _Required;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"Required", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Required
        {
            get { return _Required; }
            set { _Required = value; }
        }
        /// <summary>
        /// The list has no setter, so callers fill it with Add. Deserialization has to populate
        /// this same instance, and repeated field 4 entries are appended in wire order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _ValidValues = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(4, Name = @"ValidValues", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> ValidValues
        {
            get { return _ValidValues; }
        }

        private string _Description;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Description
        {
            // An unset description reads as "", so the getter alone cannot tell unset from empty;
            // DescriptionSpecified makes that distinction.
            get { return _Description ?? ""; }
            set { _Description = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool DescriptionSpecified
        {
            get { return _Description != null; }
            // The assignment runs only when the requested state differs from the current one. For
            // example, setting true while the field is null passes the check (true == true) and
            // stores this.Description, which is "". Setting false while it holds "abc" passes
            // (false == false) and clears it to null. Setting true while it holds "abc" fails the
            // check (true == false) and keeps "abc".
            set { if (value == (_Description == null)) _Description = value ? this.Description : null; }
        }
        /// <summary>
        /// Returning DescriptionSpecified means an unset description is left out of the output,
        /// while an explicitly set "" is still written.
        /// </summary>
        private bool ShouldSerializeDescription() { return DescriptionSpecified; }
        private void ResetDescription() { DescriptionSpecified = false; }

        /// <summary>
        /// A bool? is used so an absent field 6 can be told apart from an explicit false. The
        /// public getter hides that by reading null as false.
        /// </summary>
        private bool? _IsCollectionProperty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"IsCollectionProperty", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool IsCollectionProperty
        {
            get { return _IsCollectionProperty ?? false; }
            set { _IsCollectionProperty = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool IsCollectionPropertySpecified
        {
            get { return _IsCollectionProperty != null; }
            // Turning this on while the field is unset stores false, the getter's default, so the
            // field becomes present with value false.
            set { if (value == (_IsCollectionProperty == null)) _IsCollectionProperty = value ? this.IsCollectionProperty : null; }
        }
        private bool ShouldSerializeIsCollectionProperty() { return IsCollectionPropertySpecified; }
        private void ResetIsCollectionProperty() { IsCollectionPropertySpecified = false; }

        private string _DefaultValue;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"DefaultValue", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string DefaultValue
        {
            // As with Description, unset reads as "", so check DefaultValueSpecified before
            // treating "" as a real default.
            get { return _DefaultValue ?? ""; }
            set { _DefaultValue = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool DefaultValueSpecified
        {
            get { return _DefaultValue != null; }
            set { if (value == (_DefaultValue == null)) _DefaultValue = value ? this.DefaultValue : null; }
        }
        private bool ShouldSerializeDefaultValue() { return DefaultValueSpecified; }
        private void ResetDefaultValue() { DefaultValueSpecified = false; }

        /// <summary>
        /// Null means field 8 was absent; the getter reports false in that case, so use
        /// HasSuggestionsProviderSpecified to tell absent from false.
        /// </summary>
        private bool? _HasSuggestionsProvider;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"HasSuggestionsProvider", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool HasSuggestionsProvider
        {
            get { return _HasSuggestionsProvider ?? false; }
            set { _HasSuggestionsProvider = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool HasSuggestionsProviderSpecified
        {
            get { return _HasSuggestionsProvider != null; }
            set { if (value == (_HasSuggestionsProvider == null)) _HasSuggestionsProvider = value ? this.HasSuggestionsProvider : null; }
        }
        private bool ShouldSerializeHasSuggestionsProvider() { return HasSuggestionsProviderSpecified; }
        private void ResetHasSuggestionsProvider() { HasSuggestionsProviderSpecified = false; }

        /// <summary>
        /// Field 9 is repeated and behaves like ValidValues: there is no setter, callers add to the
        /// existing list, and deserialization appends to it.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _Aliases = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(9, Name = @"Aliases", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> Aliases
        {
            get { return _Aliases; }
        }

        /// <summary>
        /// Range has no Specified pair. Null itself marks it absent, and the DefaultValue(null)
        /// attribute treats null as its default.
        /// </summary>
        private NumericRange _Range;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"Range", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public NumericRange Range
        {
            get { return _Range; }
            set { _Range = value; }
        }

        private PropertyAvailability? _Availability;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"Availability", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public PropertyAvailability Availability
        {
            // An unset availability reads as Unavailable. Code that must know whether field 11 was
            // actually sent should check AvailabilitySpecified.
            get { return _Availability ?? PropertyAvailability.Unavailable; }
            set { _Availability = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool AvailabilitySpecified
        {
            get { return _Availability != null; }
            // Turning this on while unset stores Unavailable, the value the getter falls back to.
            set { if (value == (_Availability == null)) _Availability = value ? this.Availability : null; }
        }
        private bool ShouldSerializeAvailability() { return AvailabilitySpecified; }
        private void ResetAvailability() { AvailabilitySpecified = false; }

        private string _Category;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"Category", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Category
        {
            // Unset reads as "", so empty and missing look alike here; CategorySpecified separates
            // them.
            get { return _Category ?? ""; }
            set { _Category = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool CategorySpecified
        {
            get { return _Category != null; }
            set { if (value == (_Category == null)) _Category = value ? this.Category : null; }
        }
        private bool ShouldSerializeCategory() { return CategorySpecified; }
        private void ResetCategory() { CategorySpecified = false; }
        /// <summary>
        /// Holds wire fields this class does not declare. It is created lazily by
        /// Extensible.GetExtensionObject only when createIfMissing is true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        /// <summary>
        /// The numbers here are the values on the wire, so renumbering a member changes how data
        /// already stored or exchanged is read. A ValueType that was never set reads as STRING,
        /// because STRING is 0.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"GrabberPropertyValueType")]
        public enum GrabberPropertyValueType
        {

            [global::ProtoBuf.ProtoEnum(Name = @"STRING", Value = 0)]
            STRING = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"BOOLEAN", Value = 1)]
            BOOLEAN = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"DOUBLE", Value = 2)]
            DOUBLE = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"INTEGER", Value = 3)]
            INTEGER = 3,
            [global::ProtoBuf.ProtoEnum(Name = @"FILESIZE", Value = 4)]
            FILESIZE = 4,
            [global::ProtoBuf.ProtoEnum(Name = @"TIMESPAN", Value = 5)]
            TIMESPAN = 5,
            [global::ProtoBuf.ProtoEnum(Name = @"BLOB", Value = 6)]
            BLOB = 6,
            [global::ProtoBuf.ProtoEnum(Name = @"EPSG", Value = 7)]
            EPSG = 7,
            [global::ProtoBuf.ProtoEnum(Name = @"SENSORCONFIGURATION", Value = 8)]
            SENSORCONFIGURATION = 8,
            [global::ProtoBuf.ProtoEnum(Name = @"COMMAND", Value = 9)]
            COMMAND = 9,
            [global::ProtoBuf.ProtoEnum(Name = @"DIRECTORY", Value = 10)]
            DIRECTORY = 10,
            [global::ProtoBuf.ProtoEnum(Name = @"KVPLIST", Value = 11)]
            KVPLIST = 11,
            [global::ProtoBuf.ProtoEnum(Name = @"FILE", Value = 12)]
            FILE = 12
        }
    }
}
