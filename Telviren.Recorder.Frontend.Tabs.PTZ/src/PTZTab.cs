/*
 * WinForms view for steering a PTZ camera picked from the incoming catalog entries. Clicks on the
 * position panel, the zoom buttons and the zoom and focus sliders become presenter calls, and
 * reported camera state comes back through OnMessageReceived to redraw the panel and move the
 * sliders. The capture and play buttons ask the presenter for mode changes and are recoloured when
 * the presenter reports the new mode. The controls are enabled only while a camera is selected.
 */
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Commands;
using Telviren.SDK.Recorder.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core.Controls;

namespace Telviren.Recorder.Frontend.Tabs.PTZ
{
    public partial class PTZTab : UserControlView, IView
    {
        readonly PTZTabPresenter _presenter;
        private bool _isCapturing;

        public IApplication Application { get; private set; }
        public ITabPresenter TabPresenter { get; private set; }

        public PTZTab()
        {
            InitializeComponent();
            // Setting this data source can fire the change handler while the presenter is still
            // null, which is why that handler returns early.
            this.comboBoxRelAbs.DataSource = new List<string>{"Absolute","Relative"};
            // Only the user's moves raise Scroll; the head's reports move the sliders through value().
            this.zoomTrackBar.DisplayName("Zoom");
            this.zoomTrackBar.Observe.Scroll +=Zoom_ValueChanged;
            this.focusTrackBar.DisplayName("Focus");
            this.focusTrackBar.Observe.Scroll += Focus_ValueChanged;
        }

        /// <summary>
        /// TabPresenter is set before the presenter is built, so a full-screen presenter keeps the
        /// docked one.
        /// </summary>
        public PTZTab(IApplication application, ITabPresenter dockedPresenter) : this()
        {
            this.TabPresenter = dockedPresenter;
            this.Application = application;
            // The presenter is assigned before the calls below because both handlers do nothing
            // while it is null.
            Presenter = _presenter = new PTZTabPresenter(this, application, this.TabPresenter);
            _presenter.PTZModeChanged += new PTZTabPresenter.PTZModeChangedEventHandler(PTZModeChanged);
            // Now that the presenter exists, this passes on the current selections: offset type
            // first, then camera.
            comboBoxRelAbs_SelectedIndexChanged(this, EventArgs.Empty);
            comboBox1_SelectedIndexChanged(this, EventArgs.Empty);
        }

        public PTZTab(IApplication application) : this(application, null)
        {
        }

        void PTZModeChanged(object sender, PTZTabPresenter.PTZMode mode)
        {
            this.SetButtonColor(this.buttonCapture, mode == PTZTabPresenter.PTZMode.CAPTURING ? System.Drawing.Color.Crimson : this.BackColor);
            this.SetButtonColor(this.buttonPlay, mode == PTZTabPresenter.PTZMode.PLAY ? System.Drawing.Color.CornflowerBlue : this.BackColor);
        }

        private void SetButtonColor(Button b, System.Drawing.Color c)
        {
            // Off the UI thread, the call is queued with BeginInvoke and returns at once; the
            // colour is applied later on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => SetButtonColor(b, c)));
            }
            else
            {
                b.BackColor = c;
            }
        }


        private void ptzControl1_MouseClick(object sender, MouseEventArgs e)
        {
            ICatalogEntry item = this.comboBox1.SelectedItem as ICatalogEntry;
            if (item == null) return;
            // Coordinates are sent as fractions of the panel size; for example, a left click at
            // (311, 222) on a 622×445 panel sends 0.5 and about 0.499. A right click sends only
            // the horizontal fraction.
            if (e.Button == MouseButtons.Left)
            {
                _presenter.SendPosition(item, e.Location.X / ((double)this.ptzControl1.Width),
                    e.Location.Y / ((double)this.ptzControl1.Height));
            }else if (e.Button == MouseButtons.Right)
            {
                _presenter.SendPosition(item, e.Location.X / ((double)this.ptzControl1.Width));
            }
        }

