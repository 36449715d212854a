using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ProtoBuf;
using System.Drawing.Imaging;
using System.Security.Cryptography;


namespace Core.Utils.Types
{
    #region SerializableObject and childs
    /// <summary>
    /// Root of the protobuf-net type tree; each subtype tag must stay unique within this class and
    /// must never be renumbered, or stored and sent messages lose their type.
    /// </summary>
    [ProtoContract]
    [Serializable]

    //all tags from the ProtoInclude directions below are necessary for parsing
    //all types from this file should be included here
    [ProtoInclude(80, typeof(StorageCommand))]
    [ProtoInclude(81, typeof(PlayerCommand))]
    [ProtoInclude(82, typeof(RecorderCommand))]
    [ProtoInclude(83, typeof(GrabberCommand))]
    [ProtoInclude(84, typeof(TelvirenObject))]
    [ProtoInclude(90, typeof(FrameObject))]
    [ProtoInclude(91, typeof(SerializebleCompressedCameraServerConfig))]
    [ProtoInclude(92, typeof(SerializebleCompressedSensorServerConfig))]
    [ProtoInclude(93, typeof(GPSPositions))]
    [ProtoInclude(94, typeof(CurrentRecordingMode))]
    [ProtoInclude(95, typeof(CurrentRecordingPath))]
    [ProtoInclude(97, typeof(GrabberAnswer))]
    [ProtoInclude(98, typeof(RegisterConvertor))]
    [ProtoInclude(99, typeof(GetRecordingPath))]
    [ProtoInclude(600, typeof(HeartBeat))]
    [ProtoInclude(85, typeof(GrabberError))]
    internal class SerializableObject
    {
    }


    /// <summary>
    /// Tags from 100 upward identify storage commands; they only need to be unique among
    /// StorageCommand subtypes.
    /// </summary>
    [ProtoContract]
    [Serializable]

    //all tags from the ProtoInclude directions below are necessary for parsing
    //all types from this file should be included here
    [ProtoInclude(100, typeof(SetIDAsViewer))]
    [ProtoInclude(101, typeof(SetRecordingMode))]
    [ProtoInclude(102, typeof(GetRecordingMode))]
    [ProtoInclude(103, typeof(GetCurrentRecording))]
    [ProtoInclude(104, typeof(SetIDAsSettings))]
    [ProtoInclude(105, typeof(SetRecordingPath))]
    [ProtoInclude(106, typeof(SetIDAsReader))]
    [ProtoInclude(107, typeof(SetIDAsLive))]
    [ProtoInclude(108, typeof(SetIDAsPassThrough))]
    [ProtoInclude(109, typeof(AttachFileToRecordings))]
    internal class StorageCommand : SerializableObject
    {
    }
    [Serializable]
    [ProtoContract]
    internal class ImageObject : SerializableObject
    {
    }
    /// <summary>
    /// Answers sent back by a grabber, told apart on the wire by tags 150 to 152.
    /// </summary>
    [ProtoContract]
    [Serializable]

    //all tags from the ProtoInclude directions below are necessary for parsing
    //all types from this file should be included here
    [ProtoInclude(150, typeof(CurrentRecording))]
    [ProtoInclude(151, typeof(CurrentFrameRate))]
    [ProtoInclude(152,typeof(CurrentExposure))]

    internal class GrabberAnswer : SerializableObject
    {

    }

    /// <summary>
    /// Player commands use tags from 200; each type listed must also derive from PlayerCommand.
    /// </summary>
    [ProtoContract]
    [Serializable]
    //all tags from the ProtoInclude directions below are necessary for parsing
    //all types from this file should be included here
    [ProtoInclude(200, typeof(OpenStream))]
    [ProtoInclude(201, typeof(StorageHasFinishedInitialization))]
    [ProtoInclude(202, typeof(SetPlayMode))]
    [ProtoInclude(203, typeof(GotoFrame))]
    [ProtoInclude(204, typeof(GetCameraServerConfiguration))]
    [ProtoInclude(205, typeof(GetGPSPositions))]
    [ProtoInclude(206, typeof(ImageAcknowledge))]
    [ProtoInclude(207, typeof(ImageAcknowledgeArray))]
    [ProtoInclude(208, typeof(GetSensorServerConfiguration))]
    [ProtoInclude(209, typeof(NewPositionsReady))]
    internal class PlayerCommand : SerializableObject
    {
    }

    /// <summary>
    /// Recorder commands use tags from 300.
    /// </summary>
    [ProtoContract]
    [Serializable]

