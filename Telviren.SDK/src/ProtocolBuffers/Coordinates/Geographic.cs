/*
 * Defines a protobuf-net message with seven optional double fields and two optional string fields,
 * numbered 2 to 10. Each field follows one pattern. A nullable backing field holds the value, and
 * null means absent. A property reads a default when the field is unset, and a Specified flag is
 * computed from the same null check. Private ShouldSerialize and Reset methods let protobuf-net
 * decide whether to write the field and how to clear it. Assigning a double always marks it
 * present, and only its Specified setter or Reset clears it. The string fields also clear when
 * assigned null. Unknown fields go to the extension object.
 */
using ProtoBuf;
using System;
using System.ComponentModel;using Telviren.SDK.ProtocolBuffers;
using Telviren.SDK.ProtocolBuffers.Coordinates;

namespace Telviren.SDK.ProtocolBuffers.Coordinates
{
    /// <summary>
    /// Every field is optional and has a nullable backing field, so "never set" stays distinct from
    /// 0 or an empty string on the wire.
    /// </summary>
    [global::System.Serializable, ProtoContract(Name = @"Geographic")]
    public class Geographic : IExtensible
    {
        /// <summary>
        /// Null here is the only record of absence. The Y getter's default and YSpecified are both
        /// computed from it, so there is no second flag to keep in sync.
        /// </summary>
        private double? _Y;
        private double? _X;
        /// <summary>
        /// For the string fields, null means absent, while an empty string is a present value that
        /// gets written.
        /// </summary>
        private string _NMEA;
        private double? _Z;
        private double? _Roll;
        private double? _Pitch;
        private double? _Yaw;
        private string _EPSG;
        private double? _Heading;
        /// <summary>
        /// Stays null until Extensible.GetExtensionObject is asked to create it, and protobuf-net
        /// keeps fields this class does not declare there.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Leaves every backing field null, so a new instance serializes with no fields written.
        /// </summary>
        public Geographic() { }


