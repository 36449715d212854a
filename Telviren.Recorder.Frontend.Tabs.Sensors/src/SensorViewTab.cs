/*
 * Hosts one SensorGraph tab per data source inside a TabControl. The presenter raises
 * OnSensorEvent with a source name and a sensor. The first event for a source creates that
 * source's tab on the UI thread, and later events are handed to its graph. _lock guards the
 * source-to-graph map that the event thread and the UI thread share.
 */
using System;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Interfaces.Messages.Sensors;
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.Sensors
{
    public partial class SensorViewTab : UserControlView, IView
    {
        SensorTabPresenter _presenter;
        private object _lock = new object();
        private System.Collections.Generic.Dictionary<string, SensorGraph> _graphs = new System.Collections.Generic.Dictionary<string, SensorGraph>();
        

        public IApplication Application { get; private set; }

        public ITabPresenter TabPresenter { get; private set; }

        /// <summary>
        /// Events are ignored until the window handle exists, because AddTabPage relies on
        /// BeginInvoke.
        /// </summary>
        private bool _handleCreated;
        void SensorViewTab_HandleCreated(object sender, System.EventArgs e)
        {
            _handleCreated = true;
        }

        public SensorViewTab()
        {
            InitializeComponent();
            HandleCreated += SensorViewTab_HandleCreated;
        }

        public SensorViewTab(IApplication application)

            : this()
        {
            Application = application;
            _presenter = new SensorTabPresenter(this, application);
            _presenter.OnSensorEvent += _presenter_OnSensorEvent;
        }

        public SensorViewTab(IApplication application, ITabPresenter dockedPresenter)
            : this(application)
        {
            TabPresenter = dockedPresenter;
        }

        /// <summary>
        /// Events with a null source are dropped.
        /// </summary>
        void _presenter_OnSensorEvent(string src, ISensor sensor)
        {
            if (src != null && _handleCreated)
                lock (_lock)
                {
                    SensorGraph sg;
                    if (!_graphs.TryGetValue(src, out sg))
                    {
                        // The null placeholder reserves the source, so repeated events that arrive
                        // before the tab exists don't queue a second AddTabPage; those events, and
                        // this first one, are not plotted.
                        _graphs.Add(src, null);
                        AddTabPage(src);
                    }
                    else
                    {
                        if (sg != null)
                            sg.Add(sensor);
                    }
                }
        }

        /// <summary>
        /// Creates the graph and its tab on the UI thread and replaces the placeholder; from then
        /// on, sensor events reach the graph.
        /// </summary>
        void AddTabPage(string src)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(() => { AddTabPage(src); }));
                return;
            }
            var graph = new SensorGraph(src);
            lock (_lock)
                _graphs[src] = graph;
            var tp = new TabPage(src);
            tp.BackColor = System.Drawing.Color.Red;
            tp.Controls.Add(graph);
            tabControl1.Controls.Add(tp);
        }
    }


}
