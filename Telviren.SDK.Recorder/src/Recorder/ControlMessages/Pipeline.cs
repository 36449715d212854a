/*
 * Describes a whole recording pipeline as a protobuf-net message: a list of grabber definitions,
 * an optional RecordingSettings sub-message and an optional version number. The optional version
 * uses a nullable backing field, a getter fallback, a Specified flag and ShouldSerialize/Reset
 * methods that protobuf-net and XmlSerializer find by name, so it goes on the wire only when set.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Generic;
using ProtoBuf;
namespace Telviren.Recorder.ControlMessages
{
    /// <summary>
    /// Full pipeline description: grabbers plus optional recording settings.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Pipeline")]
    public class Pipeline : global::ProtoBuf.IExtensible
    {
        public Pipeline() { }
        
        /// <summary>
        /// Get-only and never null; deserialization adds grabbers to this existing list, so callers
        /// fill it in place instead of replacing it.
        /// </summary>
        private readonly global::System.Collections.Generic.List<GrabberDefinition> _Grabbers = new global::System.Collections.Generic.List<GrabberDefinition>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Grabbers", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<GrabberDefinition> Grabbers
        {
            get { return _Grabbers; }
        }

        /// <summary>
        /// Null means recording settings are absent from the message.
        /// </summary>
        private RecordingSettings _RecordingSettings;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"RecordingSettings", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public RecordingSettings RecordingSettings
        {
            get { return _RecordingSettings; }
            // Stores the reference as given, so later changes to that RecordingSettings object
            // show up in this message.
            set { _RecordingSettings = value; }
        }

        private int? _Version;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"Version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int Version
        {
            // When absent, this reads as 0. Use VersionSpecified to tell "no version sent" apart
            // from version 0.
            get { return _Version ?? 0; }
            set { _Version = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool VersionSpecified
        {
            get { return _Version != null; }
            // Only acts when the requested state differs: unset then true stores 0, which is then
            // sent; holding 7 then false clears it to null; holding 7 then true keeps 7.
            set { if (value == (_Version == null)) _Version = value ? this.Version : null; }
        }
        private bool ShouldSerializeVersion() { return VersionSpecified; }
        private void ResetVersion() { VersionSpecified = false; }
        /// <summary>
        /// Keeps fields this class does not recognise so they survive a round trip.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
