/*
 * Declares the pipeline start request, which has no fields. An empty instance assigned to
 * RequestBase.StartPipelineRequest (tag 50) is the request, and unknown incoming fields go to the
 * extension object.
 */
using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
    /// <summary>"Client" to "server" message to start pipeline.</summary>
    [Serializable, ProtoContract(Name = @"StartPipelineRequestMessage")]
    public partial class StartPipelineRequestMessage : IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