    //all tags from the ProtoInclude directions below are necessary for parsing
    //all types from this file should be included here
    [ProtoInclude(300, typeof(DiskSpace))]
    [ProtoInclude(301, typeof(ResetStorage))]
    internal class RecorderCommand : SerializableObject
    {
    }


    [ProtoContract]
    [Serializable]
    internal class StorageHasFinishedInitialization : PlayerCommand
    {
    }
    [ProtoContract]
    [Serializable]
    internal class NewPositionsReady : PlayerCommand
    {
    }
    #region storageCommands

    [ProtoContract]
    [Serializable]
    //Set the id as wiewer , disables all the funcionalities of the storage
    //other than the one of a passthruogh viewer
    internal class SetIDAsViewer : StorageCommand
    {

    }
    [ProtoContract]
    [Serializable]
    //Set the id as wiewer , disables all the funcionalities of the storage
    //other than the one of a read only plugin
    internal class SetIDAsReader : StorageCommand
    {

    }
    [ProtoContract]
    [Serializable]
    //Set the id as wiewer , disables all the funcionalities of the storage
    //other than the one of a live stream, one camera per sensor
    internal class SetIDAsLive : StorageCommand
    {

    }
    [ProtoContract]
    [Serializable]
    //Set the id as wiewer , disables all the funcionalities of the storage
    //other than the one of a live stream, one camera per sensor
    internal class SetIDAsPassThrough : StorageCommand
    {
    }
    [ProtoContract]
    [Serializable]
    //Set the id as wiewer , disables all the funcionalities of the storage
    //other than the one of setting parameters for cameras and sensors
    internal class SetIDAsSettings : StorageCommand
    {


    }
     /// <summary>
     /// This type has no ProtoInclude entry on SerializableObject, so protobuf-net cannot carry it
     /// as a SerializableObject.
     /// </summary>
     [ProtoContract]
    [Serializable]
    //Set the id as gps console , disables all the funcionalities of the storage
    //other than the one of watching the added gps recordings  of sensors
    internal class SetIDAsGPSUser : SerializableObject
    {


    }
      [ProtoContract]
    [Serializable]
    //Set the id as disk space console , disables all the funcionalities of the storage
    //other than the one of watching the added gps recordings  of sensors
    internal class SetIDAsDiskSpaceUser : SerializableObject
    {


    }
    [ProtoContract]
    [Serializable]
    //Set the id as event console , disables all the funcionalities of the storage
    //other than the one of watching the added event marks  of sensors
    internal class SetIDAsMarkUser : SerializableObject
    {


    }
    
    /// <summary>
    /// Starts or stops a recording; FilePrefix and RecordingPath travel alongside the mode.
    /// </summary>
    [ProtoContract]
    [Serializable]
    //!start / stop recording
    internal class SetRecordingMode : StorageCommand
    {
        [ProtoMember(1)]
        public RecordingMode mode;
        [ProtoMember(2)]
        public string FilePrefix { get; set; }
        [ProtoMember(3)]
        public string RecordingPath { get; set; }
        /// <summary>
        /// The parameterless constructor is needed by protobuf-net to build instances while
        /// parsing.
        /// </summary>
        public SetRecordingMode()
        {
        }
        public SetRecordingMode(bool Start)
        {
            if (Start) mode = RecordingMode.Start;
            else mode = RecordingMode.Stop;

        }
    }
    [ProtoContract]
    [Serializable]
    //!request the current state
    internal class GetRecordingMode : StorageCommand
    {
    }
    [ProtoContract]
    [Serializable]
    internal class CurrentRecordingMode : SerializableObject
    {
        [ProtoMember(1)]
        public RecordingMode mode;
        public CurrentRecordingMode()
        {
        }
    }
    /// <summary>
    /// serverPort has no ProtoMember attribute, so protobuf-net does not serialize it.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class SetDataChannel : SerializableObject
    {
        public Int32 serverPort;

        public SetDataChannel(int port)
        {
            serverPort = port;
        }
    }

    [ProtoContract]
    [Serializable]
    internal class GetStorageVersion:SerializableObject
    {
        public StorageVersion version = new StorageVersion();
    }
    [ProtoContract]
    [Serializable]
    internal class GetDeviceList:SerializableObject
    {
        public List<string> devices;
    }

