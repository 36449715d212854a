/*
 * Windows Forms view that shows one row per delay component, or per set of components sharing a
 * Group number, each row with a label, a track bar and a numeric box kept in step. It keeps its
 * own DelayStates cache, filled by the presenter through SetDelayStates and updated by
 * SetNewDelay. RebuildLayout redraws every row from that cache, and control edits go to the
 * presenter's SetValues, which queues the write to the recorder.
 */
using Telviren.Recorder.Frontend.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Tabs.DelayControl
{
    public partial class DelayTab : UserControlView
    {
        /// <summary>
        /// Upper bound for both controls of a row; a stored delay above it or below 0 throws when
        /// the row is built.
        /// </summary>
        private const int MaximumDelay = 60000;

        private readonly DelayPresenter _presenter;

        public Interfaces.IApplication Application { get; private set; }
        public Interfaces.ITabPresenter TabPresenter { get; private set; }

        /// <summary>
        /// Keyed by component name and locked on itself, because the presenter may write it from
        /// client callbacks while RebuildLayout reads it on the UI thread.
        /// </summary>
        private Dictionary<string, DelayState> DelayStates { get; set; }

        public DelayTab()
        {
            InitializeComponent();
            DelayStates = new Dictionary<string, DelayState>();
            // Runs with an empty cache, so the designer's placeholder row is cleared before any
            // data arrives.
            RebuildLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
                components.Dispose();

            _presenter?.Dispose();
            base.Dispose(disposing);
        }

        private void delayPanel1_TotalMilliSecondsChanged(object sender, int value)
        {

        }
        public DelayTab(Interfaces.IApplication application) : this(application, null)
        {
        }
        public DelayTab(Interfaces.IApplication application, Interfaces.ITabPresenter dockedPresenter) : this()
        {
            TabPresenter = dockedPresenter;
            Application = application;
            Presenter = _presenter = new DelayPresenter(this, application, TabPresenter);
        }
        internal void RebuildLayout()
        {
            // The presenter calls this from client callbacks, which may be off the UI thread; the
            // call is then re-queued on the UI thread and returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(RebuildLayout));
                return;
            }
            tableLayoutPanel1.RowStyles.Clear();
            tableLayoutPanel1.Controls.Clear();

            IEnumerable<IEnumerable<DelayState>> groupedStates;
            lock (DelayStates)
            {
                if (groupedCheckBox.Checked)
                {
                    // Example: A and B in group 1 and C in group 2 give two rows labelled "A, B"
                    // and "C"; with grouping unchecked, each component gets its own row.
                    groupedStates = DelayStates.ToLookup(x => x.Value.Group, x => x.Value);
                }
                else
                {
                    groupedStates = DelayStates.Select(x => new List<DelayState>() { x.Value });
                }


                int row = 0;
                foreach (var group in groupedStates)
                {
                    if (!group.Any())
                        continue;
                    var componentNames = group.Select(x => x.ComponentName).ToList();

                    var label = new Label()
                    {
                        Text = string.Join(", ", group),
                        AutoEllipsis = false,
                        AutoSize = true
                    };

                    tableLayoutPanel1.Controls.Add(label, 0, row);

                    // A row's controls start at its first member's delay, and moving them writes
                    // the new value to every member.
                    TrackBar trackBar = new TrackBar()
                    {
                        Dock = DockStyle.Top,
                        Minimum = 0,
                        Maximum = MaximumDelay,
                        TickFrequency = 1000,
                        LargeChange = 1000,
                        SmallChange = 100,
                        Value = group.First().Delay,
                    };

                    tableLayoutPanel1.Controls.Add(trackBar, 1, row);

                    NumericUpDown numericUpDown = new NumericUpDown()
                    {
                        Dock = DockStyle.Top,
                        Minimum = 0,
                        Maximum = MaximumDelay,
                        Increment = 100,
                        Value = group.First().Delay

                    };

                    tableLayoutPanel1.Controls.Add(numericUpDown, 2, row);

                    // Each handler copies its value into the other control, which raises that
                    // control's event once more; setting an equal value raises none, so the pair
                    // settles and the second SetValues only replaces the same pending request.
                    trackBar.ValueChanged += (s, a) =>
                    {
                        numericUpDown.Value = trackBar.Value;
                        SetValues(componentNames, (int)numericUpDown.Value);
                    };

                    numericUpDown.ValueChanged += (s, a) =>
                    {
                        trackBar.Value = (int)numericUpDown.Value;
                        SetValues(componentNames, trackBar.Value);
                    };

                    row++;
                }
            }
        }

        private void SetValues(IEnumerable<string> components, int delay)
        {
            _presenter.SetValues(components, delay);
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            RebuildLayout();
        }

        /// <summary>
        /// Keeps the cache in step with edits so a rebuild, for example after toggling grouping,
        /// shows the latest value; unknown names are ignored.
        /// </summary>
        internal void SetNewDelay(string componentName, int value)
        {
            lock (DelayStates)
            {
                if (DelayStates.TryGetValue(componentName, out var state))
                {
                    state.Delay = value;
                }
            }
        }

        /// <summary>
        /// Replaces the whole cache without redrawing; the caller follows with RebuildLayout.
        /// </summary>
        internal void SetDelayStates(IEnumerable<DelayState> states)
        {
            lock (DelayStates)
            {
                DelayStates.Clear();
                foreach (var state in states)
                {
                    DelayStates.Add(state.ComponentName, state);
                }
            }
        }
    }
}
