/*
 * Wraps incoming ISensor samples in plottable objects for ZedGraph. SGSensorFactory picks a
 * wrapper by the sensor's structure: a scalar becomes one SGScaler curve, and a vector becomes an
 * SGVector holding one SGScaler per component. Each wrapper buffers its latest points in a
 * RollingPointPairList that Init hands to a GraphPane as a curve, so later Add calls appear on the
 * next redraw. BaseSGSensor supplies a per-object Monitor lock that callers hold around adding and
 * drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telviren.SDK.Interfaces.Messages.Sensors;
using ZedGraph;
using Type = System.Type;

namespace Telviren.Recorder.Frontend.Tabs.Sensors.Sensors
{
    public interface ISGSensor
    {
        ISensor Sensor { get; set; }
        string Name { get; set; }
        void Add(double time, ISensor value);
        void Init(GraphPane pane);

        bool TryLock();
        void Lock();
        void Unlock();
    }

    public static class SGSensorFactory
    {
        

        /// <summary>
        /// Returns null for any structure other than scalar or vector; each wrapper keeps up to
        /// 3600 points per curve.
        /// </summary>
        public static ISGSensor Get(ISensor sensor)
        {
            switch (sensor.Structure)
            {
                case Telviren.SDK.Interfaces.Enumerations.StructureTypes.SCALAR:
                    return new SGScaler(3600, sensor, "(Scaler) X in " + Name(sensor), System.Drawing.Color.Red);
                case Telviren.SDK.Interfaces.Enumerations.StructureTypes.VECTOR:
                    return new SGVector(3600,sensor, Name(sensor));
                default:
                    return null;
            }
        }

        /// <summary>
        /// COLORS and AXIS line up by vector component index: component 0 is drawn red and labelled
        /// X, and component 2 is drawn blue and labelled Z.
        /// </summary>
        public static List<System.Drawing.Color> COLORS = new List<System.Drawing.Color>() { 
            System.Drawing.Color.Red, System.Drawing.Color.Green, System.Drawing.Color.Blue, 
            System.Drawing.Color.Cyan, System.Drawing.Color.Magenta, System.Drawing.Color.Yellow };

        public static List<string> AXIS = new List<string> { "X", "Y", "Z", "A", "B", "C" };

        /// <summary>
        /// Produces the same text as SensorGraph.Sensor2String, e.g. "Accel: G", or just the units
        /// when Name is null.
        /// </summary>
        public static string Name(ISensor sen)
        {
            if (sen.Name == null)
                return sen.Units.ToString();
            return sen.Name + ": " + sen.Units;
        }
    }

    public class BaseSGSensor
    {
        public System.Drawing.Color Color { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The lock object is private to each instance, so each wrapper locks independently.
        /// </summary>
        private object _lock = new object();

        public virtual bool TryLock()
        {
            return Monitor.TryEnter(_lock);
        }
        /// <summary>
        /// Blocks until the lock is acquired; Unlock must then be called on the same thread, as
        /// Monitor.Exit requires.
        /// </summary>
        public virtual void Lock()
        {
           Monitor.Enter(_lock);
        }
        public virtual void Unlock()
        {
             Monitor.Exit(_lock);
        }
    }

    public class SGVector : BaseSGSensor, ISGSensor
    {

        private List<SGScaler> _sensors = new List<SGScaler>();

        /// <summary>
        /// Builds one component curve for each element of the first dimension, e.g. a dimension of
        /// 3 gives curves X, Y and Z.
        /// </summary>
        public SGVector(int size, ISensor vector, string name)
        {
            for (int i = 0; i != vector.Dimension.ElementAt(0); i++)
            {
                SGScaler c = new SGScaler(size, vector);
                c.Color = SGSensorFactory.COLORS[i];
                c.Name = SGSensorFactory.AXIS[i];
                _sensors.Add(c);
            }
            Name = name;
            Sensor = vector;
        }

        /// <summary>
        /// Reads components from DoubleValue whatever the sensor's data type, adding one point per
        /// component at the same time.
        /// </summary>
        public void Add(double time, ISensor Value)
        {
            for (int i = 0; i != Value.Dimension.ElementAt(0); i++)
            {
                _sensors[i].Add(time, Value.DoubleValue.ElementAt(i));
            }
        }


        public ISensor Sensor
        {
            get;
            set;
        }


        /// <summary>
        /// Adds one curve per component to the pane, and each component clears its own buffer.
        /// </summary>
        public void Init(GraphPane pane)
        {
            for (int i = 0; i != _sensors.Count; i++)
            {
                _sensors[i].Init(pane);
            }
        }
    }


    public class SGScaler : BaseSGSensor, ISGSensor
    {

        /// <summary>
        /// A ring buffer of fixed capacity; once it is full, adding a point drops the oldest one.
        /// </summary>
        private RollingPointPairList _list;
        private ISensor _sensor;
        private double _lastTime;

        public SGScaler(int size, ISensor sen, string name, System.Drawing.Color c)
        {
            _list = new RollingPointPairList(size);
            Name = name;
            Color = c;
            this.Sensor = sen;
        }
        /// <summary>
        /// Used by SGVector, which sets Color and Name afterwards.
        /// </summary>
        public SGScaler(int size, ISensor sen)
        {
            _list = new RollingPointPairList(size);
        }

        public void Add(double time, double value)
        {
            _lastTime = time;
            _list.Add(time, value);
        }

        /// <summary>
        /// The pane keeps a reference to _list, so points added later appear on redraw; clearing
        /// the list empties the curve for a fresh start.
        /// </summary>
        public void Init(GraphPane pane)
        {
            pane.AddCurve(Name, _list, Color, SymbolType.None);
            _list.Clear();
        }

        public ISensor Sensor
        {
            get { return _sensor; }
            set
            {
                _sensor = value;
            }
        }


        /// <summary>
        /// Plots the first element of the array that matches the sensor's data type, converted to
        /// double; an empty array or an unlisted type adds nothing.
        /// </summary>
        public void Add(double time, ISensor value)
        {
            switch (value.Data)
            {
                case Telviren.SDK.Interfaces.Enumerations.DataTypes.UNSIGNED_INTEGER:
                    if (value.UnsignedIntValue.Any())
                        Add(time, value.UnsignedIntValue.ElementAt(0));
                    break;
                case Telviren.SDK.Interfaces.Enumerations.DataTypes.INTEGER:
                    if (value.IntValue.Any())
                        Add(time, value.IntValue.ElementAt(0));
                    break;
                case Telviren.SDK.Interfaces.Enumerations.DataTypes.UNSIGNED_LONG:
                    if (value.UnsignedLongValue.Any())
                        Add(time, value.UnsignedLongValue.ElementAt(0));
                    break;
                case Telviren.SDK.Interfaces.Enumerations.DataTypes.LONG:
                    if (value.LongValue.Any())
                        Add(time, value.LongValue.ElementAt(0));
                    break;
                case Telviren.SDK.Interfaces.Enumerations.DataTypes.FLOAT:
                    if (value.FloatValue.Any())
                        Add(time, value.FloatValue.ElementAt(0));
                    break;
                case Telviren.SDK.Interfaces.Enumerations.DataTypes.DOUBLE:
                    if (value.DoubleValue.Any())
                        Add(time, value.DoubleValue.ElementAt(0));
                    break;
                default:
                    break;

            }
        }
    }
}
