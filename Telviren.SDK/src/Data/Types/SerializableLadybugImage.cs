/*
 * Protobuf and binary-serializable containers for image metadata: border sizes, per-image info, a
 * three-axis reading, an environment header and a timestamp kept in separate whole-number parts.
 * SerializableLadybugImage holds them as its ImageBorder, imageInfo, ImageHeader and timeStamp
 * members. protobuf-net identifies each field by its ProtoMember number, not its name, so changing
 * a number makes previously written data land in the wrong field or be dropped.
 */
using System;
using ProtoBuf;

namespace Telviren.SDK.Data.Types
{

    [ProtoContract]
    [Serializable]
    public class SerializableLadybugImageBorder
    {
        [ProtoMember(1)]
        public uint uiTopRows;
        [ProtoMember(2)]
        public uint uiBottomRows;
        [ProtoMember(3)]
        public uint uiLeftCols;
        [ProtoMember(4)]
        public uint uiRightCols;
    }

    [ProtoContract]
    [Serializable]
    public class SerializableLadybugImageInfo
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
        /// Array fields are written as repeated values, one per element.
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
    }

    /// <summary>
    /// Three float axes. One instance each carries the compass, accelerometer and gyroscope
    /// readings in the header.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class SerializableLadybugTriplet
    {
        [ProtoMember(1)]
        public float x;
        [ProtoMember(2)]
        public float y;
        [ProtoMember(3)]
        public float z;
    }
    [Serializable]
    [ProtoContract]

    public class SerializableLadybugImageHeader
    {
        [ProtoMember(1)]
        public uint uiTemperature;
        [ProtoMember(2)]
        public uint uiHumidity;
        [ProtoMember(3)]
        public uint uiAirPressure;
        [ProtoMember(4)]
        public SerializableLadybugTriplet compass;
        [ProtoMember(5)]
        public SerializableLadybugTriplet accelerometer;
        [ProtoMember(6)]
        public SerializableLadybugTriplet gyroscope;
        [ProtoMember(7)]
        public bool needSoftwareAdjustment;


    }

    /// <summary>
    /// Time is kept as separate whole-number parts. No combined value is computed in this file.
    /// </summary>
    [ProtoContract]
    [Serializable]
    public class SerializableLadybugTimestamp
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
    }
}
