/*
 * One catalog entry: a required URL and name, a direction, and repeated lists of grabbers and
 * key/value options. Each grabber and option is its own nested message type. The lists have no
 * setters, so they are filled by adding items, both by callers and during deserialization. Unknown
 * wire fields are kept in the extension object.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using ProtoBuf;
namespace Telviren.Recorder.ControlMessages
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"OutputCatalogEntry")]
    public class OutputCatalogEntry : global::ProtoBuf.IExtensible
    {
        public OutputCatalogEntry() { }

        private string _Url;
        /// <summary>
        /// Required, so it is written even at its default value; its field number is 1 even though
        /// Name is declared with 5.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Url", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }
        /// <summary>
        /// Repeated field 2 is appended to in wire order, so a grabber's position in the list
        /// matches its position in the message.
        /// </summary>
        private readonly global::System.Collections.Generic.List<OutputCatalogEntryGrabber> _Grabbers = new global::System.Collections.Generic.List<OutputCatalogEntryGrabber>();
        [global::ProtoBuf.ProtoMember(2, Name = @"Grabbers", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<OutputCatalogEntryGrabber> Grabbers
        {
            get { return _Grabbers; }
        }
        /// <summary>
        /// Options are an ordered list of pairs, not a dictionary, so duplicate keys are kept just
        /// as they arrive.
        /// </summary>
        private readonly global::System.Collections.Generic.List<OutputCatalogEntryOption> _Options = new global::System.Collections.Generic.List<OutputCatalogEntryOption>();
        [global::ProtoBuf.ProtoMember(3, Name = @"Options", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<OutputCatalogEntryOption> Options
        {
            get { return _Options; }
        }
        /// <summary>
        /// An entry whose direction was never set reads as INCOMING, because INCOMING is the enum's
        /// 0 value.
        /// </summary>
        private OutputCatalogEntry.DirectionEnum _Direction;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"Direction", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public OutputCatalogEntry.DirectionEnum Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }
        private string _Name;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        /// <summary>
        /// These values are what goes on the wire as a twos-complement integer, so their numbers
        /// must stay fixed.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"DirectionEnum")]
        public enum DirectionEnum
        {

            [global::ProtoBuf.ProtoEnum(Name = @"INCOMING", Value = 0)]
            INCOMING = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"OUTGOING", Value = 1)]
            OUTGOING = 1
        }
    }
}
