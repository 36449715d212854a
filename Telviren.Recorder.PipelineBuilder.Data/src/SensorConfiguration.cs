/*
 * Describes how fields of sensor data map to a quantity through a config kind, a unit, a name and
 * a list of field indices, written as one comma-separated string for a type converter. LatLng and
 * RPY fix the kind, default the unit to degrees and give names to positions in Indices, hiding the
 * raw list and the unit from the grid. Deserialization always builds the base SensorConfiguration,
 * whatever kind is stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telviren.SDK.ProtocolBuffers.Units;

namespace Telviren.Recorder.PipelineBuilder.Data
{
    [TypeConverter(typeof(SensorConfigurationTypeConverter))]
    public class SensorConfiguration
    {
        public enum ConfigTypes
        {
            GENERIC = 0,
            RPY,
            LATLONTALT,
        }

        [Browsable(false)]
        public virtual ConfigTypes Config { get; set; }

        public virtual string Name { get; set; }
        public virtual Unit.UnitType Unit { get; set; }
        public virtual List<int> Indices { get; set; }

        #region Overrides of Object

        public override string ToString()
        {
            if (String.IsNullOrEmpty(this.Name))
                return "<SensorConfiguration>";
            return Name;
        }

        #endregion

        public static SensorConfiguration DeserializeFromString(string serialized)
        {
            var ret = new SensorConfiguration();
            // The format is "config,unit,name,index,..." with config and unit as integers;
            // "1,0,Att,4,5,6" gives Config RPY, Unit (UnitType)0, Name "Att" and Indices [4,5,6].
            string[] split = serialized.Split(new char[]{','});

            // At least one index is required, so fewer than four parts return null.
            if (split.Length < 4)
                return null;

            // Enum.Parse accepts the numeric form that SerializeToString writes as well as a
            // member name.
            ret.Config = (ConfigTypes)Enum.Parse(typeof(ConfigTypes), split[0]);
            ret.Name = split[2];
            ret.Unit = (Unit.UnitType)int.Parse(split[1], System.Globalization.CultureInfo.InvariantCulture);

            ret.Indices = split.Skip(3).Select(x => int.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToList();

            return ret;
        }

        public static string SerializeToString(SensorConfiguration deserialized)
        {
            // Writes the fields in the order DeserializeFromString reads them: config, then unit,
            // then name, then the indices.
            return String.Join(",", new List<object> { (int)deserialized.Config, (int)deserialized.Unit, deserialized.Name }.Concat(deserialized.Indices.Cast<object>()));
        }
    }


    [TypeConverter(typeof(SensorConfigurationTypeConverter))]
    public class LatLng : SensorConfiguration
    {
        [Browsable(false)]
        public override List<int> Indices { get; set; }

        /// <summary>
        /// Config has a fixed value here, so a LatLng always reports LATLONTALT.
        /// </summary>
        [Browsable(false)]
        public override ConfigTypes Config { get { return ConfigTypes.LATLONTALT; } }

        [Browsable(false)]
        public override Unit.UnitType Unit { get { return base.Unit; } set { base.Unit = value; } }

        /// <summary>
        /// Both index properties need Indices to hold at least two entries, which the constructor
        /// provides; longitude is at position 0 and latitude at position 1.
        /// </summary>
        public int LatitudeIndex { get { return Indices[1]; } set { Indices[1] = value; } }
        public int LongitudeIndex { get { return Indices[0]; } set { Indices[0] = value; } }

        public LatLng() : base()
        {
            this.Unit = Telviren.SDK.ProtocolBuffers.Units.Unit.UnitType.DEGREES;
            this.Indices = new List<int>() { -1, -1 };
        }
    }

    [TypeConverter(typeof(SensorConfigurationTypeConverter))]
    public class RPY : SensorConfiguration
    {
        [Browsable(false)]
        public override List<int> Indices { get; set; }

        [Browsable(false)]
        public override ConfigTypes Config { get { return ConfigTypes.RPY; } }

        [Browsable(false)]
        public override Unit.UnitType Unit { get { return base.Unit; } set { base.Unit = value; } }

        /// <summary>
        /// Roll, Pitch and Yaw are positions 0, 1 and 2 of Indices, which the constructor fills
        /// with three entries.
        /// </summary>
        public int Roll { get { return Indices[0]; } set { Indices[0] = value; } }
        public int Pitch { get { return Indices[1]; } set { Indices[1] = value; } }
        public int Yaw { get { return Indices[2]; } set { Indices[2] = value; } }

        public RPY()
            : base()
        {
            this.Unit = Telviren.SDK.ProtocolBuffers.Units.Unit.UnitType.DEGREES;
            this.Indices = new List<int>() { -1, -1, -1 };
        }
    }
}
