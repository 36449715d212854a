/*
 * Protobuf contract for one orientation step: a required MyOrientation from the nested
 * OrientationType enum, plus optional Units, Quantity and Offset. The optional scalars use the
 * same nullable backing field and Specified pattern as Lens. When absent, Quantity falls back to
 * 0.0 and Offset to UNKNOWN_OFFSETTYPE.
 */
using System;
using System.ComponentModel;
using Telviren.SDK.ProtocolBuffers.Units;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Commands
{
    [Serializable, ProtoContract(Name = "Orientation")]
    public class Orientation : ProtoBuf.IExtensible
    {
        /// <summary>
        /// Values run from 1 to 13 and are encoded as varints through TwosComplement. These numbers
        /// must stay fixed, because they, not the names, go on the wire.
        /// </summary>
        [ProtoContract(Name = "OrientationType")]
        public enum OrientationType
        {
            [ProtoEnum(Name = "UNKNOWN_Orientation", Value = 1)]
            UNKNOWN_Orientation = 1,
            [ProtoEnum(Name = "LEFT", Value = 2)]
            LEFT = 2,
            [ProtoEnum(Name = "RIGHT", Value = 3)]
            RIGHT = 3,
            [ProtoEnum(Name = "UP", Value = 4)]
            UP = 4,
            [ProtoEnum(Name = "DOWN", Value = 5)]
            DOWN = 5,
            [ProtoEnum(Name = "ROLL", Value = 6)]
            ROLL = 6,
            [ProtoEnum(Name = "PITCH", Value = 7)]
            PITCH = 7,
            [ProtoEnum(Name = "YAW", Value = 8)]
            YAW = 8,
            [ProtoEnum(Name = "SENSITIVITY_X", Value = 9)]
            SENSITIVITY_X = 9,
            [ProtoEnum(Name = "SENSITIVITY_Y", Value = 10)]
            SENSITIVITY_Y = 10,
            [ProtoEnum(Name = "INVERTED_X", Value = 11)]
            INVERTED_X = 11,
            [ProtoEnum(Name = "INVERTED_Y", Value = 12)]
            INVERTED_Y = 12,
            [ProtoEnum(Name = "FLIP_Y", Value = 13)]
            FLIP_Y = 13
        }

        /// <summary>
        /// Declared apart from Lens.OffsetType, so a value of one cannot be assigned to the other
        /// without a cast even though the numbers match.
        /// </summary>
        [ProtoContract(Name = "OffsetType")]
        public enum OffsetType
        {
            [ProtoEnum(Name = "UNKNOWN_OFFSETTYPE", Value = 1)]
            UNKNOWN_OFFSETTYPE = 1,
            [ProtoEnum(Name = "RELATIVE_OFFSET", Value = 2)]
            RELATIVE_OFFSET = 2,
            [ProtoEnum(Name = "ABSOLUTE_OFFSET", Value = 3)]
            ABSOLUTE_OFFSET = 3
        }

        private IExtension extensionObject;

        /// <summary>
        /// Required field 1, written on every serialization whatever value it holds.
        /// </summary>
        private OrientationType _MyOrientation;

        [ProtoMember(1, IsRequired = true, Name = "MyOrientation", DataFormat = DataFormat.TwosComplement)]
        public OrientationType MyOrientation
        {
            get { return _MyOrientation; }
            set { _MyOrientation = value; }
        }

        private Unit _Units;

        /// <summary>
        /// A null Units equals the declared default and is therefore not written.
        /// </summary>
        [global::System.ComponentModel.DefaultValue(null)]
        [ProtoMember(2, IsRequired = false, Name = "Units", DataFormat = DataFormat.Default)]
        public Unit Units
        {
            get { return _Units; }
            set { _Units = value; }
        }

        private double? _Quantity;

        [ProtoMember(3, IsRequired = false, Name = "Quantity", DataFormat = DataFormat.TwosComplement)]
        public double Quantity
        {
            // An absent quantity reads as 0.0, so check QuantitySpecified before treating 0.0 as a
            // real request.
            get { return _Quantity ?? default(double); }
            set { _Quantity = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool QuantitySpecified
        {
            get { return _Quantity != null; }
            // Toggles presence only when the request differs from the current state. True on an
            // absent value stores 0.0 and false on a present one clears it, so a set quantity
            // survives a redundant true.
            set { if (value == (_Quantity == null)) _Quantity = value ? this.Quantity : null; }
        }

        private bool ShouldSerializeQuantity()
        {
            return QuantitySpecified;
        }

        private void ResetQuantity()
        {
            QuantitySpecified = false;
        }

        private OffsetType? _Offset;

        [ProtoMember(4, IsRequired = false, Name = "Offset", DataFormat = DataFormat.TwosComplement)]
        public OffsetType Offset
        {
            // The fallback UNKNOWN_OFFSETTYPE is returned both when no offset was set and when it
            // was set to that value explicitly.
            get { return _Offset ?? OffsetType.UNKNOWN_OFFSETTYPE; }
            set { _Offset = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool OffsetSpecified
        {
            get { return _Offset != null; }
            set { if (value == (_Offset == null)) _Offset = value ? this.Offset : null; }
        }

        private bool ShouldSerializeOffset()
        {
            return OffsetSpecified;
        }

        private void ResetOffset()
        {
            OffsetSpecified = false;
        }

        /// <summary>
        /// Unknown fields read from the wire are kept in extensionObject, which is created only
        /// when createIfMissing is true.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