        internal void BindDropdown(ReadOnlyCollection<ICatalogEntry> entries)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => BindDropdown(entries)));
            }
            else
            {
                // Only incoming entries are listed; rebinding can change the selection, which runs
                // comboBox1_SelectedIndexChanged and updates the enabled state and the presenter's
                // entry.
                this.comboBox1.DataSource = entries.Where(x => x.Direction == CatalogEntryDirection.Incoming).ToList();
            }
        }


        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected, both group boxes are disabled, so the panel, buttons and
            // sliders cannot send commands without a camera.
            this.groupBox1.Enabled = this.groupBox2.Enabled = comboBox1.SelectedIndex >= 0;
            // The lists are bound before the presenter exists; the constructor passes the
            // selections on once it does.
            if (_presenter != null)
                _presenter.OutgoingCatalogEntry = (ICatalogEntry)this.comboBox1.SelectedItem;
        }

        private void zoomInButton_Click(object sender, EventArgs e)
        {
            ICatalogEntry item = this.comboBox1.SelectedItem as ICatalogEntry;
            // These buttons sit in groupBox2, which is disabled without a selection, so item is
            // set whenever a click can reach here.
            _presenter.SendZoom(item, PTZTabPresenter.Zoom.IN);
        }

        private void zoomOutButton_Click(object sender, EventArgs e)
        {
            ICatalogEntry item = this.comboBox1.SelectedItem as ICatalogEntry;
            _presenter.SendZoom(item, PTZTabPresenter.Zoom.OUT);
        }

        private void buttonCapture_Click(object sender, EventArgs e)
        {
            // Capture toggles only between CAPTURING and LIVE; pressed during PLAY, it does
            // nothing.
            if (_presenter.Mode == PTZTabPresenter.PTZMode.CAPTURING)
            {
                _presenter.RequestMode(PTZTabPresenter.PTZMode.LIVE);
            }
            else if (_presenter.Mode == PTZTabPresenter.PTZMode.LIVE)
            {
                _presenter.RequestMode(PTZTabPresenter.PTZMode.CAPTURING);
            }
        }

        private void buttonPlay_Click(object sender, EventArgs e)
        {
            // When playing, this returns to LIVE; from any other mode, including CAPTURING, it
            // asks for PLAY.
            if (_presenter.Mode != PTZTabPresenter.PTZMode.PLAY){
                _presenter.RequestMode(PTZTabPresenter.PTZMode.PLAY);
            }
            else
            {
                _presenter.RequestMode(PTZTabPresenter.PTZMode.LIVE);
            }
        }

        private void comboBoxRelAbs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_presenter == null)
                return;
            string item = (string)this.comboBoxRelAbs.SelectedItem;
            // The selected text decides the type: "Relative" starts with R, and anything else
            // counts as absolute.
            _presenter.SetOffset(item.StartsWith("R")?OffsetTypes.RELATIVE : OffsetTypes.ABSOLUTE);
        }

        internal void OnMessageReceived(string id, IPTZCommand msg)
        {
            // The position panel keeps this as the camera's latest state and redraws on its next
            // tick.
            this.ptzControl1.OnMessageRecieved(id, msg.CameraControl);
            // Only the first zoom lens and the first focus lens count, and only when reported in
            // percent; other units leave the sliders where they are.
            ILens zoomLens = msg.CameraControl.Lenses.Where(x => x.LensAction == LensActions.ZOOM).FirstOrDefault();
            if(zoomLens != null && zoomLens.Units == Units.Percentage)
            {
                this.zoomTrackBar.value(zoomLens.Quantity);
            }
            ILens focusLens = msg.CameraControl.Lenses.Where(x => x.LensAction == LensActions.FOCUS).FirstOrDefault();
            if (focusLens != null && focusLens.Units == Units.Percentage)
            {
                this.focusTrackBar.value(focusLens.Quantity);
            }
        }

        void Focus_ValueChanged(object sender, EventArgs e)
        {
            // The direct cast turns a null sender into a null t, which the check below skips.
            TrackBar t = (TrackBar)sender;
            if (t != null)
            {
                ICatalogEntry item = this.comboBox1.SelectedItem as ICatalogEntry;
                // The slider value is divided by 100, so 75 is sent as 0.75.
                _presenter.SendFocus(item, t.Value/100d);
            }
        }
        void Zoom_ValueChanged(object sender, EventArgs e)
        {
            TrackBar t = (TrackBar)sender;
            if (t != null)
            {
                ICatalogEntry item = this.comboBox1.SelectedItem as ICatalogEntry;
                _presenter.SendZoom(item, t.Value / 100d);
            }
        }
    }
}
