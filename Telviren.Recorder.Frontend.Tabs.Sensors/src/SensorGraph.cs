/*
 * Shows a live ZedGraph plot for one data source, one sensor at a time, chosen from a dropdown.
 * Add can be called from outside, possibly off the UI thread. It registers each new sensor through
 * SGSensorFactory, keyed by its name-and-units text, and appends samples whose units match the
 * selected sensor. Picking an entry makes it _current and rebuilds the pane's curves. A 50 ms
 * timer then slides the X axis and redraws. _lock guards the dictionary, _graphLock guards the
 * pane, and each ISGSensor's own lock guards its points between Add and the timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Tabs.Sensors.Sensors;
using Telviren.SDK.Interfaces.Messages.Sensors;
using ZedGraph;

namespace Telviren.Recorder.Frontend.Tabs.Sensors
{
    public partial class SensorGraph : UserControl
    {
        /// <summary>
        /// Builds the dictionary key, e.g. "Temp: C", or just the units when Name is null; the
        /// format is the same as SGSensorFactory.Name.
        /// </summary>
        public string Sensor2String(ISensor s)
        {
            if (s.Name == null)
                return s.Units.ToString();
            return s.Name + ": " + s.Units;
        }

        /// <summary>
        /// Environment.TickCount at the last InitZedGraph; sample times and the X axis are seconds
        /// counted from here.
        /// </summary>
        private int tickStart;
        
        private Timer timer1;

        private object _lock = new object();
        private object _graphLock = new object();
        /// <summary>
        /// One plottable wrapper per distinct sensor key; its values also serve as the dropdown's
        /// data source.
        /// </summary>
        private Dictionary<String, ISGSensor> _sensors = new Dictionary<string, ISGSensor>();
        private ISGSensor _current;
        /// <summary>
        /// True while RebuildDropdown rebinds with a selection to restore, so the selection events
        /// it triggers don't replace _current.
        /// </summary>
        private bool _rebinding;

        public SensorGraph(string name)
            : this()
        {
            Name = name;
        }

        public SensorGraph()
        {
            InitializeComponent();

            Dock = DockStyle.Fill;
            timer1 = new Timer();
            timer1.Tick += timer1_Tick;
        }

        /// <summary>
        /// Registers the sensor the first time it is seen, then records the sample only when its
        /// units equal those of the selected sensor.
        /// </summary>
        public void Add(ISensor sensor)
        {
            string sensorStr;
            lock (_lock)
            {
                sensorStr = Sensor2String(sensor);
                if (!_sensors.ContainsKey(sensorStr))
                {
                    var sg = SGSensorFactory.Get(sensor);
                    // The factory returns null for structures it can't plot, so such sensors never
                    // enter the dictionary or the dropdown.
                    if (sg != null)
                    {
                        _sensors.Add(sensorStr, sg);
                        RebuildDropdown();
                    }
                }
            }

            if (_current != null)
                if (sensor.Units == _current.Sensor.Units)
                    lock (_lock)
                    {
                        // Holding _current's lock keeps timer1_Tick, which takes the same lock,
                        // from redrawing while the point is appended.
                        _current.Lock();
                        ISGSensor sg;
                        if (_sensors.TryGetValue(Sensor2String(sensor), out sg))
                        {
                            // E.g. 2500 ms after InitZedGraph gives x = 2.5.
                            var time = (Environment.TickCount - tickStart) / 1000.0;

                            sg.Add(time, sensor);
                        }

                        _current.Unlock();
                    }
        }

        /// <summary>
        /// Rebinds the combo box to the current sensor list on the UI thread; calls from other
        /// threads are queued with BeginInvoke and return at once.
        /// </summary>
        void RebuildDropdown()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => { RebuildDropdown(); }));
                return;
            }
            lock (_lock)
            {
                var selected = comboBox1.SelectedItem;
                _rebinding = selected != null;
                comboBox1.DataSource = _sensors.Values.ToList();
                comboBox1.DisplayMember = "Name";
                if (selected != null)
                    comboBox1.SelectedItem = selected;
                _rebinding = false;
            }
        }

        void SensorGraph_Resize(object sender, EventArgs e)
        {
            SetSize();
        }

        /// <summary>
        /// Keeps a 10-pixel margin on each side: a 555x493 client area gives a 535x473 graph.
        /// </summary>
        void SetSize()
        {
            Rectangle newRectangle = ClientRectangle;
            newRectangle.Inflate(-10, -10);

            // Only change the location and size when it's really necessary.
            if (zedGraphControl1.Size != newRectangle.Size)
            {
                zedGraphControl1.Location = newRectangle.Location;
                zedGraphControl1.Size = newRectangle.Size;
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_rebinding)
                return;
            lock (_lock)
            {
                _current = (ISGSensor) comboBox1.SelectedItem;
                InitZedGraph();
            }
        }


        /// <summary>
        /// Resets the pane for _current: it clears old curves, lets the sensor add its own, starts
        /// the redraw timer and restarts the time origin, so new samples begin at x = 0 inside the
        /// initial 0 to 30 s axis.
        /// </summary>
        private void InitZedGraph()
        {
            lock (_graphLock)
            {
                var myPane = zedGraphControl1.GraphPane;

                // Set the titles and axis labels
                myPane.Title.Text = "Sensory info from " + _current.Name;
                myPane.XAxis.Title.Text = "Time, Seconds";
                myPane.YAxis.Title.Text = "Sample " + _current.Sensor.Units;

                myPane.CurveList.Clear();
                myPane.GraphObjList.Clear();


                // For a scalar this adds one curve and empties its buffer, so points from before
                // the switch are dropped.
                _current.Init(myPane);

                timer1.Interval = 50;
                timer1.Enabled = true;
                timer1.Start();

                // Tell ZedGraph to calculate the axis ranges

                myPane.XAxis.Scale.Min = 0.0;
                myPane.XAxis.Scale.Max = 30;
                myPane.XAxis.Scale.MinorStep = 1.0;
                myPane.XAxis.Scale.MajorStep = 5.0;
                zedGraphControl1.AxisChange();
                tickStart = Environment.TickCount;
            }
        }

        /// <summary>
        /// Runs every 50 ms: scrolls the X axis once time nears its right edge, then rescales and
        /// repaints.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if ((_current == null) || (zedGraphControl1.GraphPane == null))
                return;
            lock (_graphLock)
            {
                if (zedGraphControl1.GraphPane.CurveList.Count <= 0)
                    return;


                // Get the Scale object
                // リアルタイムX軸グラフ処理
                _current.Lock();

                var xScale = zedGraphControl1.GraphPane.XAxis.Scale;

                var time = (Environment.TickCount- tickStart) / 1000.0;

                // Once time passes Max minus one major step, the window jumps to a 10 s span
                // ending one step ahead: at time 25.1 with Max 30 and step 5, Max becomes 30.1 and
                // Min 20.1.
                if (time > xScale.Max - xScale.MajorStep)
                {
                    xScale.Max = time + xScale.MajorStep;
                    xScale.Min = xScale.Max - 10;
                }
            }
            
            // Make sure the Y axis is rescaled to accommodate actual data
            zedGraphControl1.AxisChange();
            // Force a redraw
            zedGraphControl1.Invalidate();

            // Released after AxisChange, which reads the points, so Add can't append while the
            // axes are recomputed.
            _current.Unlock();
        }

        protected override void Dispose(Boolean disposing)
        {
            // timer1 is created in code, not added to components, so it is disposed here.
            if (disposing)
                timer1.Dispose();
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
    }
}
