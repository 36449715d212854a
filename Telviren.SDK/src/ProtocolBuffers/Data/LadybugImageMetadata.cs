/*
 * Protobuf-net message contracts for an image codec description (LadybugCodecProperties) and a
 * stream header (LadybugStreamHeadInfo); the stream header nests inside the codec description as
 * field 13. Required scalar fields use plain backing fields and are always written. Optional
 * scalar fields use a nullable backing field, so "absent" and "zero" stay distinct. Each optional
 * scalar has a Specified flag plus a private ShouldSerialize/Reset pair, which protobuf-net,
 * XmlSerializer and System.ComponentModel find by naming convention. Both classes keep unread
 * fields in an extension object so they survive a read-then-write round trip.
 */
using System;
using System.Windows;
using ProtoBuf;
using ProtoBuf.Meta;
using System.Xml.Serialization;
using System.ComponentModel;
using Telviren.SDK.ProtocolBuffers.Data;
using Telviren.SDK.Utils;

namespace Telviren.SDK.ProtocolBuffers.Data
{
    /// <summary>
    /// Fields 1 to 6 are required, so their current values, including false and 0, are always
    /// written. Fields 7 to 13 are optional and are written only when set or non-null.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"LadybugCodecProperties")]
    [Serializable]
    public class LadybugCodecProperties : global::ProtoBuf.IExtensible
    {
        public LadybugCodecProperties() { }
        private bool _Stippled;

        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Stippled", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Stippled
        {
            get { return _Stippled; }
            set { _Stippled = value; }
        }

        private uint _DataFormat;

        /// <summary>
        /// TwosComplement on a uint gives a plain varint, so a small value such as 3 takes one byte
        /// on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"DataFormat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint DataFormat
        {
            get { return _DataFormat; }
            set { _DataFormat = value; }
        }

        /// <summary>
        /// The constructor leaves this required reference null; nothing here assigns a default
        /// instance.
        /// </summary>
        private LadybugImageInfo _ImageInfo;

        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"ImageInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public LadybugImageInfo ImageInfo
        {
            get { return _ImageInfo; }
            set { _ImageInfo = value; }
        }

        private uint _Resolution;

        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"Resolution", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Resolution
        {
            get { return _Resolution; }
            set { _Resolution = value; }
        }

        private uint _Rows;

        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"Rows", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Rows
        {
            get { return _Rows; }
            set { _Rows = value; }
        }


        private uint _Columns;

        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"Columns", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Columns
        {
            get { return _Columns; }
            set { _Columns = value; }
        }


