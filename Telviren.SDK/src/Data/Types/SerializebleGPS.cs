/*
 * GPS fix record serialized with protobuf-net and binary serialization. The empty SerializebleGPS
 * base registers SerializebleGPSInfo as subtype 40, so a fix written through a base reference
 * comes back as a SerializebleGPSInfo with its fields.
 */
using ProtoBuf;
using System;

namespace Telviren.SDK.Data.Types
{
    [ProtoContract]
    [ProtoInclude(40, typeof(SerializebleGPSInfo))]
    [Serializable]

    public class SerializebleGPS : TelvirenObject
    {
    }

    [ProtoContract]
    [Serializable]
    public class SerializebleGPSInfo : SerializebleGPS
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
        public double quality;
        [ProtoMember(10)]
        public byte numberOfSatallites;
        [ProtoMember(11)]
        public double roll;
        [ProtoMember(12)]
        public double pitch;
    }
}
