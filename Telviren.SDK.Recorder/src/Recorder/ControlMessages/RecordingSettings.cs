/*
 * Holds the recording configuration that Pipeline carries as field 2: a required Name, an optional
 * suffix, lists of pipeline components and their connections, and two optional 64-bit size limits.
 * Each optional scalar uses a nullable backing field, a getter fallback, a Specified flag and
 * ShouldSerialize/Reset methods found by naming convention, so unset values stay off the wire and
 * read back as "" or 0. The lists are get-only and never null, and deserialization appends to
 * them.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Generic;
using ProtoBuf;
namespace Telviren.Recorder.ControlMessages
{
    /// <summary>
    /// Recording configuration. Field numbers are not in declaration order: NameSuffix is 6, and
    /// the wire order follows the numbers.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RecordingSettings")]
    public class RecordingSettings : global::ProtoBuf.IExtensible
    {
        public RecordingSettings() { }

        private string _Name;
        /// <summary>
        /// Unlike NameSuffix, this has no fallback getter, so an unset Name reads as null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _NameSuffix;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"NameSuffix", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string NameSuffix
        {
            // An absent suffix reads as "".
            get { return _NameSuffix ?? ""; }
            // Assigning null here has the same effect as setting NameSuffixSpecified to false.
            set { _NameSuffix = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool NameSuffixSpecified
        {
            get { return _NameSuffix != null; }
            // Example: unset, then true stores "" so an empty string is sent; with "a" stored,
            // true leaves it unchanged and false clears it to null.
            set { if (value == (_NameSuffix == null)) _NameSuffix = value ? this.NameSuffix : null; }
        }
        private bool ShouldSerializeNameSuffix() { return NameSuffixSpecified; }
        private void ResetNameSuffix() { NameSuffixSpecified = false; }

        /// <summary>
        /// Components and their connections are separate lists. Nothing here checks that the
        /// connections refer to components present in the list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<PipelineComponentDefinition> _PipelineComponents = new global::System.Collections.Generic.List<PipelineComponentDefinition>();
        /// <summary>
        /// Get-only and never null; deserialization appends components, so callers add to the list
        /// rather than replace it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"PipelineComponents", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<PipelineComponentDefinition> PipelineComponents
        {
            get { return _PipelineComponents; }
        }

        private readonly global::System.Collections.Generic.List<PipelineComponentConnection> _PipelineComponentConnections = new global::System.Collections.Generic.List<PipelineComponentConnection>();
        /// <summary>
        /// Same get-only rule; entries keep the order in which they are written to and read from
        /// the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"PipelineComponentConnections", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<PipelineComponentConnection> PipelineComponentConnections
        {
            get { return _PipelineComponentConnections; }
        }

        private ulong? _MaximumPipelineTotalSize;
        /// <summary>
        /// Unsigned 64-bit written as a varint. An absent value reads as 0, and
        /// MaximumPipelineTotalSizeSpecified shows whether 0 was actually sent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"MaximumPipelineTotalSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong MaximumPipelineTotalSize
        {
            get { return _MaximumPipelineTotalSize ?? 0; }
            // Assigning any value, 0 included, marks the field as specified, so it is then sent.
            set { _MaximumPipelineTotalSize = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool MaximumPipelineTotalSizeSpecified
        {
            get { return _MaximumPipelineTotalSize != null; }
            // Setting true on an unset field stores 0, the getter fallback.
            set { if (value == (_MaximumPipelineTotalSize == null)) _MaximumPipelineTotalSize = value ? this.MaximumPipelineTotalSize : null; }
        }
        /// <summary>
        /// protobuf-net calls this by name before writing field 4, so an unset limit is left out
        /// entirely.
        /// </summary>
        private bool ShouldSerializeMaximumPipelineTotalSize() { return MaximumPipelineTotalSizeSpecified; }
        private void ResetMaximumPipelineTotalSize() { MaximumPipelineTotalSizeSpecified = false; }

        private ulong? _MaximumPipelineSingleFileSize;
        /// <summary>
        /// Same rules as the total size. An absent value reads as 0, and ...Specified separates
        /// that from an explicit 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"MaximumPipelineSingleFileSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong MaximumPipelineSingleFileSize
        {
            get { return _MaximumPipelineSingleFileSize ?? 0; }
            // As with the total size, assigning 0 here still sends an explicit 0.
            set { _MaximumPipelineSingleFileSize = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool MaximumPipelineSingleFileSizeSpecified
        {
            get { return _MaximumPipelineSingleFileSize != null; }
            // Example: unset, then true stores 0 and sends it; with 500 stored, false sets null
            // and the field is dropped.
            set { if (value == (_MaximumPipelineSingleFileSize == null)) _MaximumPipelineSingleFileSize = value ? this.MaximumPipelineSingleFileSize : null; }
        }
        private bool ShouldSerializeMaximumPipelineSingleFileSize() { return MaximumPipelineSingleFileSizeSpecified; }
        private void ResetMaximumPipelineSingleFileSize() { MaximumPipelineSingleFileSizeSpecified = false; }
        /// <summary>
        /// Keeps unrecognised fields so a peer's newer fields survive passing through this class.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