        /// <summary>
        /// A message without tag 7 leaves this null, so FullRows reads 0 and FullRowsSpecified
        /// reads false. An explicit 0 reads as 0 with Specified true.
        /// </summary>
        private uint? _FullRows;

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"FullRows", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint FullRows
        {
            get { return _FullRows ?? default(uint); }
            set { _FullRows = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool FullRowsSpecified
        {
            get { return this._FullRows != null; }
            set
            {
                // The setter acts only when the requested state differs from the current one.
                // Setting true while null stores the current getter value, 0, as an explicit
                // value. Setting false while set clears it to null. Repeating the current state
                // keeps any stored value, so an existing 1024 is not reset.
                if (value == (this._FullRows == null))
                    this._FullRows = value ? this.FullRows : null;
            }
        }
        /// <summary>
        /// This is private because the serializers find it by reflection on the name pattern. It
        /// makes protobuf-net skip tag 7 when the value was never set.
        /// </summary>
        private bool ShouldSerializeFullRows() { return FullRowsSpecified; }
        /// <summary>
        /// Reset clears the value through the Specified setter, which returns the field to the
        /// absent state rather than to 0.
        /// </summary>
        private void ResetFullRows() { FullRowsSpecified = false; }

        private uint? _FullColumns;

        /// <summary>
        /// This uses the same nullable-plus-Specified scheme as FullRows, on tag 8.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"FullColumns", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint FullColumns
        {
            get { return _FullColumns ?? default(uint); }
            set { _FullColumns = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool FullColumnsSpecified
        {
            get { return this._FullColumns != null; }
            set
            {
                if (value == (this._FullColumns == null))
                    this._FullColumns = value ? this.FullColumns : null;
            }
        }
        private bool ShouldSerializeFullColumns() { return FullColumnsSpecified; }
        private void ResetFullColumns() { FullColumnsSpecified = false; }


        private LadybugImageBorder _Border;

        /// <summary>
        /// This reference field needs no Specified flag because null already means absent.
        /// DefaultValue(null) marks null as the default, so nothing is written for tag 9 when it is
        /// null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"Border", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public LadybugImageBorder Border
        {
            get { return _Border; }
            set { _Border = value; }
        }


        private LadybugStippledFormat? _StippledFormat;

        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"StippledFormat", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public LadybugStippledFormat StippledFormat
        {
            // When absent, this reads LADYBUG_RGGB (3), not the enum's zero member LADYBUG_BGGR.
            // For example, setting StippledFormatSpecified = true on a fresh instance stores RGGB
            // explicitly, and that value is then written.
            get { return _StippledFormat ?? LadybugStippledFormat.LADYBUG_RGGB; }
            set { _StippledFormat = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool StippledFormatSpecified
        {
            get { return this._StippledFormat != null; }
            set
            {
                if (value == (this._StippledFormat == null))
                    this._StippledFormat = value ? this.StippledFormat : null;
            }
        }
        private bool ShouldSerializeStippledFormat() { return StippledFormatSpecified; }
        private void ResetStippledFormat() { StippledFormatSpecified = false; }

        /// <summary>
        /// Member values are the wire numbers, which ProtoEnum pins explicitly, so renaming or
        /// reordering members is harmless but changing a Value breaks compatibility with existing
        /// data.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"LadybugStippledFormat")]
        public enum LadybugStippledFormat
        {
            [global::ProtoBuf.ProtoEnum(Name = @"LADYBUG_BGGR", Value = 0)]
            LADYBUG_BGGR = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"LADYBUG_GBRG", Value = 1)]
            LADYBUG_GBRG = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"LADYBUG_GRBG", Value = 2)]
            LADYBUG_GRBG = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"LADYBUG_RGGB", Value = 3)]
            LADYBUG_RGGB = 3,
            [global::ProtoBuf.ProtoEnum(Name = @"LADYBUG_DEFAULT", Value = 4)]
            LADYBUG_DEFAULT = 4,
            [global::ProtoBuf.ProtoEnum(Name = @"LADYBUG_STIPPLED_FORCE_QUADLET", Value = 2147483647)]
            LADYBUG_STIPPLED_FORCE_QUADLET = 2147483647
        }

        /// <summary>
        /// Tags 11 to 13 are nested messages with lowercase property names that match their wire
        /// Name. Null means the tag is omitted on write and stays null if it is missing on read.
        /// </summary>
        private LadybugTimeStamp _timeStamp;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"timeStamp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public LadybugTimeStamp timeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        private LadybugImageHeader _imageHeader;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"imageHeader", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public LadybugImageHeader imageHeader
        {
            get { return _imageHeader; }
            set { _imageHeader = value; }
        }

        private LadybugStreamHeadInfo _streamHeadInfo;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"streamHeadInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public LadybugStreamHeadInfo streamHeadInfo
        {
            get { return _streamHeadInfo; }
            set { _streamHeadInfo = value; }
        }

        /// <summary>
        /// This holds fields the contract does not declare, captured during deserialization and
        /// re-emitted on serialization. Extensible.GetExtensionObject creates it lazily only when
        /// createIfMissing is true, so messages without unknown fields never allocate one.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }


    /// <summary>
    /// Every field here is optional. A default-constructed instance therefore serializes to no
    /// fields and reads back as zeros and an empty string.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"LadybugStreamHeadInfo")]
    [Serializable]
    public class LadybugStreamHeadInfo : global::ProtoBuf.IExtensible
    {
        public LadybugStreamHeadInfo() { }

