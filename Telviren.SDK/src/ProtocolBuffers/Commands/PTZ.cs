/*
 * Protobuf contract that bundles a PTZ request: an optional Id, repeated Orientation, Lens and
 * Preset entries, an optional Stop flag and a repeated list of pressed button ids. The lists are
 * readonly and created with the object, so both decoding and callers add to them in place. Id and
 * Stop use nullable backing fields with Specified, ShouldSerialize and Reset members that record
 * whether a value is present.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Telviren.SDK.ProtocolBuffers.Commands
{
    [Serializable, ProtoContract(Name = "PTZ")]
    public class PTZ : ProtoBuf.IExtensible
    {
        private IExtension extensionObject;

        private string _Id = null;

        [ProtoMember(1, IsRequired = false, Name = "Id", DataFormat = DataFormat.Default)]
        public string Id
        {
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

        private readonly List<Commands.Orientation> _Orientation = new List<Commands.Orientation>();

        /// <summary>
        /// Several orientation steps can travel in one message, and they are decoded in the order
        /// they appear on the wire.
        /// </summary>
        [ProtoMember(2, Name = "Orientation", DataFormat = DataFormat.Default)]
        public List<Commands.Orientation> Orientation
        {
            get { return _Orientation; }
        }

        private readonly List<Commands.Lens> _Lens = new List<Commands.Lens>();

        [ProtoMember(3, Name = "Lens", DataFormat = DataFormat.Default)]
        public List<Commands.Lens> Lens
        {
            get { return _Lens; }
        }

        private readonly List<Commands.Preset> _Preset = new List<Commands.Preset>();

        [ProtoMember(4, Name = "Preset", DataFormat = DataFormat.Default)]
        public List<Commands.Preset> Preset
        {
            get { return _Preset; }
        }

        /// <summary>
        /// Nullable so an explicit Stop = false is written and can be told apart from no Stop
        /// field. Stop reads false in both cases.
        /// </summary>
        private bool? _Stop;

        /// <summary>
        /// Field numbers jump from 4 to 10, so numbers 5 to 9 are unused by this contract.
        /// </summary>
        [ProtoMember(10, IsRequired = false, Name = "Stop", DataFormat = DataFormat.Default)]
        public bool Stop
        {
            get { return _Stop ?? default(bool); }
            set { _Stop = value; }
        }

        [global::System.Xml.Serialization.XmlIgnore]
        [global::System.ComponentModel.Browsable(false)]
        public bool StopSpecified
        {
            get { return _Stop != null; }
            // True on an absent flag stores false as a present value, and false on a present flag
            // clears it.
            set { if (value == (_Stop == null)) _Stop = value ? this.Stop : null; }
        }

        private bool ShouldSerializeStop()
        {
            return StopSpecified;
        }

        private void ResetStop()
        {
            StopSpecified = false;
        }

        private readonly List<string> _ButtonIdPressed = new List<string>();

        [ProtoMember(11, Name = "ButtonIdPressed", DataFormat = DataFormat.Default)]
        public List<string> ButtonIdPressed
        {
            get { return _ButtonIdPressed; }
        }

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
