/*
 * Declares the pipeline stop request, which has no fields. An empty instance assigned to
 * RequestBase.StopPipelineRequest (tag 53) is the request, and unknown incoming fields go to the
 * extension object.
 */
using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
    /// <summary>"Client" to "server" message to stop pipeline.</summary>
    [Serializable, ProtoContract(Name = @"StopPipelineRequestMessage")]
    public partial class StopPipelineRequestMessage : IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
