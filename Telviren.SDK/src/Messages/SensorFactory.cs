using System;
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Messages.Sensors;
using Telviren.SDK.Messages.Sensors;

namespace Telviren.SDK.Messages
{
    public static class SensorFactory
    {
        /// <summary>
        /// Builds a Sensor from its protocol buffer form; optional fields that were not sent keep
        /// their defaults.
        /// </summary>
        public static ISensor GetSensor(ProtocolBuffers.Sensors.Sensor proto)
        {
            Sensor message = new Sensor();

            // The Specified checks keep an unsent field at null or enum zero rather than copying a
            // protocol default into it.
            if (proto.NameSpecified)
            {
                message.Name = proto.Name;
            }
            if (proto.DataSpecified)
            {
                // The enum casts rely on the protocol and interface enums sharing numeric values;
                // an unknown number passes through as an undefined enum value.
                message.Data = (Interfaces.Enumerations.DataTypes)proto.Data;
            }
            // Units is a nested message, so its presence is tested by null instead of a Specified
            // flag.
            if (proto.Units != null)
            {
                message.Units = (Interfaces.Enumerations.Units)(proto.Units.UnitValue);
            }
            if (proto.StructureSpecified)
            {
                message.Structure = (Interfaces.Enumerations.StructureTypes)proto.Structure;
            }

            // Every list is copied into a new List before wrapping, so later changes to the proto
            // collections do not show through; an empty repeated field gives an empty list, never
            // null.
            message.Dimension = new List<int>(proto.Dimension).AsReadOnly();
            message.StrValue = new List<String>(proto.StrValue).AsReadOnly();
            message.IntValue = new List<Int32>(proto.IntValue).AsReadOnly();
            message.DoubleValue = new List<double>(proto.DoubleValue).AsReadOnly();
            message.FloatValue = new List<float>(proto.FloatValue).AsReadOnly();
            message.LongValue = new List<long>(proto.LongValue).AsReadOnly();
            message.UnsignedIntValue = new List<uint>(proto.UnsignedIntValue).AsReadOnly();
            message.UnsignedLongValue = new List<ulong>(proto.UnsignedLongValue).AsReadOnly();
            return message;
        }
    }
}