    [ProtoContract]
    [Serializable]
    internal class GetCurrentRecording : StorageCommand
    {
    }
    [ProtoContract]
    [Serializable]
    internal class SetRecordingPath : StorageCommand
    {
        [ProtoMember(1)]
        public string path;
        public SetRecordingPath()
        {
        }
        /// <summary>
        /// A null path is stored as an empty string, so the field is never null after this
        /// constructor.
        /// </summary>
        public SetRecordingPath(String newPath)
        {
            if (newPath != null)
            {
                path = newPath;
            }
            else
            {
                path = "";
            }
        }
    }
    /// <summary>
    /// None of these fields carry ProtoMember, so protobuf-net sends this message with no content.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class GetRecordingPath : SerializableObject
    {
        public string basePath;
        public string currentRecordingPath;
        public string currentSetupFile;
    }
    [ProtoContract]
    [Serializable]
    internal class CurrentRecordingPath : SerializableObject
    {
        [ProtoMember(1)]
        public string path;
    }
    [ProtoContract]
    [Serializable]
    internal class CurrentRecording : GrabberAnswer
    {
        [ProtoMember(1)]
        public string path;
    }
    #endregion //storageCommands

    [ProtoContract]
    [Serializable]
    internal class StorageVersion : SerializableObject
    {
        public string Version { get; set; }
        public bool Release { get; set; }
        public bool HasLocalChanges { get; set; }
        public StorageVersion()
        {

        }
        public StorageVersion(string version, bool release, bool hasLocalChanges)
        {

            this.Version = version;
            this.Release = release;
            this.HasLocalChanges = hasLocalChanges;
        }

    }
    [ProtoContract]
    [Serializable]
    internal class SetEmptyFrameMode : SerializableObject
    {
        public Boolean fillWithEmptyFrame;
        public SetEmptyFrameMode() { }
        public SetEmptyFrameMode(Boolean mode) { fillWithEmptyFrame = mode; }
    }
    #region playerCommands
    /// <summary>
    /// Defaults to a stopped player with normalPlay off when a field is absent from the message.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class SetPlayMode : PlayerCommand
    {
        [ProtoMember(1)]
        public PlayMode mode = PlayMode.Stop;
        [ProtoMember(2)]
        public Boolean normalPlay = false;
    }
    [ProtoContract]
    [Serializable]
    internal class GetPlayMode : SerializableObject
    {
        public PlayMode mode;
    }
    [ProtoContract]
    [Serializable]
    internal class CurrentPlayMode : GetPlayMode
    {
    }
    /// <summary>
    /// Either an index with a mode, or a Guid with GuidFrame mode; the unused field keeps its
    /// default.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class GotoFrame : PlayerCommand
    {
        [ProtoMember(1)]
        public GotoFrameModes frameMode;
        [ProtoMember(2)]
        public Int32 index;
        [ProtoMember(3)]
        public Guid guid;

        public GotoFrame() { }
        public GotoFrame(GotoFrameModes gfm, Int32 i)
        {
            frameMode = gfm;
            index = i;
        }
        public GotoFrame(Guid g)
        {
            frameMode = GotoFrameModes.GuidFrame;
            guid = g;
        }
    }
    #endregion //playerCommands

    #region recorderCommands
    [ProtoContract]
    [Serializable]
    internal class RecordingList : SerializableObject
    {
        public Boolean current;
        public List<String> recordings;

        public RecordingList()
        {
            current = false;
        }
        public RecordingList(Boolean c)
        {
            current = c;
        }
    }
    /// <summary>
    /// Carries a whole file as a byte array in one message, so its size is bounded by what the
    /// transport accepts.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class AttachFileToRecordings : StorageCommand
    {
        [ProtoMember(1)]
        public string name;
        [ProtoMember(2)]
        public byte[] contents;
    }
    #endregion //recorderCommands

    #region FakePlayerRecorder Commands

    [ProtoContract]
    [Serializable]
    internal class GetCameraServerConfiguration : PlayerCommand
    {

    }
    [ProtoContract]
    [Serializable]
    internal class GetSensorServerConfiguration : PlayerCommand
    {

    }
    [ProtoContract]
    [Serializable]
    internal class GetGPSPositions : PlayerCommand
    {

    }

    #endregion //FakePlayerRecorder Commands

    #region FakePlayerPlayer Commands
    [ProtoContract]
    [Serializable]
    internal class OpenStream : PlayerCommand
    {
        [ProtoMember(1)]
        public String path { get; set; }
        [ProtoMember(2)]
        public bool live { get; set; }
        [ProtoMember(3)]
        public bool autostart { get; set; }

        [ProtoMember(4)]
        public bool direction { get; set; }

        public OpenStream()
        {
        }
        public OpenStream(bool li)
        {
            live = li;
        }

        /// <summary>
        /// Opening a recording by path sets playback as not live, not autostarted and direction
        /// true.
        /// </summary>
        public OpenStream(string recording)
        {
            path = recording;
            live = false;
            autostart = false;
            direction = true;
        }
    }
    #endregion //FakePlayerPlayer Commands

    #region RecorderCommands

