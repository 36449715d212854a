/*
 * A data holder for ISensor that SensorFactory fills. Each numeric type has its own read-only
 * collection, and Dimension sits alongside them.
 */
using System;
using System.Collections.ObjectModel;
using Telviren.SDK.Interfaces.Messages.Sensors;
using Telviren.SDK.Interfaces.Enumerations;

namespace Telviren.SDK.Messages.Sensors
{
    public class Sensor : ISensor
    {
        public String Name
        {
            get; set;
        }
        public DataTypes Data
        {
            get; set;
        }
        public Units Units
        {
            get; set;
        }
        public StructureTypes Structure
        {
            get;set;
        }
        /// <summary>
        /// The setters are public, so any code can swap a whole collection, but the items cannot be
        /// changed through a ReadOnlyCollection. A Sensor created with new has every collection
        /// null until it is set.
        /// </summary>
        public ReadOnlyCollection<Int32> Dimension
        {
            get;set;
        }
        public ReadOnlyCollection<String> StrValue
        {
            get; set;
        }
        public ReadOnlyCollection<Int32> IntValue
        {
            get;set;
        }
        public ReadOnlyCollection<Double> DoubleValue
        {
            get;set;
        }
        public ReadOnlyCollection<float> FloatValue
        {
            get;set;
        }
        public ReadOnlyCollection<long> LongValue
        {
            get;set;
        }
        public ReadOnlyCollection<uint> UnsignedIntValue
        {
            get;set;
        }
        public ReadOnlyCollection<ulong> UnsignedLongValue
        {
            get;set;
        }
    }
}
