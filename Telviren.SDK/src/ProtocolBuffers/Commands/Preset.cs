/*
 * Protobuf contract for a preset selection that holds one optional int Value as field 1, encoded
 * as a varint.
 */
using System;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Commands
{
    [Serializable, ProtoContract(Name = "Preset")]
    public class Preset : ProtoBuf.IExtensible
    {
        private IExtension extensionObject;

        /// <summary>
        /// Nullable so preset 0 can be sent. Value = 0 makes ValueSpecified true, while a fresh
        /// instance reads 0 with ValueSpecified false and writes no field.
        /// </summary>
        private int? _Value;

        [ProtoMember(1, IsRequired = false, Name = "Value", DataFormat = DataFormat.TwosComplement)]
        public int Value
        {
            get { return _Value ?? default(int); }
            set { _Value = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool ValueSpecified
        {
            get { return _Value != null; }
            // Setting true on an absent value stores 0, and setting false clears a present one.
            set { if (value == (_Value == null)) _Value = value ? this.Value : null; }
        }

        private bool ShouldSerializeValue()
        {
            return ValueSpecified;
        }

        private void ResetValue()
        {
            ValueSpecified = false;
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
