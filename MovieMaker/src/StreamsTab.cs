/*
 * Draws a set of streams as rows under a frame ruler and lets the user scrub a cursor, select,
 * check and shift streams, and place in/out markers. The frame axis starts at x = 120 with one
 * frame per pixel, offset by the horizontal scroll. Rows are 20 pixels high below y = 52, and
 * checkbox i + 1 belongs to stream i. Static content is rendered into a cached bitmap by
 * createStreamsImage, which must run again after any change to streams, offsets or scrolling.
 * OnPaint then overlays the cursor, row highlights and markers. addStreams must run before most
 * other members, which read _streams or _cbs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Telviren.Interfaces;
using Telviren.Drawing;
using Telviren.Interfaces.Drawing;

namespace MovieMaker {
    public partial class StreamsTab : UserControl, IStreamTab {

        #region Constructors

        /// <summary>
        /// The up-down shows the cursor frame and stays hidden until addStreams gives it a maximum.
        /// </summary>
        public StreamsTab() {
            InitializeComponent();

            this.MouseUp += new MouseEventHandler(StreamsTab_MouseUp);
            this.MouseDown += new MouseEventHandler(StreamsTab_MouseDown);
            this.MouseMove += new MouseEventHandler(StreamsTab_MouseMove);

            createStreamsImage();

            _upDownFrameIndex = new NumericUpDown();
            _upDownFrameIndex.Location = new Point(30, 22);
            _upDownFrameIndex.Size = new Size(75, 20);
            _upDownFrameIndex.Visible = false;
            _upDownFrameIndex.ValueChanged += new EventHandler(_upDownFrameIndex_ValueChanged);
            this.Controls.Add(_upDownFrameIndex);

            hScrollBar.ValueChanged += new EventHandler(hScrollBar_ValueChanged);

            _ticks = new List<StreamsTabTick>();
        }

        /// <summary>
        /// Returns the control to its empty state and removes the stream checkboxes from Controls.
        /// The background is then redrawn without rows.
        /// </summary>
        public void reset() {
            _ticks = new List<StreamsTabTick>();
            _streams = null;
            _highlightStream = -1;
            _selectedStream = -1;
            _upDownFrameIndex.Visible = false;
            vScrollBar.Visible = false;
            hScrollBar.Visible = false;
            if (_cbs != null) {
                for (int i = 0; i < _cbs.Count; i++) {
                    this.Controls.Remove(_cbs[i]);
                }
                _cbs.Clear();
            }
            createStreamsImage();
            this.Invalidate();
        }

        #endregion

        #region Events and Delegates

        public event EventHandler StreamIndexChanged;
        public event EventHandler SelectedStreamChanged;
        public event EventHandler CheckedStreamsChanged;

        /// <summary>
        /// Typing a frame number moves the cursor through Value, which clamps it, and then notifies
        /// listeners.
        /// </summary>
        private void _upDownFrameIndex_ValueChanged(object sender, EventArgs e) {
            Value = (int)_upDownFrameIndex.Value;
            if (StreamIndexChanged != null) {
                StreamIndexChanged.Invoke(this, null);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Row indexes; -1 means no row.
        /// </summary>
        private int _highlightStream = -1;
        private int _selectedStream = -1;
        /// <summary>
        /// Cursor position in timeline frames.
        /// </summary>
        private int _currentTick;
        private List<StreamsTabTick> _ticks;
        private List<IStreamInfo> _streams;
        private float _zoomfactor = 1;
        private DateTime _startTime;
        private DateTime _endTime;
        private int _previousX;
        private bool _mouseDown;
        /// <summary>
        /// Timeline frame drawn at x = 120, derived from the horizontal scroll percentage.
        /// </summary>
        private int _showStreamsFromIndex;
        /// <summary>
        /// Index of the stream drawn in the top row, derived from the vertical scroll.
        /// </summary>
        private int _firstStreamToShow;
        private Bitmap _streamsImage;
        private StreamsTabTick _selectedTick;
        private NumericUpDown _upDownFrameIndex;
        /// <summary>
        /// Index 0 is the all-streams box and index i + 1 belongs to _streams[i].
        /// getSelectedStreams, addTick and selectStreams depend on this order.
        /// </summary>
        private List<CheckBox> _cbs;
        private bool _isInPlayMode;

        public int DisplayFrameOffset {
            get {
                return _showStreamsFromIndex;
            }
        }

        /// <summary>
        /// The client width in pixels, which is also a frame count because one frame maps to one
        /// pixel.
        /// </summary>
        public int DisplayFrameLength {
            get {
                return this.ClientRectangle.Width;
            }
        }

        public int Value {
            get {
                return _currentTick;
            }
            // Clamps the cursor to 0..the up-down maximum, the first stream's frame count once
            // streams are added. In play mode it also scrolls so the cursor stays in view. Writing
            // the up-down value raises StreamIndexChanged through its handler whenever the number
            // changes.
            set {
                int previousTick = _currentTick;
                _currentTick = value;
                if (_currentTick <= 0) {
                    _currentTick = 0;
                    hScrollBar.Value = 0;
                } else if (_currentTick > _upDownFrameIndex.Maximum) {
                    _currentTick = (int)_upDownFrameIndex.Maximum;
                }
                if (_isInPlayMode) {
                    // Forward play: once the cursor is more than width - 300 pixels past the left
                    // edge, the scroll jumps near the cursor's percentage. With 1000 frames and
                    // cursor 900, the value becomes 100 * 900 / 1000 - 1 = 89, and
                    // hScrollBar_ValueChanged sets the left edge to frame 890.
                    if (_currentTick - _showStreamsFromIndex > this.ClientRectangle.Width - 300 && _currentTick > previousTick) {
                        int newHscrollValue = (100 * _currentTick) / _streams[0].Frames.Count - 1;

                        if (newHscrollValue > hScrollBar.Value) {
                            hScrollBar.Value = newHscrollValue;
                        }
                    }
                }
                // Backward play: when the cursor comes within 400 pixels of the left edge, the
                // scroll moves back to the cursor's percentage. The scroll only ever moves in the
                // direction of play.
                if (_isInPlayMode && _currentTick - _showStreamsFromIndex < 400 && _currentTick < previousTick) {
                    int newHscrollValue = (100 * _currentTick) / _streams[0].Frames.Count;

                    if (newHscrollValue < hScrollBar.Value) {
                        hScrollBar.Value = newHscrollValue;
                    }
                }
                _upDownFrameIndex.Value = _currentTick;
                this.Invalidate();
            }

        }

        public void setTickValue(int frameIndex) {
            // Marshals onto the UI thread so playback code on another thread can move the cursor.
            // The disposed check covers a control closed before the queued call runs.
            this.Invoke(() => {
                if (IsDisposed) {
                    return;
                }
                Value = frameIndex;
            });
        }

        /// <summary>
        /// Off the UI thread the action is queued with BeginInvoke and the caller does not wait.
        /// Any exception from BeginInvoke is discarded and the action is dropped.
        /// </summary>
        protected void Invoke(Action action) {
            if (this.InvokeRequired) {
                try {
                    BeginInvoke(action);
                } catch (Exception e) { }
            } else {
                action();
            }
        }

        #endregion

        #region Mouse events

        /// <summary>
        /// Ends a marker drag or a row drag.
        /// </summary>
        private void StreamsTab_MouseUp(object sender, MouseEventArgs e) {
            _selectedTick = null;
            _mouseDown = false;
            this.Invalidate();
        }

        /// <summary>
        /// Click priority is a marker, then the ruler band (y &lt; 50), then the stream rows.
        /// </summary>
        private void StreamsTab_MouseDown(object sender, MouseEventArgs e) {
            if (_streams == null) return;
            bool selectTick = false;
            for (int i = 0; i < _ticks.Count; i++) {
                // A marker is hit within 6 pixels either side of its x and in its triangle band, y
                // 40 to 52.
                int x = 120 + _ticks[i].Index - _showStreamsFromIndex;
                if (e.X > x - 6 && e.X < x + 6 && e.Y > 40 && e.Y < 52) {
                    _selectedTick = _ticks[i];
                    selectTick = true;
                    this.Invalidate();
                    break;
                }
            }
            if (!selectTick) {
                if (e.X >= 120 && e.Y < 50) {
                    Value = (e.X - 120) + _showStreamsFromIndex;
                    if (StreamIndexChanged != null) {
                        StreamIndexChanged.Invoke(this, null);
                    }
                } else {
                    _mouseDown = true;
                    // Row under the pointer: y = 95 with the top row at stream 3 gives (95 - 52) /
                    // 20 + 3 = 5. Clicking the selected row again clears the selection, and both
                    // cases raise SelectedStreamChanged.
                    int selected = ((e.Y - 52) / 20) + _firstStreamToShow;
                    if (selected != _selectedStream) {
                        _selectedStream = selected;
                        if (SelectedStreamChanged != null) {
                            SelectedStreamChanged.Invoke(sender, e);
                        }
                        this.Invalidate();
                    } else {
                        _selectedStream = -1;
                        if (SelectedStreamChanged != null) {
                            SelectedStreamChanged.Invoke(sender, e);
                        }
                        this.Invalidate();
                    }
                }
            }
            // Start point for the incremental drag deltas in StreamsTab_MouseMove.
            _previousX = e.X;
        }

        private void StreamsTab_MouseMove(object sender, MouseEventArgs e) {
            if (_streams == null) return;
            if (_selectedTick != null) {
                // A dragged marker follows the pointer frame by frame. Its in/out order is not
                // re-checked.
                _selectedTick.Index = e.X - 120 + _showStreamsFromIndex;
                this.Invalidate();
            } else if (e.X >= 120 && e.Y < 50 && e.Button == MouseButtons.Left) {
                Value = (e.X - 120) + _showStreamsFromIndex;
                if (StreamIndexChanged != null) {
                    StreamIndexChanged.Invoke(this, null);
                }
            } else {
                // While the button is held over the rows, each pointer move shifts the checked
                // streams by the pixel delta since the last event, so dragging 15 pixels right
                // adds 15 to their StartFrom.
                int highlight = (e.Y - 52) / 20;

                if (_mouseDown && highlight >= 0 && highlight < _streams.Count) {
                    _highlightStream = highlight;
                    moveStreams(e.X - _previousX);
                }
            }
            _previousX = e.X;
        }

        /// <summary>
        /// Shifts every checked stream, not just the row under the pointer. The cache is rebuilt
        /// only when at least one stream moved.
        /// </summary>
        private void moveStreams(int moveX) {
            List<IStreamInfo> selectedStreams = getSelectedStreams();
            for (int i = 0; i < selectedStreams.Count; i++) {
                selectedStreams[i].StartFrom += moveX;
            }
            if (selectedStreams.Count > 0) {
                createStreamsImage();
                this.Invalidate();
            }
        }

        #endregion

        #region Paint methods

        /// <summary>
        /// An empty list leaves the control unchanged. Otherwise it builds one checkbox per stream
        /// plus the all-streams box, all checked, and sizes the cursor range by the first stream's
        /// frame count.
        /// </summary>
        public void addStreams(List<IStreamInfo> streams, DateTime startTime, DateTime endTime) {
            if (streams.Count == 0) return;
            _streams = streams;
            _startTime = startTime;
            _endTime = endTime;

            createStreamsImage();

            _cbs = new List<CheckBox>();
            CheckBox cbAll = new CheckBox();
            cbAll.Location = new Point(5, 27);
            cbAll.Name = "cbAll";
            cbAll.Text = "";
            cbAll.Width = 12;
            cbAll.Height = 12;
            cbAll.Checked = true;
            cbAll.CheckedChanged += new EventHandler(cbAll_CheckedChanged);
            _cbs.Add(cbAll);
            this.Controls.Add(cbAll);

            for (int i = 0; i < streams.Count; i++) {
                CheckBox cb = new CheckBox();
                // Rows scrolled above the top are parked at y = -100 so their boxes are
                // off-screen.
                cb.Location = i - _firstStreamToShow >= 0 ? new Point(5, (i - _firstStreamToShow) * 20 + 54) : new Point(5, -100);
                cb.Name = "cb" + i;
                cb.Text = "";
                cb.Width = 12;
                cb.Height = 12;
                cb.Checked = true;
                cb.CheckedChanged += new EventHandler(cb_CheckedChanged);
                _cbs.Add(cb);
                this.Controls.Add(cb);
            }

            _upDownFrameIndex.Maximum = streams[0].Frames.Count;
            _upDownFrameIndex.Value = 0;
            _upDownFrameIndex.Visible = true;
            vScrollBar.Visible = true;
            hScrollBar.Visible = true;

            this.Invalidate();
        }

        /// <summary>
        /// Copies the all-box state to every stream box. Each box fires its own
        /// CheckedStreamsChanged, and then this handler fires one more for the all-box.
        /// </summary>
        private void cbAll_CheckedChanged(object sender, EventArgs e) {
            bool check = (sender as CheckBox).Checked;
            for (int i = 0; i < _cbs.Count; i++) {
                if (_cbs[i] != sender) {
                    _cbs[i].Checked = check;
                }
            }
            if (CheckedStreamsChanged != null) {
                CheckedStreamsChanged.Invoke(sender, e);
            }
        }

        private void cb_CheckedChanged(object sender, EventArgs e) {
            if (CheckedStreamsChanged != null) {
                CheckedStreamsChanged.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Rebuilds the cached background at the current client size. It draws the ruler with 100
        /// evenly spaced marks and asks the drawer provider to draw each visible stream row,
        /// starting from _firstStreamToShow.
        /// </summary>
        private void createStreamsImage() {
            _streamsImage = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
            Graphics g = Graphics.FromImage(_streamsImage);
            g.FillRectangle(new SolidBrush(Color.FromArgb(32, 48, 64)), this.ClientRectangle);
            if (_streams != null && _streams.Count > 0) {
                g.FillRectangle(Brushes.Gray, 120, 30, this.ClientRectangle.Width, 4);
                for (int i = 0; i < 100; i++) {
                    g.DrawLine(Pens.Gray, 120 + (this.ClientRectangle.Width * i) / 100, 26, 120 + (this.ClientRectangle.Width * i) / 100, 38);
                }
                for (int i = _firstStreamToShow; i < _streams.Count; i++) {
                    Rectangle r = new Rectangle(20, (i - _firstStreamToShow) * 20 + 54, this.ClientRectangle.Width - 20, 20);

                    IStreamDrawer drawer = StreamInfoDrawerProvider.Get(this, _streams[i]);
                    drawer.Draw(_streams[i], g, r);
                }
                g.DrawLine(Pens.Gray, new Point(23, 0), new Point(23, this.ClientRectangle.Height));
            }
            g.Dispose();
            if (_streams != null) {
                // The vertical scroll is enabled when the rows need more than the height. At 294
                // pixels, 13 streams need 13 * 20 + 49 = 309 and enable it, while 12 need 289 and
                // do not.
                if (_streams.Count * 20 + 49 > this.ClientRectangle.Height) {
                    vScrollBar.Enabled = true;
                    return;
                }
            }
            vScrollBar.Enabled = false;
        }

        public void addTick(string type) {
            addTick(type, _currentTick);
        }

        /// <summary>
        /// Markers go in pairs. When the count is even, the new marker opens a pair whatever its
        /// type. When it is odd, the new marker closes the pair against the last one, and a pair in
        /// the wrong order is dropped without adding anything.
        /// </summary>
        public void addTick(string type, int index) {
            var tick = new StreamsTabTick(_ticks.Count, type, index);
            if (_ticks.Count == 0 || _ticks.Count % 2 == 0) {
                _ticks.Add(tick);
            } else {
                if (_ticks[_ticks.Count - 1].Type == "in") {
                    // After an "in" marker, only a later frame closes the pair. With "in" at 50, a
                    // marker at 30 is ignored and one at 80 gives the fragment 50 to 80, whatever
                    // type the new marker has.
                    if (tick.Index > _ticks[_ticks.Count - 1].Index) {
                        var fragment = new StreamFragment(_ticks[_ticks.Count - 1], tick);
                        // A pair is given only to checked streams. An out-first pair (below) is
                        // inserted before the out marker, so the list stays ordered in, out.
                        for (int i = 0; i < _streams.Count; i++) {
                            if (_cbs[i + 1].Checked) {
                                _streams[i].addFragment(fragment);
                            }
                        }
                        _ticks.Add(tick);
                    }
                } else {
                    // After an opening "out", only an earlier frame closes the pair, and the new
                    // marker becomes the fragment's start.
                    if (tick.Index < _ticks[_ticks.Count - 1].Index) {
                        var fragment = new StreamFragment(tick, _ticks[_ticks.Count - 1]);
                        for (int i = 0; i < _streams.Count; i++) {
                            if (_cbs[i + 1].Checked) {
                                _streams[i].addFragment(fragment);
                            }
                        }
                        _ticks.Insert(_ticks.Count - 1, tick);
                    }
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Clears the fragments of every stream, not only the checked ones, along with all markers.
        /// </summary>
        public void deleteTicks() {
            for (int i = 0; i < _streams.Count; i++) {
                _streams[i].removeFragments();
            }
            _ticks.Clear();
            this.Invalidate();
        }

        /// <summary>
        /// Draws the cached background, then the overlays, so overlays never enter the cache.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            e.Graphics.DrawImage(_streamsImage, 0, 0);
            if (_streams != null && _streams.Count > 0) {
                int tickPos = 120 + _currentTick - _showStreamsFromIndex;
                // The cursor is drawn only when it is not left of the frame axis.
                if (tickPos >= 120) {
                    e.Graphics.FillRectangle(Brushes.DarkGray, tickPos - 6, 20, 12, 24);
                    e.Graphics.DrawLine(Pens.Red, new Point(tickPos, 44), new Point(tickPos, _streams.Count * 20 + 50));
                    // Interpolates wall-clock time linearly over the first stream's frames. With
                    // 10:00:00 to 10:10:00 over 600 frames, each frame is one second, so cursor 90
                    // shows 10:01:30.
                    DateTime timeStamp = new DateTime(_startTime.Ticks + _currentTick * ((_endTime.Ticks - _startTime.Ticks) / _streams[0].Frames.Count));
                    String time = (timeStamp.Hour < 10 ? "0" : "") + timeStamp.Hour + ":" +
                                  (timeStamp.Minute < 10 ? "0" : "") + timeStamp.Minute + ":" +
                                  (timeStamp.Second < 10 ? "0" : "") + timeStamp.Second;
                    e.Graphics.DrawString(time, DefaultFont, Brushes.LightBlue, new PointF(tickPos - 23, 5));
                }

                for (int i = 0; i < _streams.Count; i++) {
                    // The hover row and the selected row get different tints, and a row that is
                    // both is drawn as selected.
                    if (i == _highlightStream && i != _selectedStream) {
                        Brush b = new SolidBrush(Color.FromArgb(64, 128, 128, 255));
                        e.Graphics.FillRectangle(b, 0, i * 20 + 53, this.ClientRectangle.Width, 20);
                    } else if (i == _selectedStream && i - _firstStreamToShow >= 0) {
                        Brush b = new SolidBrush(Color.FromArgb(128, 0, 0, 128));
                        e.Graphics.FillRectangle(b, 0, (i - _firstStreamToShow) * 20 + 53, this.ClientRectangle.Width, 20);
                    }
                }

                for (int i = 0; i < _ticks.Count; i++) {
                    if (_ticks[i].Type == "in") {
                        int x = 120 + _ticks[i].Index - _showStreamsFromIndex;
                        Point[] inTriangle = new Point[] { 
                      new Point(x - 6, 40),
                      new Point(x, 52),
                      new Point(x + 6, 40)};
                        e.Graphics.FillPolygon(Brushes.DarkGreen, inTriangle);
                        // An "in" followed directly by an "out" shades the span between them
                        // across all rows, which marks the fragment.
                        if (i + 1 < _ticks.Count && _ticks[i + 1].Type == "out") {
                            int xout = 120 + _ticks[i + 1].Index - _showStreamsFromIndex;
                            Brush b = new SolidBrush(Color.FromArgb(128, 128, 128, 128));
                            e.Graphics.FillRectangle(b, x, 52, xout - x, 20 * _streams.Count + 5);
                        }
                    } else if (_ticks[i].Type == "out") {
                        int x = 120 + _ticks[i].Index - _showStreamsFromIndex;
                        Point[] outTriangle = new Point[] { 
                      new Point(x - 6, 40),
                      new Point(x, 52),
                      new Point(x + 6, 40)};
                        e.Graphics.FillPolygon(Brushes.DarkRed, outTriangle);
                    }
                }

                // A dragged marker is drawn last in yellow, over its normal color.
                if (_selectedTick != null) {
                    int x = 120 + _selectedTick.Index - _showStreamsFromIndex;
                    Point[] selectedTriangle = new Point[] { 
                    new Point(x - 6, 40),
                      new Point(x, 52),
                      new Point(x + 6, 40)};
                    e.Graphics.FillPolygon(Brushes.Yellow, selectedTriangle);
                }
            }
        }

        #endregion

        #region Methods

        public IStreamInfo getSelectedStream() {
            if (_streams != null && _selectedStream >= 0 && _selectedStream < _streams.Count) {
                return _streams[_selectedStream];
            } else {
                return null;
            }
        }

        public List<IStreamInfo> getStreams() {
            return _streams;
        }

        public void switchPlayMode(bool isInPlayMode) {
            _isInPlayMode = isInPlayMode;
        }

        /// <summary>
        /// Maps checked boxes to streams through the i + 1 offset and leaves the all-box out.
        /// </summary>
        public List<IStreamInfo> getSelectedStreams() {
            List<IStreamInfo> checkedStreams = new List<IStreamInfo>();
            for (int i = 0; i < _streams.Count; i++) {
                if (_cbs[i + 1].Checked) {
                    checkedStreams.Add(_streams[i]);
                }
            }
            return checkedStreams;
        }

        /// <summary>
        /// Replaces the checked set. Names in ids select streams, and numbers in idxs match either
        /// a stream's Index or a name equal to the number as text, so 3 matches Index 3 or name
        /// "3".
        /// </summary>
        public void selectStreams(List<int> idxs, List<String> ids) {
            if (_cbs == null || _streams == null) {
                return;
            }
            // Unchecking the all-box also runs cbAll_CheckedChanged, and each change raises
            // CheckedStreamsChanged.
            for (int i = 0; i < _cbs.Count; i++) {
                _cbs[i].Checked = false;
            }
            for (int i = 0; i < ids.Count; i++) {
                for (int j = 0; j < _streams.Count; j++) {
                    if (_streams[j].Name == ids[i]) {
                        _cbs[j + 1].Checked = true;
                    }
                }
            }
            for (int i = 0; i < idxs.Count; i++) {
                for (int j = 0; j < _streams.Count; j++) {
                    if (_streams[j].Index == idxs[i] || _streams[j].Name == ("" + idxs[i])) {
                        _cbs[j + 1].Checked = true;
                    }
                }
            }
        }

        public int getSelectedStreamIndex() {
            if (_selectedStream >= 0 && _selectedStream < _streams.Count) {
                return _selectedStream;
            }
            return -1;
        }

        public void setSelectedStreamIndex(int index) {
            if (index >= 0 && index < _streams.Count) {
                _selectedStream = index;
                this.Invalidate();
            }

        }

        public void aSizeChangeOccured() {
            createStreamsImage();
        }

        private void hScrollBar_Scroll(object sender, ScrollEventArgs e) {
            // The scroll value is read as a percentage of the frame range. With a maximum of 1000
            // and a value of 25, the left edge becomes frame 250. The ValueChanged handler below
            // repeats this for programmatic changes.
            _showStreamsFromIndex = ((int)_upDownFrameIndex.Maximum * hScrollBar.Value) / 100;
            createStreamsImage();
            this.Invalidate();
        }

        private void hScrollBar_ValueChanged(object sender, EventArgs e) {
            _showStreamsFromIndex = ((int)_upDownFrameIndex.Maximum * hScrollBar.Value) / 100;
            createStreamsImage();
            this.Invalidate();
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e) {
            int previousFirstStreamToShow = _firstStreamToShow;
            // Maps the scroll value proportionally to a top stream. With 20 streams, a value of 50
            // and a maximum of 100, the top row shows stream 10. The boxes move and the cache is
            // rebuilt only when that stream changes.
            _firstStreamToShow = (_streams.Count * vScrollBar.Value) / (vScrollBar.Maximum);
            if (previousFirstStreamToShow != _firstStreamToShow) {
                for (int i = 1; i < _cbs.Count; i++) {
                    if (i - 1 - _firstStreamToShow >= 0) {
                        _cbs[i].Location = new Point(5, (i - 1 - _firstStreamToShow) * 20 + 54);
                    } else {
                        _cbs[i].Location = new Point(5, -100);
                    }
                }
                createStreamsImage();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Doubles from 1 to 2, 4, 8 and stops at 16, because the check runs before doubling.
        /// ZoomOut halves from 1 down to 0.0625 the same way.
        /// </summary>
        public void ZoomIn() {
            if (_zoomfactor < 10) {
                _zoomfactor *= 2;
            }
        }

        public void ZoomOut() {
            if (_zoomfactor > 0.1) {
                _zoomfactor /= 2;
            }
        }

        /// <summary>
        /// These step methods move the checked streams' StartFrom by 1 or by 1000 frames.
        /// </summary>
        public void goOneFrameLeft() {
            moveStreams(-1);
        }

        public void goOneFrameRight() {
            moveStreams(1);
        }

        public void goFarLeft() {
            moveStreams(-1000);
        }

        public void goFarRight() {
            moveStreams(1000);
        }

        /// <summary>
        /// Puts every stream back at timeline frame 0, checked or not.
        /// </summary>
        public void removeFrameOffsets() {
            for (int i = 0; i < _streams.Count; i++) {
                _streams[i].StartFrom = 0;
            }
            createStreamsImage();
            this.Invalidate();
        }

        public void repaintAll() {
            createStreamsImage();
            this.Invalidate();
        }

        #endregion
    }
}
