/*
 * A protobuf-net message carrying a lower and an upper stream index count, both required integer
 * fields. Fields it does not declare are kept in the extension object across a round trip.
 */
using System;
using System.Xml.Serialization;
using ProtoBuf;
namespace Telviren.Recorder.ControlMessages
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GrabberStreamIndexConfigurationMessage")]
    public class GrabberStreamIndexConfigurationMessage : global::ProtoBuf.IExtensible
    {
        public GrabberStreamIndexConfigurationMessage() { }

        /// <summary>
        /// Both counts default to 0 and are written as plain varints. This class does not check
        /// that the minimum is at most the maximum, or that either is non-negative.
        /// </summary>
        private int _MinimumStreamIndexCount;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"MinimumStreamIndexCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int MinimumStreamIndexCount
        {
            get { return _MinimumStreamIndexCount; }
            set { _MinimumStreamIndexCount = value; }
        }
        private int _MaximumStreamIndexCount;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"MaximumStreamIndexCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int MaximumStreamIndexCount
        {
            get { return _MaximumStreamIndexCount; }
            set { _MaximumStreamIndexCount = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
