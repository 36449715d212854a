using System;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Core.Controls
{
    /// <summary>
    /// A track bar from 0 to 100 under a caption; Observe is the track bar itself, so that
    /// callers hook its events.
    /// </summary>
    public class TrackBarExtra : UserControl
    {
        private readonly Label _label;
        private readonly TrackBar _trackBar;

        public TrackBarExtra()
        {
            _label = new Label { Dock = DockStyle.Top, Height = 20 };
            _trackBar = new TrackBar { Dock = DockStyle.Fill, Minimum = 0, Maximum = 100, TickFrequency = 10 };
            Controls.Add(_trackBar);
            Controls.Add(_label);
        }

        public TrackBar Observe
        {
            get { return _trackBar; }
        }

        public void DisplayName(string name)
        {
            _label.Text = name;
        }

        /// <summary>
        /// Moves the bar to the given value, clamped to its range; may be called from any thread.
        /// </summary>
        public void value(double value)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<double>(this.value), value);
                return;
            }

            _trackBar.Value = (int)Math.Max(_trackBar.Minimum, Math.Min(_trackBar.Maximum, Math.Round(value)));
        }
    }
}
