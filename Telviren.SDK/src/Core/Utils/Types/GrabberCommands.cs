/*
 * Defines the protobuf-net messages that carry camera grabber commands and queries, and each one
 * names its target camera in CamID. GrabberCommand is itself a SerializableObject subtype, so
 * these objects go through the same polymorphic serialization as the other message types. On each
 * base class, the ProtoInclude tags tell the deserializer which concrete subclass a nested field
 * holds. Some commands carry only a camera id, some carry numeric parameters, the StringCmd family
 * sends string settings, and GrabberRequest subclasses name the value they ask for.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ProtoBuf;
using Core.Utils.Types;

namespace Core.Utils.Types
{
    /// <summary>
    /// Each ProtoInclude tag is the field number under which a subclass's own fields are written
    /// inside this base message. A tag must stay unique among this class's members and includes,
    /// and it must not change, or data written earlier decodes as another type or is dropped.
    /// </summary>
    [ProtoContract]
    [Serializable]

    //all tags from the ProtoInclude directions below are necessary for parsing
    //all types from this file should be included here
    [ProtoInclude(400,typeof(GrabberRequest))]
    [ProtoInclude(401,typeof(GrabberStatus))]
    [ProtoInclude(402,typeof(RegisterGrabber))]
    [ProtoInclude(403,typeof(SetFrameRate))]
    [ProtoInclude(404,typeof(AutoWhite))]
    [ProtoInclude(405,typeof(FlipDayNight))]
    [ProtoInclude(406, typeof(MoveToLoction))]
    [ProtoInclude(407, typeof(AutoExposure))]
    [ProtoInclude(408, typeof(TimeStampReset))]
    [ProtoInclude(409, typeof(ImageIndexReset))]
    [ProtoInclude(410, typeof(StringCmd))]
    [ProtoInclude(411, typeof(SetExposure))]
    [ProtoInclude(412,typeof(SetCodec))]
    internal class GrabberCommand : SerializableObject
    {
        /// <summary>
        /// Written as field 1 of the base message, so every subclass carries it. Subclasses number
        /// their own fields from 2 inside their nested message, so those numbers do not clash with
        /// this one.
        /// </summary>
        [ProtoMember(1)]
        public Int32 CamID;
    }

    /// <summary>
    /// The concrete subclass (tags 450-453) picks which value is being asked for. GetLocation,
    /// GetExposure and GetCodec also have fields that hold that value.
    /// </summary>
    [Serializable]
    [ProtoContract]

    [ProtoInclude(450, typeof(GetLocation))]
   [ProtoInclude(451, typeof(GetFrameRate))]
    [ProtoInclude(452, typeof(GetExposure))]
    [ProtoInclude(453, typeof(GetCodec))]
    internal class GrabberRequest : GrabberCommand
    {
        /// <summary>
        /// Has no ProtoMember attribute, so protobuf-net does not write it. Only formatters driven
        /// by [Serializable], such as BinaryFormatter, keep it.
        /// </summary>
        public Int32 requestID
        {
            get;set;
        }
    }
    #region grabberCommands

    [ProtoContract]
    [Serializable]
    internal class AutoWhite : GrabberCommand
    {
        public AutoWhite()
        {
        }
        public AutoWhite(Int32 id)
        {

            CamID = id;
        }
    }
    [ProtoContract]
    [Serializable]
    internal class FlipDayNight : GrabberCommand
    {
        public FlipDayNight()
        {
        }
        public FlipDayNight(Int32 id)
        {

            CamID = id;
        }
    }
    [ProtoContract]
    [Serializable]
    internal class MoveToLoction : GrabberCommand
    {
        [ProtoMember(2)]
        public Int32 pan;
        [ProtoMember(3)]
        public Int32 tilt;
        [ProtoMember(4)]
        public Int32 zoom;
        [ProtoMember(5)]
        public String direction;
        [ProtoMember(6)]
        public Int32 speed;

        public MoveToLoction()
        {
        }
        /// <summary>
        /// Absolute move: sets pan, tilt and zoom and leaves direction null. No constructor sets
        /// speed, so it stays 0 unless assigned afterwards.
        /// </summary>
        public MoveToLoction(Int32 id,Int32 pan,Int32 tilt,Int32 zoom)
        {

            CamID = id;
            this.pan = pan ;
            this.tilt = tilt;
            this.zoom = zoom; 
        }
        /// <summary>
        /// Relative move given as direction text. Pan, tilt and zoom stay 0 in this form.
        /// </summary>
        public MoveToLoction(Int32 id, String direction)
        {

            CamID = id;
            this.direction = direction;
           
        }
    }
    /// <summary>
    /// The one-argument constructor builds the query with pan, tilt and zoom at 0. The
    /// four-argument constructor fills them with a location.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class GetLocation : GrabberRequest
    {

        [ProtoMember(2)]
        public Int32 pan;
        [ProtoMember(3)]
        public Int32 tilt;
        [ProtoMember(4)]
        public Int32 zoom;
        public GetLocation()
        {
        }
        public GetLocation(Int32 id)
        {
            CamID = id;
        }
        public GetLocation(Int32 id, Int32 pan, Int32 tilt, Int32 zoom)
        {
            CamID = id;
            this.pan = pan;
            this.tilt = tilt;
            this.zoom = zoom;
        }
    }

    [ProtoContract]
    [Serializable]
    internal class AutoExposure : GrabberCommand
    {
        public AutoExposure()
        {
        }
        public AutoExposure(Int32 id)
        {

            CamID = id;
        }
    }
    [ProtoContract]
    [Serializable]
    internal class TimeStampReset : GrabberCommand
    {
        public TimeStampReset()
        {
        }
        public TimeStampReset(Int32 id)
        {

            CamID = id;
        }
    }
    [ProtoContract]
    [Serializable]
    internal class ImageIndexReset : GrabberCommand
    {
        public ImageIndexReset()
        {
        }
        public ImageIndexReset(Int32 id)
        {

            CamID = id;
        }
    }

    /// <summary>
    /// Carries a setting name and its value as strings. The subclasses (tags 500-502) only fix the
    /// setting name in their constructors, so a new string setting needs a new subclass plus a new
    /// ProtoInclude tag here.
    /// </summary>
    [ProtoContract]
    [Serializable]
    [ProtoInclude(500, typeof(SetSyncIn1))]
    [ProtoInclude(501, typeof(SetSyncOut1))]
    [ProtoInclude(502, typeof(LoadConfig))]
    
    internal class StringCmd : GrabberCommand
    {
        [ProtoMember(2)]
        public String value;
        [ProtoMember(3)]
        public String setting;
    }
    [ProtoContract]
    [Serializable]
    internal class SetSyncIn1 : StringCmd
    {
        public SetSyncIn1() {}
        public SetSyncIn1(String mode,int id)
        { 
            // The setting name is fixed, and mode is copied into value unchanged, with no check of
            // its text.
            this.setting = "FrameStartTriggerMode";
            this.value = mode;
            this.CamID = id;
        }
    }
    [ProtoContract]
    [Serializable]
    internal class SetSyncOut1 : StringCmd
    {
        public SetSyncOut1() { }
        public SetSyncOut1(String mode, int id)
        {
            this.setting = "SyncOut1Mode";
            this.value = mode;
            this.CamID = id;
        }
    }
    [ProtoContract]
    [Serializable]
    internal class LoadConfig : StringCmd
    {
        public LoadConfig() { }
        public LoadConfig(String mode, int id)
        {
            this.setting = "ConfigFileIndex";
            this.value = mode;
            this.CamID = id;
        }
    }
     [ProtoContract]
    [Serializable]
    internal class SetExposure : GrabberCommand
    {
        [ProtoMember(2)]
        public UInt32 exposure;
        public SetExposure() { }
        public SetExposure(UInt32 exposure, int id)
        {
            this.exposure = exposure;
            this.CamID = id;
        }
    }
    [ProtoContract]
    [Serializable]
    internal class GetExposure : GrabberRequest
    {
        [ProtoMember(2)]
        public UInt32 exposure;
        public GetExposure() { }
        public GetExposure(int id)
        {
            this.CamID = id;
            this.requestID = 0;
        }
    }

    /// <summary>
    /// Registered as a GrabberAnswer subtype under tag 152. Its base declares no fields, so
    /// exposure can take field 1.
    /// </summary>
    [ProtoContract]
    [Serializable]
    internal class CurrentExposure : GrabberAnswer
    {
        [ProtoMember(1)]
        public UInt32 exposure;
        
    }
    [ProtoContract]
    [Serializable]
    internal class SetFrameRate : GrabberCommand
    {
       [ProtoMember(2)]
        public float framerate;

        public SetFrameRate() { }
        public SetFrameRate(float framerate, int id)
        { 
            this.framerate = framerate; 
            this.CamID = id; 
        }
    }
    [ProtoContract]
    [Serializable]
    internal class GetFrameRate : GrabberRequest
    {
        public GetFrameRate() { }
        public GetFrameRate(int id)
        {
            this.CamID = id;
          
        }
    }
    [ProtoContract]
    [Serializable]
    internal class CurrentFrameRate : GrabberAnswer
    {
        [ProtoMember(1)]
        public float framerate;

    }
 [ProtoContract]
    [Serializable]
    internal class SetCodec : GrabberCommand
{
     
       [ProtoMember(2)]
        public Int32 codec;

        public SetCodec() { }
        /// <summary>
        /// The camera id comes first here, while SetExposure and SetFrameRate take the value first
        /// and the id last. Swapping the two Int32 arguments still compiles.
        /// </summary>
        public SetCodec(Int32 id,Int32 codec)
        { 
          
            this.CamID = id; 
            this.codec = codec;
        }
    }

    [ProtoContract]
    [Serializable]
    internal class GetCodec : GrabberRequest
{
       [ProtoMember(2)]
        public Int32 codec;
        public GetCodec() { }
        public GetCodec(int id)
        {
            this.CamID = id;

        }
}

    #endregion //grabberCommands

}
