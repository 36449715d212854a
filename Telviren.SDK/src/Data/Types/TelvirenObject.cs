using ProtoBuf;
using System;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Base of the objects that legacy recordings store per device: an index and the grabber
    /// time. Subtype tags 20 to 22 must stay fixed, or stored data decodes as the wrong type; the
    /// image types are named, and protobuf-net looks them up when it first serializes one.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(20, "Telviren.SDK.Data.Types.SerializebleImage")]
    [ProtoInclude(21, typeof(SerializebleGPS))]
    [ProtoInclude(22, "Telviren.SDK.Data.Types.SerializableLadybugImage")]
    [Serializable]
    public class TelvirenObject
    {
        [ProtoMember(1)]
        public int index { get; set; }

        /// <summary>
        /// Time at which the grabber took the object.
        /// </summary>
        [ProtoMember(2)]
        public DateTime stamp { get; set; }
    }
}
