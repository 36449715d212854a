/*
 * Draws a black panel with a grey cross and diagonals, then a small red square for each camera
 * with reported orientations, placed from that camera's latest report. Camera controls arrive
 * through OnMessageRecieved, and a one-second WinForms timer invalidates the control so the
 * markers catch up. The lock shares the camera dictionary between those updates and painting.
 */
using Telviren.SDK.Interfaces.Camera;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using Telviren.SDK.Interfaces.Enumerations;
using System.Drawing;

namespace Telviren.Recorder.Frontend.Tabs.PTZ
{
    class PTZControl : Control
    {
        System.Windows.Forms.Timer _timer;

        /// <summary>
        /// Keyed by camera id; each new report replaces the previous one, so only the latest
        /// orientation is drawn.
        /// </summary>
        readonly Dictionary<string, ICameraControl> _cameraControls = new Dictionary<string, ICameraControl>();
        readonly object _lock = new Object();

        public PTZControl()
        {
            Start();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
        }

        public void Start()
        {
            lock (_lock)
            {
                // The timer is created only once, and only if the control is visible when Start
                // runs; Start can be called again later to create it.
                if (Visible && _timer == null)
                {
                    _timer = new System.Windows.Forms.Timer();
                    _timer.Interval = 1000;
                    _timer.Tick += timer_Tick;
                    _timer.Start();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(Color.FromArgb(50, 50, 50)))
            {
                e.Graphics.DrawLine(pen, 0, 0, Width - 1, Height - 1);
                e.Graphics.DrawLine(pen, 0, Height - 1, Width - 1, 0);
                e.Graphics.DrawLine(pen, 0, Height / 2, Width - 1, Height / 2);
                e.Graphics.DrawLine(pen, Width / 2, 0, Width / 2, Height - 1);
            }
            lock (_lock)
            {
                foreach (var item in _cameraControls)
                {
                    // The inner call gets the whole list each time, so a camera's marker is drawn
                    // once per orientation entry, always at the same spot.
                    foreach (var orientation in item.Value.Orienations)
                    {
                        this.OnPaint(e, item.Key, item.Value.Orienations);
                    }
                }
            }
        }

        private void OnPaint(PaintEventArgs e, string cameraId, List<IOrientation> list)
        {
            // Values that are not reported stay 0, which puts the marker at the top-left corner; a
            // later entry for the same action overwrites an earlier one.
            double x = 0;
            double y = 0;
            foreach (var orientation in list)
            {
                switch (orientation.Units)
                {
                    case Units.Degree:
                        switch (orientation.Orientation)
                        {     
                            case OrientationActions.RIGHT:
                                // RIGHT maps 90° to the top, 0° to mid-height and -90° to the
                                // bottom; for example, 45° gives y = 0.25.
                                y = (90d - orientation.Quantity) / 180d;
                                break;
                            case OrientationActions.UP:
                                // UP maps 0 to 360° across the width; for example, 180° on a
                                // 622-pixel-wide control gives x = 0.5, which is 311 px.
                                x = orientation.Quantity / 360d;
                                break;
                        }
                        break;
                    // Percentage readings are not drawn.
                    case Units.Percentage:
                        break;
                }
            }
            try
            {
                e.Graphics.FillRectangle(Brushes.Red, (float)(x * Width), (float)(y * Height), 5, 5);
            }
            catch (Exception)
            {

            }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            pevent.Graphics.Clear(Color.Black);
        }

        internal void OnMessageRecieved(string id, ICameraControl cameraControl)
        {
            lock (_lock)
            {
                // This only stores the state; the screen updates on the next timer tick.
                _cameraControls[id] = cameraControl;
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            Invalidate();
        }

    }
}
