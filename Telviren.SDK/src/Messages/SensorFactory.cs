/*
 * Converts a generated protocol buffers Sensor message into the SDK's Sensor behind ISensor.
 * Scalar fields are copied only when the message marks them present, and each repeated value field
 * is copied into a new list wrapped read-only.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Messages.Sensors;
using Telviren.SDK.Messages.Sensors;

namespace Telviren.SDK.Messages
{
    public static class SensorFactory
    {
        public static ISensor GetSensor(ProtocolBuffers.Sensors.Sensor proto)
        {
            Sensor sensor = new Sensor();

            // Fields not flagged as specified keep the Sensor defaults: null for Name and zero for
            // the enums.
            if (proto.NameSpecified)
            {
                sensor.Name = proto.Name;
            }
            if (proto.DataSpecified)
            {
                // The numeric cast does not check that the value is a defined member, so an
                // unknown number passes through as it is.
                sensor.Data = (Interfaces.Enumerations.DataTypes)proto.Data;
            }
            if (proto.Units != null)
            {
                sensor.Units = (Interfaces.Enumerations.Units)(proto.Units.UnitValue);
            }
            if (proto.StructureSpecified)
            {
                sensor.Structure = (Interfaces.Enumerations.StructureTypes)proto.Structure;
            }

            // Copying detaches the result from the message's lists, so later changes to the
            // message do not show through. An empty repeated field gives an empty collection.
            sensor.Dimension = new List<int>(proto.Dimension).AsReadOnly();
            sensor.StrValue = new List<String>(proto.StrValue).AsReadOnly();
            sensor.IntValue = new List<Int32>(proto.IntValue).AsReadOnly();
            sensor.DoubleValue = new List<double>(proto.DoubleValue).AsReadOnly();
            sensor.FloatValue = new List<float>(proto.FloatValue).AsReadOnly();
            sensor.LongValue = new List<long>(proto.LongValue).AsReadOnly();
            sensor.UnsignedIntValue = new List<uint>(proto.UnsignedIntValue).AsReadOnly();
            sensor.UnsignedLongValue = new List<ulong>(proto.UnsignedLongValue).AsReadOnly();
            return sensor;
        }
    }
}