        /// <summary>
        /// Field numbers start at 2; number 1 is not used by this message.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"Y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double Y
        {
            // An unset field reads as 0; check YSpecified to tell it apart from a real zero.
            get { return _Y ?? default(double); }
            // Any assigned value marks the field present, including 0: after Y = 0, YSpecified is
            // true and field 2 is written.
            set { _Y = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool YSpecified
        {
            get { return _Y != null; }
            set
            {
                // Acts only when the requested state differs from the current one. Setting true on
                // an unset field stores 0, and setting false clears the value.
                if (value == (_Y == null))
                {
                    // If the flag already matches, the branch is skipped. For example, with Y at
                    // 5.0, setting YSpecified to true keeps 5.0 instead of overwriting it.
                    _Y = value ? Y : null;
                }
            }
        }

        /// <summary>
        /// protobuf-net finds ShouldSerialize and Reset by name, so a renamed property must have
        /// both methods renamed with it.
        /// </summary>
        private bool ShouldSerializeY()
        {
            // Returning false makes protobuf-net leave field 2 out entirely, so a reader sees it
            // as absent rather than as 0.
            return YSpecified;
        }
        private void ResetY()
        {
            // Clearing goes through the Specified setter, so it follows the same null rule as the
            // rest of the pattern.
            YSpecified = false;
        }


        /// <summary>
        /// Field numbers, not declaration order, identify values on the wire. Y is 2 and X is 3, so
        /// swapping these numbers would swap the values read from existing data.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = @"X", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double X
        {
            get { return _X ?? default(double); }
            set { _X = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool XSpecified
        {
            get { return _X != null; }
            set
            {
                if (value == (_X == null))
                {
                    // Same toggle as for Y: only a change of state touches the stored value.
                    _X = value ? X : null;
                }
            }
        }

        private bool ShouldSerializeX()
        {
            return XSpecified;
        }
        private void ResetX()
        {
            XSpecified = false;
        }

        [ProtoMember(4, IsRequired = false, Name = @"NMEA", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string NMEA
        {
            // An unset string reads as "", so emptiness alone does not show whether the field was
            // sent.
            get { return _NMEA ?? ""; }
            // Unlike the double setters, this accepts null, which makes NMEA absent again without
            // going through NMEASpecified.
            set { _NMEA = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool NMEASpecified
        {
            // An empty string counts as specified here; only null does not.
            get { return _NMEA != null; }
            set
            {
                if (value == (_NMEA == null))
                {
                    // Turning NMEA on when it is unset stores "", which marks it as specified and
                    // gets it serialized.
                    _NMEA = value ? NMEA : null;
                }
            }
        }

        private bool ShouldSerializeNMEA()
        {
            return NMEASpecified;
        }
        private void ResetNMEA()
        {
            NMEASpecified = false;
        }


        /// <summary>
        /// Field numbers are not grouped by type: Z is field 5, after the string NMEA at 4.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = @"Z", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double Z
        {
            get { return _Z ?? default(double); }
            set { _Z = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool ZSpecified
        {
            get { return _Z != null; }
            set
            {
                if (value == (_Z == null))
                {
                    _Z = value ? Z : null;
                }
            }
        }

        private bool ShouldSerializeZ()
        {
            return ZSpecified;
        }
        private void ResetZ()
        {
            ZSpecified = false;
        }

        /// <summary>
        /// Roll, Pitch and Yaw take fields 6, 7 and 8, and each follows the same pattern as Y.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name = @"Roll", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double Roll
        {
            get { return _Roll ?? default(double); }
            set { _Roll = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool RollSpecified
        {
            get { return _Roll != null; }
            set
            {
                if (value == (_Roll == null))
                {
                    _Roll = value ? Roll : null;
                }
            }
        }

        private bool ShouldSerializeRoll()
        {
            return RollSpecified;
        }
        private void ResetRoll()
        {
            RollSpecified = false;
        }

        [ProtoMember(7, IsRequired = false, Name = @"Pitch", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double Pitch
        {
            get { return _Pitch ?? default(double); }
            set { _Pitch = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool PitchSpecified
        {
            get { return _Pitch != null; }
            set
            {
                if (value == (_Pitch == null))
                {
                    _Pitch = value ? Pitch : null;
                }
            }
        }

        private bool ShouldSerializePitch()
        {
            return PitchSpecified;
        }
        private void ResetPitch()
        {
            PitchSpecified = false;
        }
        [ProtoMember(8, IsRequired = false, Name = @"Yaw", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double Yaw
        {
            get { return _Yaw ?? default(double); }
            set { _Yaw = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool YawSpecified
        {
            get { return _Yaw != null; }
            set
            {
                if (value == (_Yaw == null))
                {
                    _Yaw = value ? Yaw : null;
                }
            }
        }

        private bool ShouldSerializeYaw()
        {
            return YawSpecified;
        }
        private void ResetYaw()
        {
            YawSpecified = false;
        }

        /// <summary>
        /// Stored as free text; nothing here checks its format.
        /// </summary>
        [ProtoMember(9, IsRequired = false, Name = @"EPSG", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string EPSG
        {
            get { return _EPSG ?? ""; }
            // As with NMEA, assigning null clears the field, while assigning an empty string keeps
            // it present.
            set { _EPSG = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool EPSGSpecified
        {
            get { return _EPSG != null; }
            set
            {
                if (value == (_EPSG == null))
                {
                    _EPSG = value ? EPSG : null;
                }
            }
        }

        private bool ShouldSerializeEPSG()
        {
            return EPSGSpecified;
        }
        private void ResetEPSG()
        {
            EPSGSpecified = false;
        }

        /// <summary>
        /// Heading is field 10, the highest number in this message, so a new field needs a number
        /// not used here.
        /// </summary>
        [ProtoMember(10, IsRequired = false, Name = @"Heading", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public double Heading
        {
            get { return _Heading ?? default(double); }
            set { _Heading = value; }
        }

        [Browsable(false)]
        [global::System.Xml.Serialization.XmlIgnore]
        public bool HeadingSpecified
        {
            get { return _Heading != null; }
            set
            {
                if (value == (_Heading == null))
                {
                    // Turning HeadingSpecified on while it is unset stores 0, which is then
                    // written as an explicit value.
                    _Heading = value ? Heading : null;
                }
            }
        }

        private bool ShouldSerializeHeading()
        {
            return HeadingSpecified;
        }
        private void ResetHeading()
        {
            HeadingSpecified = false;
        }
        /// <summary>
        /// Holds unknown and extension fields so they survive a round trip and can be reached
        /// through Extensible.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
