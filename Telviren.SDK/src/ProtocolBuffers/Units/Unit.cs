using System;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Units
{
    /// <summary>
    /// Unit of a quantity in a command or sensor reading.
    /// </summary>
    [Serializable, ProtoContract(Name = "Unit")]
    public class Unit : IExtensible
    {
        /// <summary>
        /// The numbers are those of Interfaces.Enumerations.Units, and the two convert by a cast;
        /// every number of that enum passes through unchanged.
        /// </summary>
        [ProtoContract(Name = "UnitType")]
        public enum UnitType
        {
            /// <summary>
            /// No unit set.
            /// </summary>
            [ProtoEnum(Name = "VPENUMERATORUNITS", Value = 0)]
            VPENUMERATORUNITS = 0,
            [ProtoEnum(Name = "DEGREES", Value = 2)]
            DEGREES = 2
        }

        private UnitType _UnitValue;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = true, Name = "UnitValue", DataFormat = DataFormat.TwosComplement)]
        public UnitType UnitValue
        {
            get { return _UnitValue; }
            set { _UnitValue = value; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
