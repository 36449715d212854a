/*
 * Holds per-image metadata as a protobuf-net message that also implements ILadybugImageInfo. It
 * has two repeated uint lists on tags 1 and 8, and optional scalars on tags 2 to 7 and 9 to 22 for
 * gains, white balance, Bayer settings, serial number, GPS position and status, timing, sequence,
 * JPEG quality and buffer use. Each scalar lives in a nullable field whose null means absent, and
 * the public property returns the type's default in that case. The Specified property reports or
 * toggles presence, and the ShouldSerialize and Reset methods delegate to it under the names
 * protobuf-net and System.ComponentModel look for. The codec constructor fills part of the message
 * from a video codec's image info.
 */
using Telviren.SDK.Decoding.Interfaces.Media;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;



namespace Telviren.SDK.ProtocolBuffers.Data
{
    [System.Serializable]
    [ProtoContract(Name = @"LadybugImageInfo")]
    public class LadybugImageInfo: ILadybugImageInfo, IExtensible
    {
        /// <summary>
        /// Repeated field with no setter. The list object exists from construction, and decoded
        /// elements are added to the list the getter returns.
        /// </summary>
        [ProtoBuf.ProtoMember(1, Name = @"arulGainAdjust", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> arulGainAdjust { get { return _arulGainAdjust; } }
        /// <summary>
        /// Although readonly, the codec constructor may reassign it; that constructor and this
        /// initializer are the only places it is set.
        /// </summary>
        private readonly List<uint> _arulGainAdjust = new List<uint>();


        [ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"ulWhiteBalance", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulWhiteBalance
        {
            // An absent value reads as 0, exactly like a stored 0; use ulWhiteBalanceSpecified to
            // tell them apart.
            get { return _ulWhiteBalance ?? default(uint); }
            set{ _ulWhiteBalance = value; }
        }

        /// <summary>
        /// Null means tag 2 is absent. Any assignment through the property, including 0, makes it
        /// present.
        /// </summary>
        private uint? _ulWhiteBalance;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulWhiteBalanceSpecified
        {
            get { return _ulWhiteBalance != null; }
            // Toggles presence only when the requested state differs from the current one. Setting
            // true on a null field stores 0 (the getter's default) and marks tag 2 present.
            // Setting false on a set field discards its value. Repeating the current state does
            // nothing.
            set { if (value == (_ulWhiteBalance== null)) _ulWhiteBalance = value ? this.ulWhiteBalance : null; }
        }
        /// <summary>
        /// Lets protobuf-net skip tag 2 entirely while the field is null, instead of writing a 0.
        /// </summary>
        private bool ShouldSerializeulWhiteBalance() { return ulWhiteBalanceSpecified; }
        /// <summary>
        /// Clearing through the Specified setter discards the stored value, so a later read returns
        /// 0 again.
        /// </summary>
        private void ResetulWhiteBalance() { ulWhiteBalanceSpecified = false; }

        /// <summary>
        /// Tags 3 to 7 repeat the tag 2 scheme, each with its own nullable field and flag, so
        /// setting one never marks another present.
        /// </summary>
        [ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"ulBayerGain", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulBayerGain
        {
            get { return _ulBayerGain ?? default(uint); }
            set { _ulBayerGain = value; }
        }

        private uint? _ulBayerGain;
        
        [XmlIgnore]
        [Browsable(false)]
        public bool ulBayerGainSpecified
        {
            get { return _ulBayerGain != null; }
            set { if (value == (_ulBayerGain == null)) _ulBayerGain = value ? this.ulBayerGain : null; }
        }
        private bool ShouldSerializeulBayerGain() { return ulBayerGainSpecified; }
        private void ResetulBayerGain() { ulBayerGainSpecified = false; }

        [ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"ulBayerMap", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulBayerMap
        {
            get { return _ulBayerMap ?? default(uint); }
            set { _ulBayerMap = value; }
        }

        private uint? _ulBayerMap;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulBayerMapSpecified
        {
            get { return _ulBayerMap != null; }
            set { if (value == (_ulBayerMap == null)) _ulBayerMap = value ? this.ulBayerMap : null; }
        }
        private bool ShouldSerializeulBayerMap() { return ulBayerMapSpecified; }
        private void ResetulBayerMap() { ulBayerMapSpecified = false; }

        [ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"ulBrightness", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulBrightness
        {
            get { return _ulBrightness ?? default(uint); }
            set { _ulBrightness = value; }
        }

        private uint? _ulBrightness;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulBrightnessSpecified
        {
            get { return _ulBrightness != null; }
            set { if (value == (_ulBrightness == null)) _ulBrightness = value ? this.ulBrightness : null; }
        }
        private bool ShouldSerializeulBrightness() { return ulBrightnessSpecified; }
        private void ResetulBrightness() { ulBrightnessSpecified = false; }

        [ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"ulGamma", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulGamma
        {
            get { return _ulGamma ?? default(uint); }
            set { _ulGamma = value; }
        }

        private uint? _ulGamma;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulGammaSpecified
        {
            get { return _ulGamma != null; }
            set { if (value == (_ulGamma == null)) _ulGamma = value ? this.ulGamma : null; }
        }
        private bool ShouldSerializeulGamma() { return ulGammaSpecified; }
        private void ResetulGamma() { ulGammaSpecified = false; }

        [ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"ulSerialNum", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulSerialNum
        {
            get { return _ulSerialNum ?? default(uint); }
            set { _ulSerialNum = value; }
        }

        private uint? _ulSerialNum;

        [XmlIgnore]
        [Browsable(false)]
        public bool ulSerialNumSpecified
        {
            get { return _ulSerialNum != null; }
            set { if (value == (_ulSerialNum == null)) _ulSerialNum = value ? this.ulSerialNum : null; }
        }
        private bool ShouldSerializeulSerialNum() { return ulSerialNumSpecified; }
        private void ResetulSerialNum() { ulSerialNumSpecified = false; }

        /// <summary>
        /// Second repeated field; it follows the same rules as arulGainAdjust, and the codec
        /// constructor may replace it with the list the source returns.
        /// </summary>
        [ProtoBuf.ProtoMember(8, Name = @"ulShutter", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> ulShutter { get { return _ulShutter; } }
        private readonly List<uint> _ulShutter = new List<uint>();

        /// <summary>
        /// Double fields use the same presence scheme. An unset latitude reads as 0.0, so a real
        /// position at 0.0 is distinguishable only through gpsLatitudeSpecified.
        /// </summary>
        [ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"gpsLatitude", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public double gpsLatitude
        {
            get { return _gpsLatitude ?? default(double); }
            set { _gpsLatitude = value; }
        }

        private double? _gpsLatitude;
        [XmlIgnore]
        [Browsable(false)]
        public bool gpsLatitudeSpecified
        {
            get { return _gpsLatitude != null; }
            set { if (value == (_gpsLatitude == null)) _gpsLatitude = value ? this.gpsLatitude : null; }
        }
        private bool ShouldSerializegpsLatitude() { return gpsLatitudeSpecified; }
        private void ResetgpsLatitude() { gpsLatitudeSpecified = false; }

        [ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"gpsLongitude", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public double gpsLongitude
        {
            get { return _gpsLongitude ?? default(double); }
            set { _gpsLongitude = value; }
        }

        private double? _gpsLongitude;
        [XmlIgnore]
        [Browsable(false)]
        public bool gpsLongitudeSpecified
        {
            get { return _gpsLongitude != null; }
            set { if (value == (_gpsLongitude == null)) _gpsLongitude = value ? this.gpsLongitude : null; }
        }
        private bool ShouldSerializegpsLongitude() { return gpsLongitudeSpecified; }
        private void ResetgpsLongitude() { gpsLongitudeSpecified = false; }

        [ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"gpsAltitude", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public double gpsAltitude
        {
            get { return _gpsAltitude ?? default(double); }
            set { _gpsAltitude = value; }
        }

        private double? _gpsAltitude;
        [XmlIgnore]
        [Browsable(false)]
        public bool gpsAltitudeSpecified
        {
            get { return _gpsAltitude != null; }
            set { if (value == (_gpsAltitude == null)) _gpsAltitude = value ? this.gpsAltitude : null; }
        }
        private bool ShouldSerializegpsAltitude() { return gpsAltitudeSpecified; }
        private void ResetgpsAltitude() { gpsAltitudeSpecified = false; }

        [ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"ulFingerprint", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulFingerprint
        {
            get { return _ulFingerprint ?? default(uint); }
            set { _ulFingerprint = value; }
        }

        private uint? _ulFingerprint;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulFingerprintSpecified
        {
            get { return _ulFingerprint != null; }
            set { if (value == (_ulFingerprint== null)) _ulFingerprint = value ? this.ulFingerprint : null; }
        }
        private bool ShouldSerializeulFingerprint() { return ulFingerprintSpecified; }
        private void ResetulFingerprint() { ulFingerprintSpecified = false; }

        [ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"ulVersion", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulVersion
        {
            get { return _ulVersion ?? default(uint); }
            set { _ulVersion = value; }
        }

        private uint? _ulVersion;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulVersionSpecified
        {
            get { return _ulVersion != null; }
            set { if (value == (_ulVersion == null)) _ulVersion = value ? this.ulVersion : null; }
        }
        private bool ShouldSerializeulVersion() { return ulVersionSpecified; }
        private void ResetulVersion() { ulVersionSpecified = false; }

        /// <summary>
        /// ulTimeSeconds and ulTimeMicroSeconds on tags 14 and 15 each have their own presence
        /// flag, so either may be present without the other.
        /// </summary>
        [ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"ulTimeSeconds", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulTimeSeconds
        {
            get { return _ulTimeSeconds ?? default(uint); }
            set { _ulTimeSeconds = value; }
        }

        private uint? _ulTimeSeconds;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulTimeSecondsSpecified
        {
            get { return _ulTimeSeconds != null; }
            set { if (value == (_ulTimeSeconds == null)) _ulTimeSeconds = value ? this.ulTimeSeconds : null; }
        }
        private bool ShouldSerializeulTimeSeconds() { return ulTimeSecondsSpecified; }
        private void ResetulTimeSeconds() { ulTimeSecondsSpecified = false; }

        [ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"ulTimeMicroSeconds", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulTimeMicroSeconds
        {
            get { return _ulTimeMicroSeconds ?? default(uint); }
            set { _ulTimeMicroSeconds = value; }
        }

        private uint? _ulTimeMicroSeconds;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulTimeMicroSecondsSpecified
        {
            get { return _ulTimeMicroSeconds != null; }
            set { if (value == (_ulTimeMicroSeconds == null)) _ulTimeMicroSeconds = value ? this.ulTimeMicroSeconds : null; }
        }
        private bool ShouldSerializeulTimeMicroSeconds() { return ulTimeMicroSecondsSpecified; }
        private void ResetulTimeMicroSeconds() { ulTimeMicroSecondsSpecified = false; }

        [ProtoBuf.ProtoMember(16, IsRequired = false, Name = @"ulSequenceId", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulSequenceId
        {
            get { return _ulSequenceId ?? default(uint); }
            set { _ulSequenceId = value; }
        }

        private uint? _ulSequenceId;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulSequenceIdSpecified
        {
            get { return _ulSequenceId != null; }
            set { if (value == (_ulSequenceId == null)) _ulSequenceId = value ? this.ulSequenceId : null; }
        }
        private bool ShouldSerializeulSequenceId() { return ulSequenceIdSpecified; }
        private void ResetulSequenceId() { ulSequenceIdSpecified = false; }

        [ProtoBuf.ProtoMember(17, IsRequired = false, Name = @"ulHRate", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulHRate
        {
            get { return _ulHRate ?? default(uint); }
            set { _ulHRate = value; }
        }

        private uint? _ulHRate;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulHRateSpecified
        {
            get { return _ulHRate != null; }
            set { if (value == (_ulHRate == null)) _ulHRate = value ? this.ulHRate : null; }
        }
        private bool ShouldSerializeulHRate() { return ulHRateSpecified; }
        private void ResetulHRate() { ulHRateSpecified = false; }

        [ProtoBuf.ProtoMember(18, IsRequired = false, Name = @"ulGpsFixQuality", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulGpsFixQuality
        {
            get { return _ulGpsFixQuality ?? default(uint); }
            set { _ulGpsFixQuality = value; }
        }

        private uint? _ulGpsFixQuality;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulGpsFixQualitySpecified
        {
            get { return _ulGpsFixQuality != null; }
            set { if (value == (_ulGpsFixQuality == null)) _ulGpsFixQuality = value ? this.ulGpsFixQuality : null; }
        }
        private bool ShouldSerializeulGpsFixQuality() { return ulGpsFixQualitySpecified; }
        private void ResetulGpsFixQuality() { ulGpsFixQualitySpecified = false; }

        /// <summary>
        /// Bool fields also track presence. A decoded false sets bPpsStatusSpecified to true, while
        /// an absent tag 19 leaves it false, although both read as false.
        /// </summary>
        [ProtoBuf.ProtoMember(19, IsRequired = false, Name = @"bPpsStatus", DataFormat = ProtoBuf.DataFormat.Default)]
        public bool bPpsStatus
        {
            get { return _bPpsStatus ?? default(bool); }
            set { _bPpsStatus = value; }
        }

        private bool? _bPpsStatus;
        [XmlIgnore]
        [Browsable(false)]
        public bool bPpsStatusSpecified
        {
            get { return _bPpsStatus != null; }
            set { if (value == (_bPpsStatus == null)) _bPpsStatus = value ? this.bPpsStatus : null; }
        }
        private bool ShouldSerializebPpsStatus() { return bPpsStatusSpecified; }
        private void ResetbPpsStatus() { bPpsStatusSpecified = false; }

        [ProtoBuf.ProtoMember(20, IsRequired = false, Name = @"bGpsStatus", DataFormat = ProtoBuf.DataFormat.Default)]
        public bool bGpsStatus
        {
            get { return _bGpsStatus ?? default(bool); }
            set { _bGpsStatus = value; }
        }

        private bool? _bGpsStatus;
        [XmlIgnore]
        [Browsable(false)]
        public bool bGpsStatusSpecified
        {
            get { return _bGpsStatus != null; }
            set { if (value == (_bGpsStatus == null)) _bGpsStatus = value ? this.bGpsStatus : null; }
        }
        private bool ShouldSerializebGpsStatus() { return bGpsStatusSpecified; }
        private void ResetbGpsStatus() { bGpsStatusSpecified = false; }

        [ProtoBuf.ProtoMember(21, IsRequired = false, Name = @"ulJpegQuality", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulJpegQuality
        {
            get { return _ulJpegQuality ?? default(uint); }
            set { _ulJpegQuality = value; }
        }

        private uint? _ulJpegQuality;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulJpegQualitySpecified
        {
            get { return _ulJpegQuality != null; }
            set { if (value == (_ulJpegQuality == null)) _ulJpegQuality = value ? this.ulJpegQuality : null; }
        }
        private bool ShouldSerializeulJpegQuality() { return ulJpegQualitySpecified; }
        private void ResetulJpegQuality() { ulJpegQualitySpecified = false; }

        /// <summary>
        /// Tags 1 to 22 are all taken in this contract, so a new member needs a tag above 22.
        /// </summary>
        [ProtoBuf.ProtoMember(22, IsRequired = false, Name = @"ulBufferUsage", DataFormat = ProtoBuf.DataFormat.TwosComplement)]
        public uint ulBufferUsage
        {
            get { return _ulBufferUsage ?? default(uint); }
            set { _ulBufferUsage = value; }
        }

        private uint? _ulBufferUsage;
        [XmlIgnore]
        [Browsable(false)]
        public bool ulBufferUsageSpecified
        {
            get { return _ulBufferUsage != null; }
            set { if (value == (_ulBufferUsage == null)) _ulBufferUsage = value ? this.ulBufferUsage : null; }
        }
        private bool ShouldSerializeulBufferUsage() { return ulBufferUsageSpecified; }
        private void ResetulBufferUsage() { ulBufferUsageSpecified = false; }

        /// <summary>
        /// Leaves both lists empty and every scalar unset, so encoding it writes no tags until
        /// values are assigned.
        /// </summary>
        public LadybugImageInfo()
        {
            
        }
        /// <summary>
        /// Copies from codec.ImageInfo only when that is non-null; codec itself must be non-null
        /// because it is dereferenced first. Only the two lists and the six scalars from
        /// ulWhiteBalance through ulSerialNum are taken; GPS, timing, status, quality and buffer
        /// fields stay unset.
        /// </summary>
        public LadybugImageInfo(ILadybugVideoCodec codec)
        {
            if (codec.ImageInfo != null)
            {
                // Assigns the list object the source property returns, in place of the
                // initializer's empty list, rather than adding elements to it. If that property
                // yields null, the getter here returns null too.
                _arulGainAdjust = codec.ImageInfo.arulGainAdjust;
                // Assigning through the properties marks each field present, so a copied 0 is
                // still encoded; for example, ulGamma 0 gives ulGammaSpecified true.
                this.ulWhiteBalance = codec.ImageInfo.ulWhiteBalance;
                this.ulBayerGain = codec.ImageInfo.ulBayerGain;
                this.ulBayerMap = codec.ImageInfo.ulBayerMap;
                this.ulBrightness = codec.ImageInfo.ulBrightness;
                this.ulGamma = codec.ImageInfo.ulGamma;
                this.ulSerialNum = codec.ImageInfo.ulSerialNum;
                _ulShutter = codec.ImageInfo.ulShutter;
            }
            
        }

        /// <summary>
        /// Created only when protobuf-net calls with createIfMissing true; it keeps tags with no
        /// member here so they can be written back on re-encode.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

    }

}
