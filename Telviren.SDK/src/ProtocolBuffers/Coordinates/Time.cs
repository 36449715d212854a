/*
 * Time coordinate message serialized by protobuf-net, with a required source, stamp and format and
 * an optional cycle length. The optional field keeps a nullable backing value, so whether it is
 * present is tracked apart from its number. The Specified property and the ShouldSerialize/Reset
 * methods expose that presence to the serializer. Unrecognised fields are kept in an extension
 * object.
 */
using ProtoBuf;
using System;
using System.ComponentModel;using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.ProtocolBuffers.Coordinates
{
    [global::System.Serializable, ProtoContract(Name = @"Time")]
    public class Time : IExtensible
    {
        private Time.TimeSource _Source;
        private ulong _Stamp;
        private Time.TimeFormat _Format;
        /// <summary>
        /// Null means the optional field is absent, and an absent field is not written.
        /// </summary>
        private ulong? _CycleLength;
        private IExtension extensionObject;
        public Time() { }

        [ProtoMember(1, IsRequired = true, Name = @"Source", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public Time.TimeSource Source
        {
            get { return _Source; }
            set { _Source = value; }
        }

        /// <summary>
        /// The tag numbers (1, 2, 30, 40), not the property order, identify each field on the wire.
        /// Changing one breaks compatibility with already encoded data.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"Stamp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong Stamp
        {
            get { return _Stamp; }
            set { _Stamp = value; }
        }

        [ProtoMember(30, IsRequired = true, Name = @"Format", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public Time.TimeFormat Format
        {
            get { return _Format; }
            set { _Format = value; }
        }

        [ProtoMember(40, IsRequired = false, Name = @"CycleLength", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public ulong CycleLength
        {
            // An absent value reads as 0, so CycleLengthSpecified is the only way to tell absent
            // from an explicit 0.
            get { return _CycleLength ?? default(ulong); }
            set { _CycleLength = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool CycleLengthSpecified
        {
            get { return _CycleLength != null; }
            set
            {
                // This runs only when presence must change. Setting true while null stores 0, the
                // getter's default. Setting false while 5 is stored clears it to null. Setting
                // true while 5 is stored leaves 5 unchanged.
                if (value == (_CycleLength == null))
                {
                    _CycleLength = value ? CycleLength : null;
                }
            }
        }

        /// <summary>
        /// protobuf-net finds this method by name and skips field 40 when it returns false.
        /// </summary>
        private bool ShouldSerializeCycleLength()
        {
            return CycleLengthSpecified;
        }
        private void ResetCycleLength()
        {
            CycleLengthSpecified = false;
        }
        /// <summary>
        /// Creates the store for unrecognised fields only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }


        /// <summary>
        /// The ProtoEnum values match the member numbers, and those numbers are what is encoded.
        /// </summary>
        [ProtoContract(Name = @"TimeFormat")]
        public enum TimeFormat
        {

            [ProtoEnum(Name = @"UNKNOWN_TIMEFORMAT", Value = 0)]
            UNKNOWN_TIMEFORMAT = 0,

            [ProtoEnum(Name = @"UtcEpoch", Value = 1)]
            UtcEpoch = 1,

            [ProtoEnum(Name = @"LadybugCycles", Value = 2)]
            LadybugCycles = 2,

            [ProtoEnum(Name = @"Count", Value = 3)]
            Count = 3,

            [ProtoEnum(Name = @"Pts", Value = 4)]
            Pts = 4,

            [ProtoEnum(Name = @"Dts", Value = 5)]
            Dts = 5,

            [ProtoEnum(Name = @"Cycle", Value = 6)]
            Cycle = 6,

        }

        [ProtoContract(Name = @"TimeSource")]
        public enum TimeSource
        {

            [ProtoEnum(Name = @"UNKNOWN_TIMESOURCE", Value = 0)]
            UNKNOWN_TIMESOURCE = 0,

            [ProtoEnum(Name = @"Grabber", Value = 1)]
            Grabber = 1,

            [ProtoEnum(Name = @"Device", Value = 2)]
            Device = 2,

        }

    }
}
