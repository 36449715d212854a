/*
 * Holds camera call parameters as a protobuf-net contract made of string fields under tags 1 to 4
 * and 50, and a repeated list of MeasuredProjectionPair under tag 11. Each optional value keeps a
 * null or nullable backing field. Its getter maps null to a default, and its paired Specified
 * property reports or toggles presence by testing or clearing that same field. protobuf-net reads
 * and writes only the tagged members. The untagged numeric and bool properties live only on the
 * instance. Unknown wire fields are kept through the IExtensible extension object, so they survive
 * a read followed by a write.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telviren.SDK.ProtocolBuffers
{
    [System.Serializable]
    [XmlType(TypeName = "CameraCallParametersDetails")]
    [ProtoContract(Name = @"CameraCallParametersDetails")]
    public partial class CameraCallParametersDetails : IExtensible
    {
        /// <summary>
        /// Unset strings return "" through the getter; the Specified flags tell absent values from
        /// empty ones.
        /// </summary>
        private string _Id;
        /// <summary>
        /// Tag 1, not the property name, identifies this field on the wire. Renaming is harmless,
        /// but renumbering breaks existing data.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"Id", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string Id
        {
            // Reading Id cannot tell an unset field from an empty one, because both return "". Use
            // IdSpecified to test presence.
            get { return _Id ?? ""; }
            // Assigning null unsets the field. Assigning "" marks it present.
            set { _Id = value; }
        }

        [XmlIgnore]
        public bool IdSpecified
        {
            get { return _Id != null; }
            // The setter acts only on a change of state. For example, setting true while _Id is
            // null stores Id, which is "", so the field becomes present and empty. Setting true
            // while _Id holds "abc" keeps "abc". Setting false always resets _Id to null.
            set { if (value == (_Id == null)) _Id = value ? Id : null; }
        }

        private string _OutputPixelFormat;
        [ProtoMember(2, IsRequired = false, Name = @"OutputPixelFormat", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string OutputPixelFormat
        {
            get { return _OutputPixelFormat ?? ""; }
            set { _OutputPixelFormat = value; }
        }

        [XmlIgnore]
        public bool OutputPixelFormatSpecified
        {
            get { return _OutputPixelFormat != null; }
            // Follows the same toggle rule as IdSpecified, so setting true on an unset field
            // stores "".
            set { if (value == (_OutputPixelFormat == null)) _OutputPixelFormat = value ? OutputPixelFormat : null; }
        }

        private string _OutputPixelFormatDescription;
        [ProtoMember(3, IsRequired = false, Name = @"OutputPixelFormatDescription", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string OutputPixelFormatDescription
        {
            get { return _OutputPixelFormatDescription ?? ""; }
            set { _OutputPixelFormatDescription = value; }
        }

        [XmlIgnore]
        public bool OutputPixelFormatDescriptionSpecified
        {
            get { return _OutputPixelFormatDescription != null; }
            set { if (value == (_OutputPixelFormatDescription == null)) _OutputPixelFormatDescription = value ? OutputPixelFormatDescription : null; }
        }

        /// <summary>
        /// No ProtoMember attribute, so ImageWidth exists in memory only and is never written to
        /// the wire. The same holds for ImageHeight, CaptureResolution, BitsPerPixel and Flags.
        /// </summary>
        [XmlIgnore]
        public uint ImageWidth
        {
            get { return _ImageWidth ?? default(uint); }
            set { _ImageWidth = value; }
        }
        /// <summary>
        /// Null means ImageWidth was never assigned. Any assignment, including 0, makes
        /// ImageWidthSpecified true.
        /// </summary>
        private uint? _ImageWidth;
        [XmlIgnore]
        public bool ImageWidthSpecified
        {
            get { return _ImageWidth != null; }
            // true on an unset field stores 0; false clears it.
            set { if (value == (_ImageWidth == null)) _ImageWidth = value ? ImageWidth : null; }
        }

        /// <summary>
        /// Returns the number of BoundingRect entries, not anything derived from ImageWidth.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int ImageWidthCount { get { return (_BoundingRect == null) ? 0 : BoundingRect.Count; } }

        /// <summary>
        /// Also counts BoundingRect entries. ImageHeightCount, ImageWidthCount and
        /// ProjectionRefCount always return the same number.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int ImageHeightCount { get { return (_BoundingRect == null) ? 0 : BoundingRect.Count; } }

        [System.ComponentModel.Browsable(false)]
        public int ProjectionRefCount { get { return (_BoundingRect == null) ? 0 : BoundingRect.Count; } }
        
        /// <summary>
        /// Reads 0 when unset, like ImageWidth, so check ImageHeightSpecified before using 0 as a
        /// real height.
        /// </summary>
        [XmlIgnore]
        public uint ImageHeight
        {
            get { return _ImageHeight ?? default(uint); }
            set { _ImageHeight = value; }
        }
        private uint? _ImageHeight;
        [XmlIgnore]
        public bool ImageHeightSpecified
        {
            get { return _ImageHeight != null; }
            set { if (value == (_ImageHeight == null)) _ImageHeight = value ? ImageHeight : null; }
        }

        private string _ImageFormat;
        /// <summary>
        /// Tag 4 comes after tag 3 on the wire, even though untagged members sit between them in
        /// the source. Only the tag numbers set the field identity.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"ImageFormat", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string ImageFormat
        {
            get { return _ImageFormat ?? ""; }
            set { _ImageFormat = value; }
        }

        [XmlIgnore]
        public bool ImageFormatSpecified
        {
            get { return _ImageFormat != null; }
            set { if (value == (_ImageFormat == null)) _ImageFormat = value ? ImageFormat : null; }
        }

        [XmlIgnore]
        public double CaptureResolution
        {
            // An unset value reads as 0.0. After CaptureResolution = 0.0 the getter returns the
            // same number, but CaptureResolutionSpecified is now true.
            get { return _CaptureResolution ?? default(double); }
            set { _CaptureResolution = value; }
        }
        private double? _CaptureResolution;
        [XmlIgnore]
        public bool CaptureResolutionSpecified
        {
            get { return _CaptureResolution != null; }
            set { if (value == (_CaptureResolution == null)) _CaptureResolution = value ? CaptureResolution : null; }
        }

        [XmlIgnore]
        public uint BitsPerPixel
        {
            get { return _BitsPerPixel ?? default(uint); }
            set { _BitsPerPixel = value; }
        }
        /// <summary>
        /// Null means unset. BitsPerPixel returns 0 until a value is assigned.
        /// </summary>
        private uint? _BitsPerPixel;
        [XmlIgnore]
        public bool BitsPerPixelSpecified
        {
            get { return _BitsPerPixel != null; }
            set { if (value == (_BitsPerPixel == null)) _BitsPerPixel = value ? BitsPerPixel : null; }
        }


        [XmlIgnore]
        public bool Flags
        {
            get { return _Flags ?? default(bool); }
            set { _Flags = value; }
        }
        /// <summary>
        /// The nullable bool has three states: null, false and true. The Flags getter folds null
        /// into false.
        /// </summary>
        private bool? _Flags;
        [XmlIgnore]
        public bool FlagsSpecified
        {
            get { return _Flags != null; }
            // Setting true while unset stores false, because Flags reads false at that point. It
            // does not store true.
            set { if (value == (_Flags == null)) _Flags = value ? Flags : null; }
        }


        /// <summary>
        /// Repeated message field with tag 11. The getter returns the public field below, so
        /// replacing that field changes what gets serialized.
        /// </summary>
        [ProtoMember(11, Name = @"BoundingRect"),XmlIgnore]
        public List<MeasuredProjectionPair> BoundingRect { get { return _BoundingRect; } }

        /// <summary>
        /// A public, writable field. Setting it to null makes BoundingRect return null, and the
        /// Count properties then report 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<MeasuredProjectionPair> _BoundingRect = new List<MeasuredProjectionPair>();



        /// <summary>
        /// Tag 50 is far apart from the others; it stays fixed for wire compatibility.
        /// </summary>
        private string _ProjectionRef;
        [ProtoMember(50, IsRequired = false, Name = @"ProjectionRef", DataFormat = ProtoBuf.DataFormat.Default)]
        [XmlIgnore]
        public string ProjectionRef
        {
            // Returns "" when unset. Use ProjectionRefSpecified to distinguish unset from empty.
            get { return _ProjectionRef ?? ""; }
            set { _ProjectionRef = value; }
        }


        [XmlIgnore]
        public bool ProjectionRefSpecified
        {
            get { return _ProjectionRef != null; }
            set { if (value == (_ProjectionRef == null)) _ProjectionRef = value ? ProjectionRef : null; }
        }

        /// <summary>
        /// Starts as null. Extensible.GetExtensionObject creates the extension only when
        /// createIfMissing is true, so messages without unknown fields carry no extension.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// The explicit interface implementation keeps this method off the class's public members.
        /// It is reachable only through IExtensible.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing) { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