        private float? _frameRate;
        /// <summary>
        /// FixedSize encodes the float as four fixed bytes. An unset frameRate reads 0, so check
        /// frameRateSpecified to tell "not sent" from a real 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"frameRate", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float frameRate
        {
            get { return _frameRate ?? default(float); }
            set { _frameRate = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool frameRateSpecified
        {
            get { return this._frameRate != null; }
            set
            {
                if (value == (this._frameRate == null))
                    this._frameRate = value ? this.frameRate : null;
            }
        }
        private bool ShouldSerializeframeRate() { return frameRateSpecified; }
        private void ResetframeRate() { frameRateSpecified = false; }

        private string _cameraModelName;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"cameraModelName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string cameraModelName
        {
            // The getter returns "" when unset, so callers never see null. Assigning null clears
            // the field, while assigning "" marks it specified and writes an empty string.
            get { return _cameraModelName ?? ""; }
            set { _cameraModelName = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool cameraModelNameSpecified
        {
            get { return this._cameraModelName != null; }
            set
            {
                // Setting Specified true on an unset name stores "" through the getter, which
                // turns an absent name into an explicit empty string.
                if (value == (this._cameraModelName == null))
                    this._cameraModelName = value ? this.cameraModelName : null;
            }
        }
        private bool ShouldSerializecameraModelName() { return cameraModelNameSpecified; }
        private void ResetcameraModelName() { cameraModelNameSpecified = false; }

        /// <summary>
        /// Tags 3 to 6 use the same optional uint pattern as FullRows. Each reads 0 when absent,
        /// and only values that were set or marked specified are written.
        /// </summary>
        private uint? _firmwareMajor;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"firmwareMajor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint firmwareMajor
        {
            get { return _firmwareMajor ?? default(uint); }
            set { _firmwareMajor = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool firmwareMajorSpecified
        {
            get { return this._firmwareMajor != null; }
            set
            {
                if (value == (this._firmwareMajor == null))
                    this._firmwareMajor = value ? this.firmwareMajor : null;
            }
        }
        private bool ShouldSerializefirmwareMajor() { return firmwareMajorSpecified; }
        private void ResetfirmwareMajor() { firmwareMajorSpecified = false; }

        private uint? _firmwareMinor;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"firmwareMinor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint firmwareMinor
        {
            get { return _firmwareMinor ?? default(uint); }
            set { _firmwareMinor = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool firmwareMinorSpecified
        {
            get { return this._firmwareMinor != null; }
            set
            {
                if (value == (this._firmwareMinor == null))
                    this._firmwareMinor = value ? this.firmwareMinor : null;
            }
        }
        private bool ShouldSerializefirmwareMinor() { return firmwareMinorSpecified; }
        private void ResetfirmwareMinor() { firmwareMinorSpecified = false; }

        private uint? _firmwareBuildType;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"firmwareBuildType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint firmwareBuildType
        {
            get { return _firmwareBuildType ?? default(uint); }
            set { _firmwareBuildType = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool firmwareBuildTypeSpecified
        {
            get { return this._firmwareBuildType != null; }
            set
            {
                if (value == (this._firmwareBuildType == null))
                    this._firmwareBuildType = value ? this.firmwareBuildType : null;
            }
        }
        private bool ShouldSerializefirmwareBuildType() { return firmwareBuildTypeSpecified; }
        private void ResetfirmwareBuildType() { firmwareBuildTypeSpecified = false; }

        private uint? _firmwareBuildNum;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"firmwareBuildNum", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint firmwareBuildNum
        {
            get { return _firmwareBuildNum ?? default(uint); }
            set { _firmwareBuildNum = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool firmwareBuildNumSpecified
        {
            get { return this._firmwareBuildNum != null; }
            set
            {
                if (value == (this._firmwareBuildNum == null))
                    this._firmwareBuildNum = value ? this.firmwareBuildNum : null;
            }
        }
        private bool ShouldSerializefirmwareBuildNum() { return firmwareBuildNumSpecified; }
        private void ResetfirmwareBuildNum() { firmwareBuildNumSpecified = false; }

        /// <summary>
        /// This plays the same unknown-field role as in LadybugCodecProperties, but each instance
        /// keeps its own store. Unknown fields inside a nested stream header therefore stay with
        /// that header rather than its parent.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
