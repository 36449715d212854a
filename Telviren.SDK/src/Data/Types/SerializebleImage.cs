/*
 * Protobuf-net contracts for captured frames and stream packets that share the TelvirenObject
 * base. SerializebleImage carries the camera number, payload bytes, stamps and a type string, and
 * each subclass's constructor fills type with its own label. protobuf-net writes the ProtoInclude
 * numbers to record which subclass an object is, so a reader gets the right subclass back. Subtype
 * and member numbers must stay fixed for stored data to read back.
 */
using ProtoBuf;
using System;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Each ProtoInclude number must differ from the other includes and from this class's own
    /// member numbers, 3 to 9.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(30, typeof(SerializebleConvertedTelvirenImage))]
    [ProtoInclude(35, typeof(SerializebleVirtualCamImage))]
    [ProtoInclude(34, typeof(SerializebleProsilicaImage))]
    [ProtoInclude(33, typeof(SerializebleProcessedTelvirenImage))]
    [ProtoInclude(36, typeof(SerializebleStream))]
    [ProtoInclude(32, typeof(SerializableLadybugImage))]
    [ProtoInclude(37, typeof(SerializableNMEA))]
    [ProtoInclude(31, typeof(SerializebleFlirImage))]
    [Serializable]
    public class SerializebleImage : TelvirenObject
    {
        [ProtoMember(3)]
        public int cam { get; set; }
        [ProtoMember(4)]
        public byte[] imageData { get; set; }
        [ProtoMember(5)]
        public bool lastImage { get; set; }
        [ProtoMember(6)]
        public string type { get; set; }
        /// <summary>
        /// The stamp is kept as two 32-bit halves. Nothing in this file joins them into one value.
        /// </summary>
        [ProtoMember(7)]
        public int lowStamp { get; set; }
        [ProtoMember(8)]
        public int highStamp { get; set; }
        [ProtoMember(9)]
        public bool passthrough{ get; set; }

        /// <summary>
        /// passthrough starts false. Subclasses set type after this runs, because a base
        /// constructor runs before the derived one.
        /// </summary>
        public SerializebleImage()
        {
            passthrough = false;
        }

        /// <summary>
        /// Read-only view of imageData, under the same name SerializableLadybugImage uses for its
        /// pData.
        /// </summary>
        public byte[] ImageData 
        {
            get
            {
                return imageData;
            }
        }
    }

    [ProtoContract]
    [Serializable]
    public class SerializebleConvertedTelvirenImage : SerializebleImage
    {
        public SerializebleConvertedTelvirenImage()
        {
            type = "Converted";          
        } 
    }

    [ProtoContract]
    [Serializable]
    public class SerializebleFlirImage : SerializebleImage
    {
        public SerializebleFlirImage()
        {
            type = "Flir";
        }
    }

    /// <summary>
    /// Derives from TelvirenObject, not SerializebleImage, although SerializebleImage lists it as
    /// subtype 32.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class SerializableLadybugImage : TelvirenObject
    {

        /// <summary>
        /// Fields 13 to 17 and properties 1 to 12 share one numbering, so a new member needs a
        /// number above 17.
        /// </summary>
        [ProtoMember(13)]
        public uint uiFullCols;
        [ProtoMember(14)]
        public uint uiFullRows;
        [ProtoMember(15)]
        public SerializableLadybugImageBorder ImageBorder;
        [ProtoMember(16)]
        public SerializableLadybugImageHeader ImageHeader;
        [ProtoMember(17)]
        public int stippledFormat;

        [ProtoMember(1)]
        public uint uiCols { get; set; }
        [ProtoMember(2)]
        public uint uiRows { get; set; }
        [ProtoMember(3)]
        public LadybugDataFormat dataFormat { get; set; }
        [ProtoMember(4)]
        public LadybugResolution resolution { get; set; }
        [ProtoMember(5)]
        public SerializableLadybugTimestamp timeStamp { get; set; }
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
        [ProtoMember(12)]
        public int[] ulReserved { get; set; }

        public byte[] ImageData
        {
            get
            {
                return pData;
            }
        }

    }

    [ProtoContract]
    [Serializable]
    public class SerializebleProcessedTelvirenImage : SerializebleImage
    {
        public SerializebleProcessedTelvirenImage()
        {
            type = "Unknown";
        } 
    }

    [ProtoContract]
    [Serializable]
    public class SerializebleProsilicaImage : SerializebleImage
    {
        public SerializebleProsilicaImage()
        {            
            type = "Prosilica";
        }     
    }

    [ProtoContract]
    [Serializable]
    public class SerializebleVirtualCamImage : SerializebleImage
    {
        /// <summary>
        /// These numbers belong to this subclass's own message and do not clash with the base's 3
        /// to 9.
        /// </summary>
        [ProtoMember(1)]
        public float pitch { get; set; }
        [ProtoMember(2)]
        public float yaw { get; set; }
        [ProtoMember(3)]
        public float fov { get; set; }
        
        public SerializebleVirtualCamImage()
        {
            type = "VirtualCam";
        }
    }

    [ProtoContract]
    [Serializable]
    public class SerializebleStream : SerializebleImage
    {
        [ProtoMember(10)]
        public uint pts { get; set; }
        [ProtoMember(11)]
        public bool keyframe { get; set; }
        [ProtoMember(12)]
        public Codec codec { get; set; }
        [ProtoMember(13)]
        public uint dataPacketLength { get; set; }

        /// <summary>
        /// Starts a packet with pts 0, no keyframe, no passthrough and no length, labelled
        /// VIDEOSTREAM.
        /// </summary>
        public SerializebleStream()
        {
            type = "VIDEOSTREAM";
            pts = 0;
            keyframe = false;
            passthrough = false;
            dataPacketLength = 0;
        }
    }

    /// <summary>
    /// No constructor sets type here, so an NMEA record keeps type unset until it is assigned.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class SerializableNMEA : SerializebleImage
    {
        [ProtoMember(10)]
        public string NMEA { get; set; }

        [ProtoMember(11)]
        public string NMEAID { get; set; }
    }

}
