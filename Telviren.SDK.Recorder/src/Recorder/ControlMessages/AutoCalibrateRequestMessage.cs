/*
 * Declares the auto-calibration request, which has no fields of its own. An empty instance set on
 * RequestBase (tag 70) is the whole request, and unrecognised incoming fields are kept in the
 * extension object.
 */
using System;
using ProtoBuf;

namespace Telviren.Recorder.ControlMessages
{
    /// <summary>"Client" to "server" message to perform camera auto calibration.</summary>
    [Serializable, ProtoContract(Name = @"AutoCalibrateRequestMessage")]
    public partial class AutoCalibrateRequestMessage : IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
