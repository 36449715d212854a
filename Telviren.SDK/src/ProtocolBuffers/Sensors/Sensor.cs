/*
 * Describes one sensor reading as a protocol-buffer message. Its scalar fields sit in nullable
 * backing fields, so an unset field can be told apart from a zero or an empty one. Each scalar has
 * a Specified property and a ShouldSerialize method, which protobuf-net checks to decide whether
 * to write the field. The eight repeated fields are readonly lists exposed without setters, so the
 * serializer fills them in place, and an empty list writes nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Sensors
{
    /// <summary>
    /// One sensor reading: its name, value type, unit and shape, with the values in the list that
    /// matches the type.
    /// </summary>
    [Serializable, ProtoContract(Name = "Sensor")]
    public class Sensor : IExtensible
    {
        private string _Name;
        private int? _Data;
        private Units.Unit _Units;
        private int? _Structure;
        private readonly List<int> _Dimension = new List<int>();
        private readonly List<string> _StrValue = new List<string>();
        private readonly List<int> _IntValue = new List<int>();
        private readonly List<double> _DoubleValue = new List<double>();
        private readonly List<float> _FloatValue = new List<float>();
        private readonly List<long> _LongValue = new List<long>();
        private readonly List<uint> _UnsignedIntValue = new List<uint>();
        private readonly List<ulong> _UnsignedLongValue = new List<ulong>();
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "Name", DataFormat = DataFormat.Default)]
        public string Name
        {
            // An unset name reads as an empty string, so only NameSpecified tells an unset name
            // from an empty one.
            get { return _Name ?? ""; }
            set { _Name = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool NameSpecified
        {
            get { return _Name != null; }
            // Only a change of state acts: setting true on an unset name stores the empty string
            // from the getter, and setting false clears it to null. Setting the state the name
            // already has does nothing.
            set { if (value == (_Name == null)) _Name = value ? Name : null; }
        }

        /// <summary>
        /// protobuf-net writes field 1 only when this returns true; ResetName clears the value
        /// through NameSpecified.
        /// </summary>
        private bool ShouldSerializeName() { return NameSpecified; }
        private void ResetName() { NameSpecified = false; }

        /// <summary>
        /// Value type, with the numbers of Interfaces.Enumerations.DataTypes.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = "Data", DataFormat = DataFormat.TwosComplement)]
        public int Data
        {
            // An unset value reads as 0, which DataSpecified tells apart from a stored 0.
            get { return _Data ?? default(int); }
            set { _Data = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool DataSpecified
        {
            get { return _Data != null; }
            // This follows the same pattern as NameSpecified: marking an unset value as specified
            // stores 0, and clearing it drops the value.
            set { if (value == (_Data == null)) _Data = value ? Data : null; }
        }

        private bool ShouldSerializeData() { return DataSpecified; }
        private void ResetData() { DataSpecified = false; }

        /// <summary>
        /// Null, and not written, when the reading has no unit.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = "Units", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public Units.Unit Units
        {
            get { return _Units; }
            set { _Units = value; }
        }

        /// <summary>
        /// Shape of the values, with the numbers of Interfaces.Enumerations.StructureTypes.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = "Structure", DataFormat = DataFormat.TwosComplement)]
        public int Structure
        {
            get { return _Structure ?? default(int); }
            set { _Structure = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool StructureSpecified
        {
            get { return _Structure != null; }
            // As with Data, marking an unset Structure as specified stores 0.
            set { if (value == (_Structure == null)) _Structure = value ? Structure : null; }
        }

        private bool ShouldSerializeStructure() { return StructureSpecified; }
        private void ResetStructure() { StructureSpecified = false; }

        /// <summary>
        /// Size of each dimension of a vector or matrix.
        /// </summary>
        [ProtoMember(5, Name = "Dimension", DataFormat = DataFormat.TwosComplement)]
        public List<int> Dimension { get { return _Dimension; } }

        /// <summary>
        /// Each element is written with its own field tag, because none of these lists asks for
        /// packing.
        /// </summary>
        [ProtoMember(6, Name = "StrValue", DataFormat = DataFormat.Default)]
        public List<string> StrValue { get { return _StrValue; } }

        [ProtoMember(7, Name = "IntValue", DataFormat = DataFormat.TwosComplement)]
        public List<int> IntValue { get { return _IntValue; } }

        [ProtoMember(8, Name = "DoubleValue", DataFormat = DataFormat.TwosComplement)]
        public List<double> DoubleValue { get { return _DoubleValue; } }

        /// <summary>
        /// FixedSize writes each float as four raw bytes rather than as a varint.
        /// </summary>
        [ProtoMember(9, Name = "FloatValue", DataFormat = DataFormat.FixedSize)]
        public List<float> FloatValue { get { return _FloatValue; } }

        [ProtoMember(10, Name = "LongValue", DataFormat = DataFormat.TwosComplement)]
        public List<long> LongValue { get { return _LongValue; } }

        [ProtoMember(11, Name = "UnsignedIntValue", DataFormat = DataFormat.TwosComplement)]
        public List<uint> UnsignedIntValue { get { return _UnsignedIntValue; } }

        [ProtoMember(12, Name = "UnsignedLongValue", DataFormat = DataFormat.TwosComplement)]
        public List<ulong> UnsignedLongValue { get { return _UnsignedLongValue; } }

        /// <summary>
        /// Fields with numbers not declared here are kept in extensionObject on reading and written
        /// back out, so they survive a round trip.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
