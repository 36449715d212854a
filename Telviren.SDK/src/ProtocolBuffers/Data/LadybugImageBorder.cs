/*
 * Holds the four optional border sides of a Ladybug image as a protobuf-net message. Each side
 * keeps a nullable backing field, where null means unset. Its int property reads 0 when unset, and
 * its Specified property, together with the ShouldSerialize and Reset hooks, lets serializers
 * write only the sides that were set. The codec constructor fills the sides from an existing
 * border. An extension object carries any fields not declared here through a read and a later
 * write.
 */
using Telviren.SDK.Decoding.Interfaces.Media;
using ProtoBuf;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Telviren.SDK.ProtocolBuffers.Data
{
    /// <summary>
    /// Rows and columns cut off each side of a Ladybug image. Each side is optional and written
    /// only when it is set.
    /// </summary>
    [System.Serializable]
    [ProtoContract(Name = @"LadybugImageBorder")]
    public class LadybugImageBorder : ILadybugImageBorder, IExtensible
    {
        /// <summary>
        /// Null marks a side as unset; any assigned value, 0 included, marks it set.
        /// </summary>
        private int? _uiTopRows;
        private int? _uiBottomRows;
        private int? _uiLeftCols;
        private int? _uiRightCols;

        [ProtoMember(1, IsRequired = false, Name = @"uiTopRows", DataFormat = DataFormat.TwosComplement)]
        public int uiTopRows
        {
            // An unset side reads as 0, so this getter alone cannot tell a stored 0 from unset;
            // check uiTopRowsSpecified for that.
            get { return _uiTopRows ?? default(int); }
            set { _uiTopRows = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool uiTopRowsSpecified
        {
            get { return _uiTopRows != null; }
            // Acts only when the flag changes state. Setting true on an unset side stores the
            // getter's 0, and setting false clears the value. Setting true on a side that is
            // already set keeps its value, so 5 stays 5.
            set { if (value == (_uiTopRows == null)) _uiTopRows = value ? this.uiTopRows : null; }
        }
        /// <summary>
        /// ShouldSerialize makes a serializer skip the side while it is unset, and Reset returns it
        /// to unset.
        /// </summary>
        private bool ShouldSerializeuiTopRows() { return uiTopRowsSpecified; }
        private void ResetuiTopRows() { uiTopRowsSpecified = false; }

        [ProtoMember(2, IsRequired = false, Name = @"uiBottomRows", DataFormat = DataFormat.TwosComplement)]
        public int uiBottomRows
        {
            get { return _uiBottomRows ?? default(int); }
            set { _uiBottomRows = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool uiBottomRowsSpecified
        {
            get { return _uiBottomRows != null; }
            set { if (value == (_uiBottomRows == null)) _uiBottomRows = value ? this.uiBottomRows : null; }
        }
        private bool ShouldSerializeuiBottomRows() { return uiBottomRowsSpecified; }
        private void ResetuiBottomRows() { uiBottomRowsSpecified = false; }

        [ProtoMember(3, IsRequired = false, Name = @"uiLeftCols", DataFormat = DataFormat.TwosComplement)]
        public int uiLeftCols
        {
            get { return _uiLeftCols ?? default(int); }
            set { _uiLeftCols = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool uiLeftColsSpecified
        {
            get { return _uiLeftCols != null; }
            set { if (value == (_uiLeftCols == null)) _uiLeftCols = value ? this.uiLeftCols : null; }
        }
        private bool ShouldSerializeuiLeftCols() { return uiLeftColsSpecified; }
        private void ResetuiLeftCols() { uiLeftColsSpecified = false; }

        [ProtoMember(4, IsRequired = false, Name = @"uiRightCols", DataFormat = DataFormat.TwosComplement)]
        public int uiRightCols
        {
            get { return _uiRightCols ?? default(int); }
            set { _uiRightCols = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool uiRightColsSpecified
        {
            get { return _uiRightCols != null; }
            set { if (value == (_uiRightCols == null)) _uiRightCols = value ? this.uiRightCols : null; }
        }
        private bool ShouldSerializeuiRightCols() { return uiRightColsSpecified; }
        private void ResetuiRightCols() { uiRightColsSpecified = false; }

        /// <summary>
        /// Parameterless constructor used by the serializer; every side starts unset.
        /// </summary>
        public LadybugImageBorder()
        {
        }

        /// <summary>
        /// Copies the codec's border; each copied side counts as set. With no border on the codec
        /// every side stays unset.
        /// </summary>
        public LadybugImageBorder(ILadybugVideoCodec codec)
        {
            // With no border on the codec the sides stay null rather than 0, so none of them is
            // written.
            if (codec.Border != null)
            {
                // Each assignment goes through the setter, so even a copied 0 counts as set and is
                // written.
                this.uiTopRows = codec.Border.uiTopRows;
                this.uiBottomRows = codec.Border.uiBottomRows;
                this.uiLeftCols = codec.Border.uiLeftCols;
                this.uiRightCols = codec.Border.uiRightCols;
            }
        }

        /// <summary>
        /// Filled by protobuf-net with the fields read that this class does not declare.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
