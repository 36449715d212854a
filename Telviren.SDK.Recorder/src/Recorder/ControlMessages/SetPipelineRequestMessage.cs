using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
    /// <summary>"Client" to "server" message to set a whole pipeline (with a tree structure of components),
    /// which replaces the existing pipeline</summary>
    [Serializable, ProtoContract(Name = @"SetPipelineRequestMessage")]
    public partial class SetPipelineRequestMessage : IExtensible
    {
        /// <summary>
        /// Required; serializing without a pipeline fails, and the server replaces its whole
        /// current pipeline with this one.
        /// </summary>
        private Pipeline _Pipeline;
        /// <summary>The new pipeline</summary>
        [ProtoMember(1, IsRequired = true, Name = @"Pipeline", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Pipeline Pipeline
        {
            get { return _Pipeline; }
            set { _Pipeline = value; }
        }
        /// <summary>
        /// Keeps unknown fields across a round trip.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