    /// <summary>
    /// Sizes are signed longs, while DiskSpaceInfo uses unsigned values.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class DiskSpace : RecorderCommand
    {
        [ProtoMember(1)]
        public long size;
        [ProtoMember(2)]
        public long free;

        public DiskSpace()
        {
        }

        public DiskSpace(long diskSize, long spaceLeft)
        {
            size = diskSize;
            free = spaceLeft;
        }
    }


    #endregion //RecorderCommands

    #region grabberCommands

    [ProtoContract]
    [Serializable]
    internal class RegisterConvertor : SerializableObject
    {
        public System.Type type;

        public RegisterConvertor()
        {
        }
        public RegisterConvertor(System.Type setType)
        {
            type = setType;
        }

    }

    /// <summary>
    /// Field 2 is used because field 1 is CamID, inherited from GrabberCommand.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class RegisterGrabber : GrabberCommand
    {
        [ProtoMember(2)]
        public String type;

        public RegisterGrabber()
        {
        }
        public RegisterGrabber(String setType, int id)
        {
            type = setType;
            CamID = id;
        }

    }
    /// <summary>
    /// Holds a delegate, which protobuf-net cannot serialize and has no ProtoMember, so it only
    /// makes sense in process.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class GrabberMessage : SerializableObject
    {
        public int ID
        {
            get;
            set;
        }
        public Delegate function
        {
            get;
            set;
        }

    }

    #endregion //grabberCommands


    #region Actual serializable messages and their atributes

    /// <summary>
    /// Data objects recorded per frame use tags 20 to 26; index and stamp are fields 1 and 2 of
    /// this base.
    /// </summary>
    [ProtoContract]
    [Serializable]

    //all tags from the ProtoInclude directions below are necessary for parsing
    //all types from this file should be included here
    [ProtoInclude(20, typeof(SerializebleImage))]
    [ProtoInclude(21, typeof(SerializebleGPS))]
    [ProtoInclude(22, typeof(SerializableLadybugImage))]
    [ProtoInclude(23, typeof(SerializebleWav))]
    [ProtoInclude(24, typeof(EventMarker))]
    [ProtoInclude(25, typeof(SerializeblePELCO))]
    [ProtoInclude(26, typeof(SerializableROI))]
    internal class TelvirenObject : SerializableObject
    {
        [ProtoMember(1)]
        public int index { get; set; }
        [ProtoMember(2)]
        public DateTime stamp { get; set; }
    }

    #region SpecilaizedTelvirenObjects

    /// <summary>
    /// iconName uses field 1, which is separate from the base index field 1 because protobuf-net
    /// keeps each inheritance level in its own nested message.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class EventMarker : TelvirenObject
    {
        [ProtoMember(1)]
        public String iconName { get; set; }
        public EventMarker()
        {

        }
        public EventMarker(String icon)
        {
            iconName = icon;
        }
    }

    /// <summary>
    /// Groups several TelvirenObject items of one frame so they are sent as one message.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class FrameObject : SerializableObject
    {
        [ProtoMember(1)]
        public List<TelvirenObject> FrameObjects { get; set; }
    }

    [ProtoContract]
    [Serializable]
    internal class OldSerializebleImage : TelvirenObject
    {
        public int cam { get; set; }
        public String type;
        public byte[] imageData { get; set; }
    }
    /// <summary>
    /// Subclass fields start at 3 to stay clear of the base numbering for readability, though each
    /// level is encoded separately.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class SerializebleWav : TelvirenObject
    {
        [ProtoMember(3)]
        public String type;
        [ProtoMember(4)]
        public int mic { get; set; }
        [ProtoMember(5)]
        public byte[] wavData { get; set; }

  }
    /// <summary>
    /// This class and SerializeblePELCO lack ProtoContract, yet they are listed as TelvirenObject
    /// subtypes through tags 25 and 26.
    /// </summary>
    class SerializableROI : TelvirenObject
    {
        [ProtoMember(3)]
        public float Pitch { get; set; }
        [ProtoMember(4)]
        public float Yaw { get; set; }
        [ProtoMember(5)]
        public float Zoom { get; set; }
        [ProtoMember(6)]
        public String Id { get; set; }
    }
   
    class SerializeblePELCO : TelvirenObject
    {
        [ProtoMember(3)]
        public PELCOCommands command { get; set; }
        [ProtoMember(4)]
        public float value { get; set; }
        [ProtoMember(5)]
        public string data { get; set; }
        [ProtoMember(6)]
        public string id { get; set; }
        [ProtoMember(7)]
        public int pelcoAdr { get; set; }
    }
    #endregion


    #endregion
    #endregion
}
