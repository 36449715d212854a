using System;
using System.Collections.ObjectModel;

using Telviren.SDK.Interfaces.Enumerations;


namespace Telviren.SDK.Interfaces.Messages.Sensors
{
    /// <summary>
    /// One sensor reading. Only the value list that matches Data is expected to be filled, with
    /// Dimension giving its shape.
    /// </summary>
    public interface ISensor
    {
        /// <summary>
        /// Name of sensor
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Data type
        /// </summary>
        DataTypes Data { get; }

        /// <summary>
        /// Units
        /// </summary>
        Units Units { get; }

        /// <summary>
        /// Structure
        /// </summary>
        StructureTypes Structure { get; }

        /// <summary>
        /// Dimensions of sensor. Eg. Matrix[2][3] = { 2, 3 }
        /// </summary>
        ReadOnlyCollection<Int32> Dimension { get; }

        /// <summary>
        /// String value 
        /// </summary>
        ReadOnlyCollection<String> StrValue { get;}

        /// <summary>
        /// Integer value 
        /// </summary>
        ReadOnlyCollection<Int32> IntValue { get; }

        /// <summary>
        /// Double value
        /// </summary>
        ReadOnlyCollection<Double> DoubleValue { get; }

       /// <summary>
        /// Float value
        /// </summary>
        ReadOnlyCollection<Single> FloatValue { get; }

        /// <summary>
        /// Long value
        /// </summary>
        ReadOnlyCollection<Int64> LongValue { get; }

        /// <summary>
        /// Unsigned Integer value
        /// </summary>
        ReadOnlyCollection<UInt32> UnsignedIntValue { get; }

        /// <summary>
        /// Unsigned Long value 
        /// </summary>
        ReadOnlyCollection<UInt64> UnsignedLongValue { get; }
    }
}
