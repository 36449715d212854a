/*
 * Shows the IMU attitude twice: as a 3-D view with a text line of roll, pitch and yaw, and next to
 * it a text box of sentences. The second constructor creates the presenter that drives the
 * internal setters. Attitude goes straight to the 3-D view on the calling thread, while the label
 * and text box are updated through Invoke on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using OpenTK;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Examples.IMU;

namespace Telviren.Recorder.Frontend.Tabs.IMU
{
    /// <summary>
    /// The IMU/NMEA tab: the attitude in a 3-D view with its roll, pitch and yaw, and the latest
    /// sentence of each kind beside it while the bar's GPS button is on.
    /// </summary>
    public class IMUViewTab : UserControlView, IView
    {
        private readonly ControlIMU _controlImu = new ControlIMU { Dock = DockStyle.Fill };
        private readonly Label _attitude = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly TextBox _sentences = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        public IMUViewTab()
        {
            var split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(_controlImu);
            // The label is added after the view, so it docks first and takes its strip at the top,
            // and the view fills the rest.
            split.Panel1.Controls.Add(_attitude);
            split.Panel2.Controls.Add(_sentences);
            Controls.Add(split);
        }

        public IMUViewTab(IApplication application, IMUViewTabButtonBar buttonBar)
            : this()
        {
            Presenter = new IMUViewTabPresenter(this, buttonBar, application);
        }

        internal bool ShowGpsSentences
        {
            // Only the text box is hidden; its split panel stays in place and is left empty.
            set { Invoke(() => _sentences.Visible = value); }
        }

        internal void Sentences(List<string> sentences)
        {
            // Each call replaces the whole text with one line for each sentence, in the order
            // given.
            Invoke(() => _sentences.Text = string.Join(Environment.NewLine, sentences));
        }

        internal void SetRollPitchYaw(double roll, double pitch, double yaw)
        {
            _controlImu.SetRollPitchYaw(roll, pitch, yaw);
            // Formatted with one decimal in invariant culture; for example, roll 12.345 shows as
            // "Roll 12.3°".
            Invoke(() => _attitude.Text = string.Format(CultureInfo.InvariantCulture, "Roll {0:0.0}°  Pitch {1:0.0}°  Yaw {2:0.0}°", roll, pitch, yaw));
        }

        internal void SetRotation(Quaterniond q)
        {
            // A quaternion moves only the 3-D view; the attitude label keeps its last text.
            _controlImu.SetRotation(q);
        }
    }
}
