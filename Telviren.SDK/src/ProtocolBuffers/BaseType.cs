/*
 * Protobuf contract for the top-level message: a required SourceId plus repeated Coordinates,
 * Data, Commands, SystemInfo, Events and Sensors collections. Each collection is a readonly list
 * created with the object and exposed by a getter only. Protobuf-net therefore appends decoded
 * items to the existing list, and callers fill it with Add rather than replacing it. Field numbers
 * rise in steps of ten from 50, which leaves the numbers between them unused.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.ProtocolBuffers.Coordinates;
using Telviren.SDK.ProtocolBuffers.Data;
using Telviren.SDK.ProtocolBuffers.Commands;
using Telviren.SDK.ProtocolBuffers.SystemInfo;
using Telviren.SDK.ProtocolBuffers.Events;
using Telviren.SDK.ProtocolBuffers.Sensors;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers
{
    [Serializable, ProtoContract(Name = "BaseType")]
    public class BaseType : IExtensible
    {
        /// <summary>
        /// Coordinates are written under field 50 even though this backing list is declared before
        /// SourceId. Wire identity comes from the ProtoMember tag, not from declaration order.
        /// </summary>
        private readonly List<Coordinate> _Coordinates = new List<Coordinate>();
        private string _SourceId;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = "SourceId", DataFormat = DataFormat.Default)]
        public string SourceId
        {
            get { return _SourceId; }
            set { _SourceId = value; }
        }

        private readonly List<Data.Data> _Data = new List<Data.Data>();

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

        private readonly List<Commands.Command> _Commands = new List<Commands.Command>();

        [ProtoMember(70, Name = "Commands", DataFormat = DataFormat.Default)]
        public List<Commands.Command> Commands
        {
            get { return _Commands; }
        }

        private readonly List<SystemInfo.BaseSystemInfo> _SystemInfo = new List<SystemInfo.BaseSystemInfo>();

        [ProtoMember(80, Name = "SystemInfo", DataFormat = DataFormat.Default)]
        public List<SystemInfo.BaseSystemInfo> SystemInfo
        {
            get { return _SystemInfo; }
        }

        private readonly List<Events.Event> _Events = new List<Events.Event>();

        [ProtoMember(90, Name = "Events", DataFormat = DataFormat.Default)]
        public List<Events.Event> Events
        {
            get { return _Events; }
        }

        private readonly List<Sensors.Sensor> _Sensors = new List<Sensors.Sensor>();

        /// <summary>
        /// An empty list writes nothing for its field, so a reader cannot tell an empty collection
        /// from an absent one.
        /// </summary>
        [ProtoMember(100, Name = "Sensors", DataFormat = DataFormat.Default)]
        public List<Sensors.Sensor> Sensors
        {
            get { return _Sensors; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
