using System;
using System.Collections.Generic;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers
{
    /// <summary>
    /// One record of a stream's .idx file: where its BaseType message lies in the .dat file, with
    /// the message's coordinates and its data blocks without their buffers.
    /// </summary>
    [Serializable, ProtoContract(Name = "IndexEntry")]
    public class IndexEntry : IExtensible
    {
        private ulong _Offset;
        private uint _Length;
        private readonly List<Coordinate> _Coordinates = new List<Coordinate>();
        private readonly List<Data.Data> _Data = new List<Data.Data>();
        private readonly List<IndexEntryDataCoordinates> _DataCoordinates = new List<IndexEntryDataCoordinates>();
        private IExtension extensionObject;

        /// <summary>
        /// Position of the message's length prefix in the .dat file.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = "Offset", DataFormat = DataFormat.TwosComplement)]
        public ulong Offset
        {
            get { return _Offset; }
            set { _Offset = value; }
        }

        /// <summary>
        /// Bytes taken by the message in the .dat file, its length prefix included.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = "Length", DataFormat = DataFormat.TwosComplement)]
        public uint Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        /// <summary>
        /// The same field numbers as the matching lists of BaseType.
        /// </summary>
        [ProtoMember(50, Name = "Coordinates", DataFormat = DataFormat.Default)]
        public List<Coordinate> Coordinates
        {
            get { return _Coordinates; }
        }

        [ProtoMember(60, Name = "Data", DataFormat = DataFormat.Default)]
        public List<Data.Data> Data
        {
            get { return _Data; }
        }

        /// <summary>
        /// The coordinates of each data block, in the order of the blocks.
        /// </summary>
        [ProtoMember(61, Name = "DataCoordinates", DataFormat = DataFormat.Default)]
        public List<IndexEntryDataCoordinates> DataCoordinates
        {
            get { return _DataCoordinates; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
