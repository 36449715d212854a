/*
 * Protobuf contract for a lens action: a required ActionType plus optional Units, Quantity, Offset
 * and Id. Each optional scalar keeps a nullable backing field, so an absent value stays distinct
 * from a zero or default one. Its getter returns a fallback when absent, and its Specified
 * property reports and toggles presence. The private ShouldSerialize/Reset pair exposes the same
 * state through the naming convention serializers and component designers look for. The nested
 * OffsetType here is a separate type from the one in Orientation, though names and numbers match.
 */
using System;
using System.ComponentModel;
using Telviren.SDK.ProtocolBuffers.Units;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Commands
{
    [Serializable, ProtoContract(Name = "Lens")]
    public class Lens : ProtoBuf.IExtensible
    {
        /// <summary>
        /// Values start at 1 and are written with TwosComplement, that is as varints. The numbers,
        /// not the names, go on the wire, so renumbering a member changes what existing data
        /// decodes to.
        /// </summary>
        [ProtoContract(Name = "ActionType")]
        public enum ActionType
        {
            [ProtoEnum(Name = "UNKNOWN_ACTIONTYPE", Value = 1)]
            UNKNOWN_ACTIONTYPE = 1,
            [ProtoEnum(Name = "FOCUS_FAR", Value = 2)]
            FOCUS_FAR = 2,
            [ProtoEnum(Name = "FOCUS_NEAR", Value = 3)]
            FOCUS_NEAR = 3,
            [ProtoEnum(Name = "ZOOM_WIDE", Value = 4)]
            ZOOM_WIDE = 4,
            [ProtoEnum(Name = "ZOOM_TELE", Value = 5)]
            ZOOM_TELE = 5,
            [ProtoEnum(Name = "IRIS_OPEN", Value = 6)]
            IRIS_OPEN = 6,
            [ProtoEnum(Name = "IRIS_CLOSE", Value = 7)]
            IRIS_CLOSE = 7,
            [ProtoEnum(Name = "FOCUS_SENSITIVITY", Value = 8)]
            FOCUS_SENSITIVITY = 8,
            [ProtoEnum(Name = "ZOOM_SENSITIVITY", Value = 9)]
            ZOOM_SENSITIVITY = 9,
            [ProtoEnum(Name = "IRIS_SENSITIVITY", Value = 10)]
            IRIS_SENSITIVITY = 10,
            [ProtoEnum(Name = "FOCUS", Value = 11)]
            FOCUS = 11,
            [ProtoEnum(Name = "FOCUS_AUTO", Value = 12)]
            FOCUS_AUTO = 12,
            [ProtoEnum(Name = "FOCUS_STEP", Value = 13)]
            FOCUS_STEP = 13,
            [ProtoEnum(Name = "ZOOM", Value = 14)]
            ZOOM = 14
        }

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

        private ActionType _Action;

        [ProtoMember(1, IsRequired = true, Name = "Action", DataFormat = DataFormat.TwosComplement)]
        public ActionType Action
        {
            get { return _Action; }
            set { _Action = value; }
        }

        private Unit _Units;

        /// <summary>
        /// With DefaultValue(null), a null Units counts as the default and is left off the wire.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = "Units", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public Unit Units
        {
            get { return _Units; }
            set { _Units = value; }
        }

        /// <summary>
        /// Nullable so an explicit Quantity of 0 can be told apart from no quantity. After Quantity
        /// = 0, QuantitySpecified is true and the value is written.
        /// </summary>
        private double? _Quantity;

        [ProtoMember(3, IsRequired = false, Name = "Quantity", DataFormat = DataFormat.TwosComplement)]
        public double Quantity
        {
            get { return _Quantity ?? default(double); }
            set { _Quantity = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool QuantitySpecified
        {
            get { return _Quantity != null; }
            // Setting true on an absent quantity stores the getter's fallback, 0.0, and setting
            // false on a present one nulls it. Any other call changes nothing.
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
            // An absent offset reads back as UNKNOWN_OFFSETTYPE, which can also be set explicitly,
            // so only OffsetSpecified tells the two cases apart.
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

        private string _Id = null;

        [ProtoMember(5, IsRequired = false, Name = "Id", DataFormat = DataFormat.Default)]
        public string Id
        {
            // Uses the same null-to-empty-string fallback as the other optional strings.
            // IdSpecified reports whether a value was actually set or decoded.
            get { return _Id == null ? "" : _Id; }
            set { _Id = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool IdSpecified
        {
            get { return _Id != null; }
            set { if (value == (_Id == null)) _Id = value ? this.Id : null; }
        }

        private bool ShouldSerializeId()
        {
            return IdSpecified;
        }

        private void ResetId()
        {
            IdSpecified = false;
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
