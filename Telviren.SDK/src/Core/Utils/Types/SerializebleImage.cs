/*
 * These are the wire types for camera frames, video packets, GPS fixes and recorder or
 * camera-server commands, sent with protobuf-net and mostly also marked [Serializable].
 * SerializebleImage and SerializebleGPS are polymorphic roots: the ProtoInclude numbers on each
 * root tell the decoder which subclass to build. Each subclass constructor stamps a fixed type
 * string that matches a CameraTypes constant where one exists. The types hold no logic beyond
 * constructor defaults, so what goes on the wire depends only on which members carry ProtoMember
 * tags and on their tag numbers.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Drawing;
using Telviren.SDK.Data.Types;

namespace Core.Utils.Types {
	/// <summary>
	/// Base message for image-like payloads; the subtype is chosen by its ProtoInclude number, and
	/// each subclass's constructor fills in the type string.
	/// </summary>
	[Serializable]
	[ProtoContract]

	[ProtoInclude(30, typeof(SerializebleConvertedTelvirenImage))]
	[ProtoInclude(31, typeof(SerializebleFlirImage))]
	[ProtoInclude(32, typeof(SerializebleLadyBugImage))]
	[ProtoInclude(33, typeof(SerializebleProcessedTelvirenImage))]
	[ProtoInclude(34, typeof(SerializebleProsilicaImage))]
	[ProtoInclude(35, typeof(SerializebleVirtualCamImage))]
	[ProtoInclude(36, typeof(SerializebleStream))]
	[ProtoInclude(37, typeof(SerializebleNMEA))]

	internal class SerializebleImage : TelvirenObject, IDisposable
	{

		/// <summary>
		/// Tags 3 and up are used here, so tags 1 and 2 are presumably taken by TelvirenObject; a
		/// new member must not reuse an existing tag in this hierarchy.
		/// </summary>
		[ProtoMember(3)]
		public int cam { get; set; }
		
		/// <summary>
		/// The raw frame or packet bytes; Dispose sets this to null, so code that reads it after
		/// Dispose gets null.
		/// </summary>
		[ProtoMember(4)]
		public byte[] imageData { get; set; }

		[ProtoMember(5)]
		public bool lastImage { get; set; }

		/// <summary>
		/// Set only by subclass constructors in the shown code. A base SerializebleImage built
		/// directly keeps null here.
		/// </summary>
		[ProtoMember(6)]
		public string type { get; set; }

		[ProtoMember(7)]
		public int lowStamp { get; set; }

		[ProtoMember(8)]
		public int highStamp { get; set; }

		[ProtoMember(9)]
		public bool passthrough { get; set; }

		
		public SerializebleImage()
			: base()
		{
			// Every subclass reaches this constructor, either explicitly or through the implicit
			// base() call, so passthrough starts false on all image types.
			passthrough = false;
		}

		/// <summary>
		/// Only drops the reference to the pixel buffer so it can be collected sooner; nothing
		/// unmanaged is freed here.
		/// </summary>
		public void Dispose()
		{			
			imageData = null;
		}
	}

	[Serializable]
	[ProtoContract]
	internal class SerializebleProcessedTelvirenImage : SerializebleImage
	{
		/// <summary>
		/// This subtype is labelled "Unknown", not with a name of its own, so code that switches on
		/// type cannot tell it from any other image carrying that label.
		/// </summary>
		public SerializebleProcessedTelvirenImage()
			: base()
		{
			type = "Unknown";
		}
	}

	[Serializable]
	[ProtoContract]
	internal class SerializebleConvertedTelvirenImage : SerializebleImage
	{
		public SerializebleConvertedTelvirenImage()
			: base()
		{
			type = "Converted";
		}

	}
	
	[Serializable]
	[ProtoContract]
	internal class SerializebleFlirImage : SerializebleImage
	{
		public SerializebleFlirImage()
			: base()
		{
			type = "Flir";
		}

	}

	[Serializable]
	[ProtoContract]
	internal class SerializebleLadyBugImage : SerializebleImage
	{
		/// <summary>
		/// With no explicit base() here, C# still runs the SerializebleImage constructor first, so
		/// passthrough is already false before type is set.
		/// </summary>
		public SerializebleLadyBugImage()
		{
			type = "LadyBug";
		}

	}
	
	[Serializable]
	[ProtoContract]
	internal class SerializebleProsilicaImage : SerializebleImage
	{
		public SerializebleProsilicaImage()
		{
			type = "Prosilica";
		}

	}

	[Serializable]
	[ProtoContract]
	internal class SerializebleStream : SerializebleImage
	{
		/// <summary>
		/// Tags 10 to 13 in this subclass sit beside base tags 3 to 9, so a new base member needs a
		/// number outside both ranges.
		/// </summary>
		[ProtoMember(10)]
		public uint pts { get; set; }

		[ProtoMember(11)]
		public bool keyframe { get; set; }

		/// <summary>
		/// The constructor does not create a Codec, so this stays null until a sender assigns one;
		/// readers must check for null before reading width or rational.
		/// </summary>
		[ProtoMember(12)]
		public Codec codec { get; set; }

		[ProtoMember(13)]
		public uint dataPacketLength { get; set; }
		

		public SerializebleStream()
		{
			type = "VIDEOSTREAM";
			pts = 0;
			keyframe = false;
			// The base constructor already set passthrough to false; setting it again here changes
			// nothing.
			passthrough = false;
			dataPacketLength = 0;
		}
	}

	[Serializable]
	[ProtoContract]
	internal class SerializebleNMEA : SerializebleImage
	{
		/// <summary>
		/// Tags 10 and 11 are reused from SerializebleStream; this is allowed because each subtype
		/// has its own tag space.
		/// </summary>
		[ProtoMember(10)]
		public string NMEA { get; set; }

		[ProtoMember(11)]
		public string NMEAID { get; set; }

		/// <summary>
		/// Unlike its siblings, this constructor sets no type string, so type stays null unless the
		/// caller sets it.
		/// </summary>
		public SerializebleNMEA()
		{}

	}

	/// <summary>
	/// Codec settings travel inside each SerializebleStream packet. Tags 1 to 15 belong to this
	/// class alone and do not clash with the stream's tags.
	/// </summary>
	[Serializable]
	[ProtoContract]
	internal class Codec
	{
		/// <summary>
		/// The constructor does not set this, so it stays Guid.Empty until assigned.
		/// </summary>
		[ProtoMember(1)]
		public Guid guid { get; set; }

		[ProtoMember(2)]
		public CodecID codecID { get; set; }

		[ProtoMember(3)]
		public CodecType codecType { get; set; }

		[ProtoMember(4)]
		public int bitRate { get; set; }

		[ProtoMember(5)]
		public int width { get; set; }

		[ProtoMember(6)]
		public int height { get; set; }

		[ProtoMember(7)]
		public int gopSize { get; set; }

		[ProtoMember(8)]
		public Rational rational { get; set; }

		[ProtoMember(9)]
		public PixelFormat pixelFormat { get; set; }

		/// <summary>
		/// This is null by default, so a codec with no extra setup bytes sends nothing for tag 10.
		/// </summary>
		[ProtoMember(10)]
		public byte[] extradata { get; set; }

		[ProtoMember(11)]
		public int codecTag { get; set; }

		[ProtoMember(12)]
		public int idctAlgo { get; set; }

		[ProtoMember(13)]
		public int streamCodecTag { get; set; }

		[ProtoMember(14)]
		public int codedWidth { get; set; }

		[ProtoMember(15)]
		public int codedHeight { get; set; }

		/// <summary>
		/// A value of -1 marks a codec setting that has not been set; the receiver must treat
		/// negative values as unknown, not as real sizes or rates.
		/// </summary>
		public Codec() 
		{
			codecID = CodecID.CODEC_ID_NONE;
			bitRate = -1;
			codecType = CodecType.AVMEDIA_TYPE_VIDEO;
			codecTag = -1;
			codedHeight = -1;
			codedWidth = -1;
			extradata = null;
			gopSize = -1;
			height = -1;
			idctAlgo = -1;
			width = -1;
			streamCodecTag = -1;
			// Rational starts with num and den both 0, so code that divides by den has to check
			// for zero first.
			rational = new Rational();
		}
	}

	/// <summary>
	/// A fraction stored as a numerator and a denominator, for example 1 over 25. Both default to
	/// 0.
	/// </summary>
	[Serializable]
	[ProtoContract]
	internal class Rational
	{
		[ProtoMember(1)]
		public int num { get; set; }

		[ProtoMember(2)]
		public int den { get; set; }

		public Rational() {}
	}

	/// <summary>
	/// Wraps a batch of frames together with two counters. currentFrame is not checked against
	/// nrOfIndexedFrames or against the images array length.
	/// </summary>
	[Serializable]
	[ProtoContract]
	internal class SerializebleImageArray
	{
		[ProtoMember(1)]
		public int nrOfIndexedFrames { get; set; }

		[ProtoMember(2)]
		public int currentFrame { get; set; }

		[ProtoMember(3)]
		public SerializebleImage[] images { get; set; }

		/// <summary>
		/// The private parameterless constructor lets the deserializer build an instance, while
		/// code in this assembly must supply all three values through the public constructor.
		/// </summary>
		private SerializebleImageArray() { }

		public SerializebleImageArray(int totalFrames, int activeFrame, SerializebleImage[] i)
		{
			nrOfIndexedFrames = totalFrames;
			currentFrame = activeFrame;
			// This stores the caller's array reference, not a copy, so later changes to that array
			// show up in this object.
			images = i;
		}
	}

	/// <summary>
	/// None of these fields has a ProtoMember tag, so this error only survives serializers that
	/// honour [Serializable].
	/// </summary>
	[Serializable]
	class GrabberError : SerializableObject
	{
		public string message;
		public DateTime stamp;
		public int index;

		public GrabberError()
			: base(){}

		public GrabberError(string msg, int index)
		{
			this.message = msg;
			this.index = index;
			// The stamp uses local time, not UTC. The parameterless constructor leaves it at
			// DateTime.MinValue.
			this.stamp = DateTime.Now;
		}
	}

	/// <summary>
	/// The tags start at 2 in this class. Any new member needs a number not already used here or by
	/// GrabberCommand.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class GrabberStatus : GrabberCommand
	{

		[ProtoMember(2)]
		public float fps;

		[ProtoMember(3)]
		public float averageImageSize;

		[ProtoMember(4)]
		public int camID;

		[ProtoMember(5)]
		public int dropped;

		[ProtoMember(6)]
		public int skipped;

		[ProtoMember(7)]
		public DateTime stamp;

		[ProtoMember(8)]
		public int index;

		public GrabberStatus(): base() { }

		/// <summary>
		/// Only camID and fps are filled in. dropped, skipped and index start at 0, and stamp
		/// starts at DateTime.MinValue.
		/// </summary>
		public GrabberStatus(int camID, float fps)
		{
			this.camID = camID;
			this.fps = fps;
		}
	}

	/// <summary>
	/// message has no tag, so protobuf-net writes an empty contract for this class; only
	/// [Serializable]-based serializers keep the text.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class StorageError : SerializableObject
	{
		public string message;

		public StorageError() : base(){}

		public StorageError(string msg)
		{
			this.message = msg;
		}
	}

	/// <summary>
	/// GPS records use include numbers 40 to 42 under their own root, separate from the 30 to 37
	/// used under SerializebleImage.
	/// </summary>
	[Serializable]
	[ProtoContract]

	[ProtoInclude(40, typeof(SerializebleGPSInfo))]

	[ProtoInclude(41, typeof(SerializebleRawGPS))]
	[ProtoInclude(42, typeof(SerializebleGPSRMC))]

	internal class SerializebleGPS : TelvirenObject
	{
		public SerializebleGPS() : base(){}
	}

	/// <summary>
	/// The fields here and in SerializebleGPSRMC share tags 3 to 9 but mean different things from
	/// tag 5 on. A message must be decoded as the subtype its include number names, not as the
	/// other one.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class SerializebleGPSInfo :	SerializebleGPS
	{
		[ProtoMember(3)]
		public string NMEA;

		[ProtoMember(4)]
		public DateTime time;

		[ProtoMember(5)]
		public double longtitude;

		[ProtoMember(6)]
		public double lattitude;

		[ProtoMember(7)]
		public double altitude;

		[ProtoMember(8)]
		public double heading;

		[ProtoMember(9)]
		public double quality; // fix quality

		/// <summary>
		/// A byte, so satellite counts from 0 to 255 fit.
		/// </summary>
		[ProtoMember(10)]
		public byte numberOfSatallites;

		[ProtoMember(11)]
		public string Id;

		public SerializebleGPSInfo() : base() {}

	}

	/// <summary>
	/// Field names are not sent on the wire; only the tags travel. So the spelling of longitude
	/// here and longtitude in SerializebleGPSInfo has no effect on decoding.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class SerializebleGPSRMC : SerializebleGPS
	{
		[ProtoMember(3)]
		public string NMEA;

		[ProtoMember(4)]
		public DateTime time;

		[ProtoMember(5)]
		public double longitude;

		[ProtoMember(6)]
		public double lattitude;

		[ProtoMember(7)]
		public double speed;

		[ProtoMember(8)]
		public double course;

		[ProtoMember(9)]
		public string Id;

		public SerializebleGPSRMC() : base() { }

	}

	[Serializable]
	[ProtoContract]
	class SerializebleRawGPS : SerializebleGPS
	{
		/// <summary>
		/// This field has no ProtoMember, so protobuf never sends the NMEA text for this type; only
		/// the base fields travel.
		/// </summary>
		public char[] NMEA;
		public SerializebleRawGPS() : base() { }
	}

	[Serializable]
	[ProtoContract]
	class SerializebleCameraServerConfig : SerializableObject
	{
		/// <summary>
		/// A MemoryStream is not a protobuf member and this class has no tagged fields, so the
		/// config cannot travel over protobuf; the compressed classes carry it as a byte array.
		/// </summary>
		public System.IO.MemoryStream ms;

		public bool save;

		public SerializebleCameraServerConfig()
			: base()
		{
			ms = new System.IO.MemoryStream();
		}
	}


	/// <summary>
	/// Tags start at 2 here, and the payload is an opaque byte array whose format this class does
	/// not define. The same holds for the sensor-server variant below.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class SerializebleCompressedCameraServerConfig : SerializableObject
	{
		[ProtoMember(2)]
		public byte[] msByteArray;

		[ProtoMember(3)]
		public bool save;

		public SerializebleCompressedCameraServerConfig()
			: base() { }

	}

	[Serializable]
	[ProtoContract]
	class SerializebleCompressedSensorServerConfig : SerializableObject
	{
		[ProtoMember(2)]
		public byte[] msByteArray;

		[ProtoMember(3)]
		public bool save;

		public SerializebleCompressedSensorServerConfig()
			: base() { }

	}

	/// <summary>
	/// camID takes tag 1 in this class. A new member must avoid any tag that PlayerCommand already
	/// uses.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class ImageAcknowledge : PlayerCommand
	{
		[ProtoMember(1)]
		public int camID;

		public ImageAcknowledge()
			: base(){}

		public ImageAcknowledge(int ID)
		{
			camID = ID;
		}
	}

	[Serializable]
	[ProtoContract]
	class ImageAcknowledgeArray : PlayerCommand
	{
		[ProtoMember(1)]
		public List<ImageAcknowledge> Acks;

		/// <summary>
		/// Starting with an empty list means Acks is never null after this constructor, and
		/// deserialized items can be added straight into it.
		/// </summary>
		public ImageAcknowledgeArray()
			: base() { Acks = new List<ImageAcknowledge>(); }

		/// <summary>
		/// This keeps the caller's list reference as is, so a null argument leaves Acks null.
		/// </summary>
		public ImageAcknowledgeArray(List<ImageAcknowledge> a)
			: base() { Acks = a; }

	}

	[Serializable]
	[ProtoContract]
	class SetIDAsVirtualCam : SerializableObject
	{
	}

	/// <summary>
	/// None of these fields is tagged, so protobuf-net writes none of them.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class MoveVirtualCam : SerializableObject
	{
		public int camID;
		public int pitch;
		public int yaw;
		public float fov;
	}

	[Serializable]
	[ProtoContract]
	class SerializebleVirtualCamImage : SerializebleImage
	{

		/// <summary>
		/// Tags 1 to 3 are reused in this subclass because tags only need to be unique within a
		/// single type.
		/// </summary>
		[ProtoMember(1)]
		public float pitch { get; set; }

		[ProtoMember(2)]
		public float yaw { get; set; }

		[ProtoMember(3)]
		public float fov { get; set; }

		public SerializebleVirtualCamImage()
			: base()
		{
			type = "VirtualCam";
		}

	}

	/// <summary>
	/// This class has no base type, no tagged field and only a one-argument constructor.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class SetFPS
	{
		public int fps;

		public SetFPS(int newFPS)
		{
			fps = newFPS;
		}
	}

	[Serializable]
	[ProtoContract]
	class ResetStorage : RecorderCommand
	{
		public ResetStorage()
			: base() { }
	}

	[Serializable]
	[ProtoContract]
	class SerializebleMarkInfo : TelvirenObject
	{
		[ProtoMember(1)]
		public string type;

		[ProtoMember(2)]
		public string data;

		public SerializebleMarkInfo(): base() { }
	}

	/// <summary>
	/// These string properties have no ProtoMember tags, so they move only through
	/// [Serializable]-based serialization.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class RecordingSummaryConfiguration : SerializableObject
	{
		public string Date
		{
			get;
			set;
		}
		public string Car
		{
			get;
			set;
		}
		public string Recorder
		{
			get;
			set;
		}
		public string Client
		{
			get;
			set;
		}
		public string Location
		{
			get;
			set;
		}
		public string CameraSettings
		{
			get;
			set;
		}
		public string Comments
		{
			get;
			set;
		}
		public string FilePrefix
		{
			get;
			set;
		}
	}

	[Serializable]
	[ProtoContract]
	class SaveRecordingSummary : SerializableObject
	{
		public string SavePath
		{
			get;
			set;
		}
		public RecordingSummaryConfiguration RecSummary
		{
			get;
			set;
		}

		/// <summary>
		/// Both values are stored as given, and a null summary is kept as null.
		/// </summary>
		public SaveRecordingSummary(string path, RecordingSummaryConfiguration summary)
		{
			SavePath = path;
			RecSummary = summary;
		}

	}

	[Serializable]
	[ProtoContract]
	class GPSPositions : SerializableObject
	{
		[ProtoMember(1)]
		public byte[] GPSListByteArray;

		[ProtoMember(2)]
		public double startPosition;

		[ProtoMember(3)]
		public double nrOfPositions;

		/// <summary>
		/// Stores the range as given; for example, (100, 50) asks for 50 positions starting at
		/// position 100. Both are doubles, so a fractional value is not rounded here.
		/// </summary>
		public GPSPositions(double start, double total2Retrieve)
		{
			startPosition = start;
			nrOfPositions = total2Retrieve;
		}

		/// <summary>
		/// Start and count of -1 mean no range was requested.
		/// </summary>
		public GPSPositions()
		{
			startPosition = -1;
			nrOfPositions = -1;
		}

	}

	/// <summary>
	/// The only tagged member is the heartbeat kind at tag 1.
	/// </summary>
	[Serializable]
	[ProtoContract]
	internal class HeartBeat : SerializableObject
	{
		[ProtoMember(1)]
		public HeartBeatType Type;
	}

	/// <summary>
	/// Plain string constants used as camera identifiers. FLIR, LADYBUG, PROSILICA and VIRTUALCAM
	/// match the type strings that the image subclasses set, so those labels can be compared
	/// against these constants.
	/// </summary>
	class CameraTypes
	{
		public const string AXIS = "Axis";
		public const string SINGLE_AXIS = "Single Axis";
		public const string FLIR = "Flir";
		public const string IQEYE = "IQeye";
		public const string MOBOTIX = "Mobotix";
		public const string SONY = "Sony";
		public const string UEYE = "uEye";
		public const string LADYBUG = "LadyBug";
		public const string PROSILICA = "Prosilica";
		public const string ARECONT = "Arecont";
		public const string WEBCAM = "WebCam";
		public const string SENSORAY = "Sensoray";
		public const string XENICS = "Xenics";
		public const string XENETH = "Xeneth";
		public const string VIRTUALCAM = "VirtualCam";
		public const string TESTCAM = "Test camera";
		public const string SAMSUNG_PTZ = "SamsungPTZ";
		public const string RTSP = "RTSP";
		public const string NULLIMAGE = "Null image";
	}

	class SensorTypes
	{
		public const string GPS = "Gps";
		public const string AUDIO = "Audio";
		public const string PELCO = "Pelco";
	}

	class MarkTypes
	{
		public const string ICON = "Icon";
		public const string USER = "User";
	}

	/// <summary>
	/// OffsetMs has no tag, and the only constructor takes an argument.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class SetGPSTimeOffset : SerializableObject
	{
		public long OffsetMs { get; set; }
		public SetGPSTimeOffset(long offsetMs)
		{
			OffsetMs = offsetMs;
		}
	}

	/// <summary>
	/// This class has neither [ProtoContract] nor any tags, so it moves only through
	/// [Serializable]-based serialization.
	/// </summary>
	[Serializable]
	class SetGPSOffset
	{
		public int Offset { get; set; }
		public SetGPSOffset(int offset)
		{
			Offset = offset;
		}
	}
	
	[Serializable]
	[ProtoContract]
	class SetDefaultGPSPosition : SerializableObject
	{
		public double longitude;
		public double latitude;

		/// <summary>
		/// The arguments come in longitude, latitude order, the reverse of the usual lat/long
		/// convention, so swapping them at a call site compiles without error.
		/// </summary>
		public SetDefaultGPSPosition(double lo, double la)
		{
			this.longitude = lo;
			this.latitude = la;
		}
	}

	/// <summary>
	/// This is a separate type from SerializebleLadyBugImage above, and the two have different
	/// spellings. It is rooted at TelvirenObject and is not part of the SerializebleImage include
	/// list.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class SerializableLadybugImage : TelvirenObject
	{
		[ProtoMember(1)]
		public uint uiCols { get; set; }

		[ProtoMember(2)]
		public uint uiRows { get; set; }

		[ProtoMember(3)]
		public LadybugDataFormat dataFormat { get; set; }

		[ProtoMember(4)]
		public LadybugResolution resolution { get; set; }

		[ProtoMember(5)]
		public SerializebleLadybugTimestamp timeStamp { get; set; }

		[ProtoMember(6)]
		public SerializableLadybugImageInfo imageInfo { get; set; }

		[ProtoMember(7)]
		public byte[] pData { get; set; }

		[ProtoMember(8)]
		public bool bStippled { get; set; }

		[ProtoMember(9)]
		public uint uiDataSizeBytes { get; set; }

		[ProtoMember(10)]
		public uint uiSeqNum { get; set; }

		[ProtoMember(11)]
		public uint uiBufferIndex { get; set; }

		/// <summary>
		/// An int array whose length is not fixed by this class; protobuf-net sends whatever
		/// elements it holds.
		/// </summary>
		[ProtoMember(12)]
		public int[] ulReserved { get; set; }

		public SerializableLadybugImage() : base() { }
	}

	/// <summary>
	/// Timestamps nested inside SerializableLadybugImage. Their tags apply only within this class.
	/// </summary>
	[Serializable]
	[ProtoContract]
	class SerializebleLadybugTimestamp
	{
		[ProtoMember(1)]
		public uint ulSeconds;

		[ProtoMember(2)]
		public uint ulMicroSeconds;

		[ProtoMember(3)]
		public uint ulCycleSeconds;

		[ProtoMember(4)]
		public uint ulCycleCount;

		[ProtoMember(5)]
		public uint ulCycleOffset;

		public SerializebleLadybugTimestamp() { }
	}

	[Serializable]
	[ProtoContract]
	class SerializableLadybugImageInfo
	{
		[ProtoMember(1)]
		public uint ulFingerprint;

		[ProtoMember(2)]
		public uint ulVersion;

		[ProtoMember(3)]
		public uint ulTimeSeconds;

		[ProtoMember(4)]
		public uint ulTimeMicroSeconds;

		[ProtoMember(5)]
		public uint ulSequenceId;

		[ProtoMember(6)]
		public uint ulHRate;

		/// <summary>
		/// As with ulShutter below, the array length is not checked, and a null array is simply not
		/// written.
		/// </summary>
		[ProtoMember(7)]
		public int[] arulGainAdjust;

		[ProtoMember(8)]
		public uint ulWhiteBalance;

		[ProtoMember(9)]
		public uint ulBayerGain;

		[ProtoMember(10)]
		public uint ulBayerMap;

		[ProtoMember(11)]
		public uint ulBrightness;

		[ProtoMember(12)]
		public uint ulGamma;

		[ProtoMember(13)]
		public uint ulSerialNum;

		[ProtoMember(14)]
		public int[] ulShutter;

		[ProtoMember(15)]
		public double dGPSLatitude;

		[ProtoMember(16)]
		public double dGPSLongitude;

		[ProtoMember(17)]
		public double dGPSAltitude;

		public SerializableLadybugImageInfo() { }
	}
}
