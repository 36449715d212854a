/*
 * Wraps one data block's coordinate list in a message of its own, since a protocol-buffer repeated
 * field cannot hold another repeated field directly; IndexEntry keeps one of these per block.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers
{
    /// <summary>
    /// The coordinates of one data block of an indexed message.
    /// </summary>
    [Serializable, ProtoContract(Name = "IndexEntryDataCoordinates")]
    public class IndexEntryDataCoordinates : IExtensible
    {
        /// <summary>
        /// The list is created once and never replaced, because the property has no setter;
        /// protobuf-net adds the coordinates it reads to this list.
        /// </summary>
        private readonly List<Coordinate> _Coordinates = new List<Coordinate>();
        private IExtension extensionObject;

        [ProtoMember(1, Name = "Coordinates", DataFormat = DataFormat.Default)]
        public List<Coordinate> Coordinates
        {
            get { return _Coordinates; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
