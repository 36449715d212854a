/*
 * Runs the main window of a viewer and exporter for multi-stream recordings. It opens recording
 * folders one after another, joins their frames into one global frame index, builds a per-stream
 * presence timeline, and plays, saves, imports, exports or stitches the result. A 40 ms WinForms
 * timer drives a state machine kept in _state under _stateLock: menu handlers and workers only
 * request a state, and each tick moves it at most one step, starting the BackgroundWorkers that
 * load recordings, build stream bars, import and save. GotoFrame maps the global index to a
 * recording and a local frame, updates map, timeline and audio, and hands image decoding to
 * _contentsWorker.
 */
using AutoUpdaterDotNET;
using GeoAPI.Geometries;
using GMap.NET.WindowsForms;
using Telviren.DataTypes;
using Telviren.DataTypes.Events;
using Telviren.Import.Cyclomedia;
using Telviren.Import.Ladybug;
using Telviren.Interfaces;
using Telviren.Interfaces.Events;
using Telviren.Interfaces.StreamInfoUpdates;
using Telviren.MovieMaker.Core.Import;
using Telviren.MovieMaker.CommandLine;
using Telviren.MovieMaker.Core;
using Telviren.MovieMaker.Scripts;
using Telviren.MovieMaker.Streams;
using Telviren.MovieMaker.Utils;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Data.IO.CameraPosePath;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.GIS;
using Telviren.SDK.GUI.Controls;
using Telviren.SDK.Window;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MovieMaker.Properties;
using OpenTK;
using Telviren.SDK.Views.Window;

using StreamInfo = MovieMaker.StreamInfo;
using Import = Telviren.MovieMaker.Core.Import;
using Recording = Telviren.SDK.Data.Entities.Recording;

namespace MovieMaker
{
    public partial class MainForm : Form, IMainForm, IApplication
    {
        #region Fields

        //Context to play the audio: e.g. to play, stop playing audio etc.
        private AudioDecoder _audioDecoder;
        /// <summary>
        /// When true, GotoFrame skips feeding the audio decoder; toolStripAudioMute_Click flips it
        /// and swaps the button image.
        /// </summary>
        private bool _audioMuted;

        // Offscreen window that is also used by this class to make OpenGL calls.
        private readonly CameraOffScreenWindow _offScreenWindow = new CameraOffScreenWindow(System.Drawing.Size.Empty);

        // One shared context provider.
        private FrameContentsProvider _contentsProvider = new FrameContentsProvider();

        // Operation class for context providers.
        private ExportWorker _export;

        //context to get the frames from the recording. Uploading the images to the frameviewer will happen here
        private BackgroundWorker _contentsWorker = new BackgroundWorker();

        /// <summary>
        /// Runs createStreamBars off the UI thread once all queued recordings are loaded; its
        /// completion handler fills the timeline and enables the buttons.
        /// </summary>
        private BackgroundWorker _createStreamBarsWorker = new BackgroundWorker();

        /// <summary>
        /// Global frame position across all open recordings joined end to end, not an index into a
        /// single recording; GotoFrame clamps it and gotoFrameByWorker reads it to pick images.
        /// </summary>
        private int _frameIndex;

        // Huginsettings
        private String _huginDir;
        /// <summary>
        /// Hugin settings read by _export_snapshotDone when it builds a project; nothing in this
        /// class assigns these three fields.
        /// </summary>
        private int _huginHFOV;
        private String _huginType;

        /// <summary>
        /// Runs the chosen import method on a background thread; RunImportMethod gives it an
        /// ImportJob and shows a modal progress window until it completes.
        /// </summary>
        private BackgroundWorker _importWorker = new BackgroundWorker();

        // Holds the information that is needed to create information we need for each stream.
        private List<IStreamInfo> _infos = new List<IStreamInfo>();

        /// <summary>
        /// Tracks whether mapTab or frameViewerControl1 currently fills splitContainer2.Panel2, so
        /// ShowMapTab swaps the controls only when the state really changes.
        /// </summary>
        private bool _mapTabIsShowing;

        /// <summary>
        /// Loads one recording per run; StateOpeningRecording starts it and
        /// StateWorkerIsOpeningRecording waits for it before the next recording is queued.
        /// </summary>
        private BackgroundWorker _openRecordingWorker = new BackgroundWorker();

        /// <summary>
        /// Read by StateReady on every timer tick; while true the tick advances one step through
        /// gotoNextFrame.
        /// </summary>
        private bool _playing;
        /// <summary>
        /// True lets GotoFrame move on even while the previous frame is still decoding, so slow
        /// decoding drops frames; false makes playback wait for each frame to be shown.
        /// </summary>
        private bool _playRealTime = true;
        /// <summary>
        /// Starts at -1 so the first GotoFrame(0) is not taken for a repeat of the frame already
        /// shown.
        /// </summary>
        private int _previousFrameIndex = -1;
        /// <summary>
        /// Position of the last frame shown; gotoNextFrame measures the skip distance from here, so
        /// it must be updated every time a frame is displayed.
        /// </summary>
        private GeoAPI.Geometries.Coordinate _previousCoordinate;

        /// <summary>
        /// Set once the updater has answered, so the update buttons are examined only on the first
        /// tick after that.
        /// </summary>
        private bool _programUpdateCheckReady;

        /// <summary>
        /// The recording loaded most recently; it is also used for the stitch folder, repair and
        /// setup lookups, so those act on the last opened recording, not on all of them.
        /// </summary>
        private Recording _recording;

        // Holds the index of the Recording in _recordingInfos that we want to open.
        private int _recordingIndex = -1;

        // Meta-info for this._recording.
        private string _recordingInfo = "";

        // List of opened recordings.
        private List<DirectoryInfo> _recordingInfos = new List<DirectoryInfo>();
        /// <summary>
        /// Folders produced by an import; filled by importLoader_ImportCompleted and opened one by
        /// one when the import worker completes.
        /// </summary>
        private List<DirectoryInfo> _importedRecordings = new List<DirectoryInfo>();

        /// <summary>
        /// Open recordings in opening order; their frame counts laid end to end define the global
        /// frame index used throughout the class.
        /// </summary>
        private List<Recording> _recordings = new List<Recording>();

        // Holds the path where we want to save this._recording.
        private string _saveRecordingAs = "";

        // Saves the information of this._recording to a new location.
        private BackgroundWorker _saveRecordingWorker = new BackgroundWorker();

        /// <summary>
        /// Folder of the recording being opened; StateOpeningRecording sets it before the worker
        /// starts, and later code uses it for setup files and directory streams.
        /// </summary>
        private string _selectedPath = "";
        /// <summary>
        /// Minimum distance in meters between frames shown during playback; zero or less means
        /// every frame is played.
        /// </summary>
        private double _skipEveryXMeter;
        /// <summary>
        /// Current state of the timer-driven state machine; written only under _stateLock, by
        /// RequestState or by UpdateTimer.
        /// </summary>
        private ProgramState _state;
        /// <summary>
        /// Guards _state so that requests from worker threads and the UI timer do not interleave.
        /// </summary>
        private object _stateLock = new object();

        /// <summary>
        /// Builds the stream info of the selected directory
        /// </summary>
        private IStreamInfoBuilder _streamInfoBuilder;

        /// <summary>
        /// WinForms timer created in MainForm_Load; its Tick runs UpdateTimer on the UI thread, and
        /// StateDisposing stops and releases it.
        /// </summary>
        private System.Windows.Forms.Timer _timer;

        /// <summary>
        /// UpdateTimer runs its body only when it can take this lock without waiting.
        /// </summary>
        private object _timerLock = new object();
        /// <summary>
        /// Measured milliseconds per frame from CalculateTimerInterval; ExportWorker receives 1000
        /// divided by this as frames per second, so 40 gives 25.
        /// </summary>
        private int _frameIntervalMs;
        /// <summary>
        /// Play/edit mode of the streams timeline; createForms passes it on, so a newly built
        /// timeline starts in the mode last chosen.
        /// </summary>
        private bool _toolSwitchOn;
        /// <summary>
        /// Sum of frame counts of all open recordings; GotoFrame clamps to _totalFrames - 1 and
        /// breadcrumbs use it to number frames globally.
        /// </summary>
        private int _totalFrames;

        private FrameViewerControl frameViewerControl1;
        private MapTab mapTab;
        private SettingsMemory mem;
        private ProgressWindow progressWindow;
        private StreamsTab streamsTab;

        #endregion

        /// <summary>
        /// Builds the form, the stream tool strip and the state-change wiring, then runs the
        /// command line parser last so its commands find the form set up.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            AutoScaleMode = AutoScaleMode.Dpi;

            // The builder must exist before SetupToolStripitems, which asks it for the stream tool
            // strip groups.
            _streamInfoBuilder = new StreamInfoBuilder(this);

            // Adds the builder's tool strip groups now; ToggleStreamToolStripItems later enables
            // them per selected stream.
            SetupToolStripitems();

			// Closing is routed through the state machine: the handler cancels the close and
			// requests DISPOSING instead.
			FormClosing += MainForm_FormClosing;
			ProgramStateChanged += MainForm_ProgramStateChanged;

			// Setup the autoupdater
			AutoUpdater.Start(@"https://updates.example/software/update/update.xml", false);
		    // Popups are on by default; the command line parser runs after this line and gets this
		    // form as its target.
		    AllowPopup = true;

            var parser=new CommandLine(this,this,this);
            parser.Execute();
        }

        #region Events

        public event Telviren.Interfaces.FieldOfViewChangedEventHandler FieldOfViewChanged;

        public event Telviren.Interfaces.FrameChangedEventHandler FrameChanged;

        public event Telviren.Interfaces.ProgramStateChangedEventHandler ProgramStateChanged;

        public event Telviren.Interfaces.ViewDirectionChangedEventHandler ViewDirectionChanged;

        #endregion

        #region Properties

        public bool AllowPopup { get; set; }

        /// <summary>
        /// Lists only plugin import methods; the two converter entries exist only in the menu
        /// handler's own list.
        /// </summary>
        public List<Telviren.Interfaces.IImportMethod> ImportMethods
        {
            get { return PluginsManager.Instance.ImportPlugins.SelectMany(x => x.GetImportMethods()).ToList(); }
        }

        /// <summary>
        /// Projected on each enumeration, so it follows later changes to _recordings.
        /// </summary>
        public IEnumerable<IRecordingInfo> RecordingInfo
        {
            get
            {
                return _recordings.Select(x => x.RecordingInfo);
            }
        }

        public int TotalFrames
        {
            get { return _totalFrames; }
        }



        #endregion

        #region Methods

        /// <summary>
        /// Marshals to the viewer's thread first when needed, then docks and resizes the viewer in
        /// panoramic mode.
        /// </summary>
        public void ChangeView(RenderMode mode, Size s, DockStyle dock)
        {
            if (frameViewerControl1.InvokeRequired)
            {
                frameViewerControl1.Invoke(new MethodInvoker(() => ChangeView(mode, s, dock)));
                return;
            }

            frameViewerControl1.SetRenderMode(RenderMode.Panoramic);
            frameViewerControl1.Dock = dock;
            frameViewerControl1.Size = s;
        }

        /// <summary>
        /// Only requests DISPOSING; the actual teardown happens on a later timer tick in
        /// StateDisposing.
        /// </summary>
        public void Exit()
        {
            RequestState(ProgramState.DISPOSING);
        }

        public CameraServerConfiguration getCameraConfiguration()
        {
            return (CameraServerConfiguration)frameViewerControl1.CameraServerConfiguration;
        }

        /// <summary>
        /// Walks the running sum of frame counts and returns the first recording whose end lies
        /// past the index. With recordings of 100 and 50 frames, index 120 gives totals 100 and
        /// then 150, so recording 1; any index of 150 or more returns -1.
        /// </summary>
        public int getRecordingIndex(int frameIndex) // the frameindex parameter is the global index for all recordings together
        {
            var total = 0;

            for (int i = 0; i < _recordings.Count; i++)
            {
                total += _recordings[i].Frames.Count;

                // Strictly greater, because the global index is zero based: index 100 with a first
                // recording of 100 frames belongs to the second recording.
                if (total > frameIndex)
                {
                    return i;
                }
            }

            return -1;
        }

        public RenderMode GetRenderMode()
        {
            return frameViewerControl1.GetRenderMode();
        }

        // Refresh the current frame in in the viewer frame.
        public void RefreshFrame()
        {
            // A busy worker already decodes at the current _frameIndex, so no second run is
            // started.
            if (!_contentsWorker.IsBusy)
            {
                _contentsWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Central frame navigation: clamps the global index, finds the recording and the local
        /// frame, starts decoding, and updates the timeline, listeners, map, audio and the distance
        /// reference.
        /// </summary>
        public void GotoFrame(int frameNr)
        {
            // In every-frame mode a frame still decoding blocks the move, so playback waits rather
            // than skipping frames.
            if (_contentsWorker.IsBusy && !_playRealTime)
                return;
            _frameIndex = frameNr;
            // Repeating the shown index does nothing, which also keeps the end-of-recording pause
            // from being reached again.
            if (_frameIndex == _previousFrameIndex)
                return;
            if (_recording != null)
            {
                // Negative indexes from fast or single back clamp to the first frame.
                if (_frameIndex <= 0)
                {
                    _frameIndex = 0; //the last stream can be longer then the first stream set frameindex to zero
                }
                else if (_frameIndex >= _totalFrames - 1)
                {
                    _frameIndex = _totalFrames - 1; //beginning of last recording gotoNextframe gives an error, set _frameindex to the last frame of the last recording
                    // Reaching the last frame stops playback, so StateReady stops calling
                    // gotoNextFrame.
                    this.pause();
                }
                // Converts the global index to a local one by subtracting the frame counts of
                // earlier recordings: with recordings of 100 and 50 frames, global 120 becomes
                // recording 1, frame 20.
                var recordingIndex = getRecordingIndex(_frameIndex);
                var frameIndex = _frameIndex;
                for (int i = 0; i < recordingIndex; i++)
                {
                    frameIndex -= _recordings[i].Frames.Count;
                }
                // Recorded before decoding starts, so a second request for the same index returns
                // early.
                _previousFrameIndex = _frameIndex;

                // gotoFrameByWorker reads _frameIndex when it runs, so a busy worker is not
                // restarted; the next refresh shows the latest index.
                if (!_contentsWorker.IsBusy)
                {
                    _contentsWorker.RunWorkerAsync();
                }

                streamsTab.setTickValue(_frameIndex);
                OnFrameChanged(new FrameChangedEventArgs(_frameIndex, frameIndex));

                // Latitude and longitude come from the local frame of the resolved recording,
                // which is why the subtraction above must match getRecordingIndex.
                var gpsLatitude = _recordings[recordingIndex].Frames[frameIndex].Latitude;
                var gpsLongitude = _recordings[recordingIndex].Frames[frameIndex].Longitude;
                mapTab.SetCurrentPosition(gpsLatitude, gpsLongitude);

                // The decoder receives the global index, not the local one.
                if (_audioDecoder != null && _audioMuted == false)
                    _audioDecoder.Decode(_frameIndex);

	            // Stored as longitude then latitude, the same order gotoNextFrame uses, so
	            // distances compare like with like.
	            _previousCoordinate = new Coordinate(_recordings[recordingIndex].Frames[frameIndex].Longitude,
		            _recordings[recordingIndex].Frames[frameIndex].Latitude);
            }
        }

        /// <summary>
        /// Runs on _contentsWorker's thread: it collects the images of every image stream at
        /// _frameIndex and uploads them in one batch to the viewer.
        /// </summary>
        public void gotoFrameByWorker()
        {
            List<IFrameImage> images = new List<IFrameImage>();
            // Only image streams are asked here; audio streams are handled by the AudioDecoder in
            // GotoFrame.
            for (int i=0; i < _infos.Count; i++)
            {
                if (_infos[i].IsImage)
                {
                    images.AddRange(_infos[i].GetImages(_contentsProvider, _recordings, _frameIndex));
                }
            }
                    
            // The viewer may already be gone, since closeRecording disposes it and sets it to
            // null.
            if (frameViewerControl1 != null)
            {
                frameViewerControl1.UploadImages(images, true);
            }
            
        }
        
        /// <summary>
        /// Picks the next frame to show: one step forward, or, when a minimum distance is set, the
        /// first later frame at least that far from the last shown position.
        /// </summary>
        public void gotoNextFrame()
        {
            // _frameIndex runs over all open recordings; GotoFrame moves it when it shows the frame.
            var next = _frameIndex;
            // Same global-to-local mapping as GotoFrame, written as a sum over the recordings
            // before the one that holds the index.
            Func<int, Coordinate> coordinateAt = index =>
            {
                var recordingIndex = getRecordingIndex(index);
                var frame = _recordings[recordingIndex].Frames[index - _recordings.Take(recordingIndex).Sum(x => x.Frames.Count)];
                return new Coordinate(frame.Longitude, frame.Latitude);
            };
            // Starts at the current frame, whose distance to _previousCoordinate is normally zero,
            // so the loop below steps forward at least once.
            Coordinate coordinateNew = coordinateAt(next);

            if (_skipEveryXMeter > 0)
            {
                // With a 10 m setting and frames about 3 m apart, distances 3, 6, 9 and 12 are
                // seen, so playback jumps four frames at a time.
                while (WGS84Utilities.DistanceBetweenPointsInMeters(coordinateNew, _previousCoordinate) < _skipEveryXMeter)
                {
                    next++;
                    // Stops at the last frame instead of running past it; GotoFrame then pauses
                    // playback there.
                    if (next >= _totalFrames)
                    {
                        next = _totalFrames - 1;
                        break;
                    }
                    coordinateNew = coordinateAt(next);
                }

            }
            else
            {
                // Without a distance setting every frame is played, one per timer tick.
                next++;
            }

            // GotoFrame does the clamping, the display and the pause at the end.
            GotoFrame(next);
        }

        /// <summary>
        /// Reads the global frame number back from the marker's tooltip text; markers whose text is
        /// not a number are ignored.
        /// </summary>
        public void mapTab_clickedMarker(object sender, EventArgs e)
        {
            var marker = (GMapMarker)sender;
            if (marker != null && _recordings.Count != 0)
            {
                var f = 0;
                var success = int.TryParse(marker.ToolTipText, out f);
                if (success)
                {
                    GotoFrame(f);
                }
            }
        }

        public void OnFrameChanged(IFrameChangedEventArgs args)
        {
            if (FrameChanged != null)
            {
                FrameChanged(this, args);
            }
        }

        // Opens a recording from disk.
        public void OpenRecording(DirectoryInfo directory)
        {
            if (directory.Exists) //double click may result in empty ("") Filename when the double click is to fast
            {
                // Only the folder is queued here; the next timer ticks open it through
                // OPEN_RECORDINGS, so several calls in a row queue several recordings.
                if (DirectoryUtil.ContainsRecording(directory))
                {
                    // Add this recording to _recordingInfos and set the state to OpenRecordings
                    // this tells the program to open up all the recordings in _recordingInfos
                    _recordingInfos.Add(directory);
                    // A request, not an immediate state change: any state set earlier is simply
                    // replaced.
                    RequestState(ProgramState.OPEN_RECORDINGS);
                }
                else
                {
                    MessageBox.Show(this, "The selected folder is not a valid Telviren Recording (" + directory.FullName + ")", "Not a Recording", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

		/// <summary>
		/// Marshals to the UI thread, then shows a modal progress window while the import runs on
		/// _importWorker.
		/// </summary>
		public void RunImportMethod(IImportMethod method)
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() => RunImportMethod(method)));
				return;
			}
			// Cleared so an import method that raises no completion event opens no old folders.
			_importedRecordings.Clear();

			// Both Cancelled and FormClosed cancel the worker; on a normal close the worker has
			// already finished, and the next RunWorkerAsync clears the pending flag.
			progressWindow = new ProgressWindow(false);
			progressWindow.Cancelled += progressWindow_Cancelled;
			progressWindow.FormClosed += progressWindow_FormClosed;
            
			// Cancellation must be allowed before CancelAsync is called from the progress window
			// handlers.
			this._importWorker.WorkerSupportsCancellation = true;
            this._importWorker.RunWorkerAsync(new ImportJob(){Method=method,ProgressWindow = this.progressWindow});
			// Modal: it returns only after _importWorker_RunWorkerCompleted closes the window, or
			// the user closes it.
			progressWindow.ShowDialog();
		}

        public Bitmap Screenshot()
        {
            return frameViewerControl1.ScreenShot();
        }

        public void SetFieldOfView(double fov)
        {
            frameViewerControl1.SetFieldOfView(fov);
        }

        /// <summary>
        /// Same setting as the interval text box; zero or less means every frame is played.
        /// </summary>
        public void setIntervalInMeters(double meters)
        {
            _skipEveryXMeter = meters;
        }

        /// <summary>
        /// Re-invokes itself on the UI thread when called from a worker, then sets the status text.
        /// </summary>
        public void SetSatusMessage(string s)
        {
            if (InvokeRequired)
            {
                var d = new SetTextCallback(SetSatusMessage);
                Invoke(d, new object[] { s });
                return;
            }
            toolStripStatusLabel.Text = s;
        }

        public void SetViewDirection(float roll, float pitch, float yaw)
        {
            frameViewerControl1.SetViewDirection(yaw, pitch);
        }

        // Gets called to check the program state and to update the GUI when necessary.
        public void UpdateTimer(object o, EventArgs e)
        {
            // The whole tick is skipped when the lock cannot be taken at once.
            if (Monitor.TryEnter(_timerLock))
            {
                try
                {
                    // lockTaken tells the finally block whether Monitor.Enter really took the
                    // lock, so Exit is never called without it.
                    bool lockTaken = false;
                    ProgramState desiredState;
                    bool stateHasChanged;

                    try
                    {
                        // Each state handler runs under the state lock, including handlers that
                        // show modal dialogs, so requests from other threads wait until the
                        // handler returns.
                        Monitor.Enter(_stateLock, ref lockTaken);
                        // By default the state stays unchanged; only the handled cases below
                        // compute a new one.
                        desiredState = _state;
                        switch (_state)
                        {
                            case ProgramState.READY:
                                desiredState = StateReady();
                                break;
                            case ProgramState.OPENING_RECORDING:
                                desiredState = StateOpeningRecording();
                                break;
                            case ProgramState.OPEN_RECORDINGS:
                                desiredState = StateOpenRecordings();
                                break;
                            case ProgramState.OPEN_RECORDINGS_READY:
                                desiredState = StateOpenRecordingsReady();
                                break;
                            case ProgramState.WORKER_IS_OPENING_RECORDING:
                                desiredState = StateWorkerIsOpeningRecording();
                                break;
                            case ProgramState.WORKER_IS_CLOSING_RECORDING:
                                desiredState = StateWorkerIsClosingRecording();
                                break;
                            case ProgramState.DISPOSING:
                                desiredState = StateDisposing();
                                break;
                            // WORKER_IS_IMPORTING has no case, so the state then stays put until
                            // the import's completion handler requests another.
                            case ProgramState.WORKER_IMPORT:
                                desiredState = ProgramState.WORKER_IS_IMPORTING;
                                break;
                            // After an import the machine rests in READY; OpenRecording calls from
                            // the completion handler replace it right away with OPEN_RECORDINGS.
                            case ProgramState.WORKER_IMPORT_READY:
                                desiredState = ProgramState.READY;
                                break;
                            default:
                                break;
                        }
                        
                        // Listeners hear only real changes, once per tick, and while the state
                        // lock is still held.
                        stateHasChanged = _state != desiredState;
                        _state = desiredState;

                        // The DISPOSED case reaches MainForm_ProgramStateChanged here, which
                        // disposes the workers and closes the form.
                        if (stateHasChanged)
                            OnProgramStateChanged(_state);
                    }
                    finally
                    {
                        if (lockTaken)
                            Monitor.Exit(_stateLock);
                    }

                    // Checked each tick until the updater reports ready; after that the flag stops
                    // further checks, so the buttons are shown at most once.
                    if (!_programUpdateCheckReady && AutoUpdater.CheckIsReady)
                    {
                        _programUpdateCheckReady = true;

                        if (AutoUpdater.UpdateIsAvailable)
                        {
                            toolStripButtonUpdate.Enabled = true;
                            toolStripButtonUpdate.Visible = true;

                            updateToolStripMenuItem.Enabled = true;
                            updateToolStripMenuItem.Visible = true;
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(_timerLock);
                }
            }
        }

        #region Worker methods

        protected override void CreateHandle()
        {
            base.CreateHandle();

			// Create an offscreen window to make the program do OpenGL calls in...
            try
            {
                // The offscreen GL window is bound to the form's handle, so it is created only
                // after the base handle exists.
                _offScreenWindow.CreateHandle(Handle);
            }
            catch (InvalidCastException)
            {
                // OpenTK makes the SDK's GL contexts for Win32 windows only; elsewhere the window has none.
            }
        }

        /// <summary>
        /// Disposes the offscreen window before the form's own handle goes.
        /// </summary>
        protected override void DestroyHandle()
        {
			// And destroy it when everything is finished.
            _offScreenWindow.Dispose();

            // Continue with the standard form closing stuff.
            base.DestroyHandle();
        }

        /// <summary>
        /// Runs on the worker thread, so gotoFrameByWorker must not touch controls other than
        /// through the viewer upload.
        /// </summary>
        private void _contentsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            gotoFrameByWorker();
        }

        private void _createStreamBarsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            createStreamBars();
        }

        private void _createStreamBarsWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            toolStripStatusLabel.Text = "Loading: " + e.ProgressPercentage;
        }

        /// <summary>
        /// Runs on the UI thread after createStreamBars; it gives the timeline a time span, creates
        /// the audio decoder and shows frame 0.
        /// </summary>
        private void _createStreamBarsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Sums each recording's own duration, last stamp minus first, so gaps between
            // recordings are left out. Recordings of 10 and 5 minutes give a 15-minute timeline
            // that starts at the first stamp of the first recording.
            long addDuration = 0;
            for (var i = 0; i < _recordings.Count; i++)//calculate total recordingslength for visual effect 
            {
                // Recordings with one frame or none add no duration.
                if (_recordings[i].Frames.Count > 1)
                {
                    addDuration += (_recordings[i].Frames[_recordings[i].Frames.Count - 1].Stamp.Ticks -
                                    _recordings[i].Frames[0].Stamp.Ticks);
                }
            }

            // Only the first recording is checked; its first stamp anchors the timeline.
            if (_recordings[0].Frames.Any())
            {
                var start = _recordings[0].Frames[0].Stamp; //start time of the recordings
                // End time is the first stamp plus the summed durations, not the stamp of the last
                // recording's last frame.
                var end = new DateTime(start.Ticks + addDuration); //platform for the streams
                streamsTab.addStreams(_infos, start, end); //add the streambars to the streamsTab
                enableButtons(true);
                // Only the first non-image stream gets a decoder; later audio streams are played
                // through PlayAudio when checked.
                for (int i = 0; i < _infos.Count; i++)
                {
                    if (!_infos[i].IsImage)
                    {
                        _audioDecoder = new AudioDecoder(_infos[i], _recordings, _contentsProvider);
                        break; //only one audiodecoder per context
                    }
                }
                // Shows the first frame once the timeline and buttons are ready.
                this.GotoFrame(0);
            }
            else
            {
                // Buttons stay disabled and no frame is shown, so the session cannot be played.
                toolStripStatusLabel.Text = "This first recording is invalid, this leads to an invalid session.";
                return;
            }

            toolStripStatusLabel.Text = "Ready.";
        }

        private void _export_exportDone(object sender, RunWorkerCompletedEventArgs e)
        {
            enableButtons(true);
            toolStripStatusLabel.Text = string.Empty;
        }

        private void _export_exportProgress(object sender, ProgressChangedEventArgs e)
        {
            toolStripStatusLabel.Text = "Exporting... Percent done: " + e.ProgressPercentage + "%";
        }

        /// <summary>
        /// Builds a stitching project in the recording's stitch folder from the stored settings and
        /// shows result.jpg from there.
        /// </summary>
        private void _export_snapshotDone(object sender, RunWorkerCompletedEventArgs e)
        {
            String recPath = _recording.RecordingInfo.Path;
            String outputDir = recPath + "\\stitch";

            HuginUtils.createHuginProject(_huginDir, outputDir, _huginHFOV, _huginType);

            HuginResultForm resultForm = new HuginResultForm();
            resultForm.Show();
            resultForm.setImage(outputDir, "result.jpg");
        }

        private void _export_snapshotProgress(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the import worker thread; the converters and plugin methods do their work inside
        /// job.Method.Run.
        /// </summary>
        private void _importWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Moves the state machine aside, so a playing session stops advancing frames during
            // the import.
            RequestState(ProgramState.WORKER_IMPORT);
			ImportJob job = (ImportJob)e.Argument;

			var context = new Import.ImportMethodContext();
			
			// Context progress goes straight to the window from this thread; converter progress
			// goes through ReportProgress and _importWorker_ProgressChanged instead.
			context.ProgressChanged += (s, a) => job.ProgressWindow.Progress(a.ProgressPercentage);
			// A converter import writes a new recording and raises ImportCompleted from inside
			// this call, which fills _importedRecordings before the completion handler runs.
			job.Method.Run(context);
        }

        private void _importWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressWindow.Progress(e.ProgressPercentage);
        }

        /// <summary>
        /// Runs on the UI thread: it returns the state machine to READY, closes the window, then
        /// queues every imported folder for opening.
        /// </summary>
        private void _importWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Requested before OpenRecording, so the OPEN_RECORDINGS requests below replace it.
            RequestState(ProgramState.WORKER_IMPORT_READY);
            progressWindow.CloseWindow();
            progressWindow = null;

			// OpenRecording checks each folder and shows a message for those that hold no
			// recording.
			foreach (var dir in _importedRecordings)
			{
				OpenRecording(dir);
			}
        }

        /// <summary>
        /// Runs on the worker thread and builds _recording for the folder that
        /// StateOpeningRecording selected.
        /// </summary>
        private void _openRecordingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reset so the completion handler reads the first frame of the first recording for the
            // distance reference.
            _frameIndex = 0;

            // Folders that hold a .pgr stream are opened from the first .pgr file in them; other
            // folders are opened as a directory.
            if (DirectoryUtil.ContainsPgr(_recordingInfos[_recordingIndex].FullName)) //pgr files are loaded from the recording goto frame (to repair pgr files durring import)
            {
                // FirstOrDefault is safe here because ContainsPgr has found a .pgr file in the
                // same folder.
                _recording = new Recording(new DirectoryInfo(_recordingInfos[_recordingIndex].FullName).GetFiles().Select(fi => fi.FullName).FirstOrDefault(name => name.EndsWith(".pgr")));
            }
            else
            {
                _recording = new Recording(_selectedPath);
            }

           // Both progress events update the modal progress window shown by StateOpeningRecording.
           _recording.FrameGenerationProgress += _recording_FrameGenerationProgress;
           _recording.FrameLoadingProgress += _recording_FrameLoadingProgress;

            // An empty recording still goes on to the completion handler and is added; the popup
            // is only a warning, shown when AllowPopup is set.
            if (_recording.Frames == null || _recording.Frames.Count <= 0)
            {
                if (AllowPopup) {
                    MessageBox.Show("Error: Recording had 0 frames!", "No frames", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread: it appends the loaded recording, its info and frames, registers
        /// its setup files, draws map breadcrumbs, then closes the progress window, which releases
        /// StateOpeningRecording's ShowDialog.
        /// </summary>
        private void _openRecordingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Order matters: _totalFrames must include this recording before breadcrumbs are
            // numbered below.
            _recordings.Add(_recording);
            updateInformation(_recording);
            // Extends the global frame range that GotoFrame and the breadcrumbs use.
            _totalFrames += _recording.Frames.Count;


            //Look for a prepared camerasetup. THere can only be one prepared camerasetup =>setup.hsf
            if (File.Exists(_selectedPath + "\\setup.hsf"))
            {
                // The root setup.hsf is added without a duplicate check, unlike the Views files
                // below.
                toolStripComboBoxView.Items.Add(new SetupFileEntry(_selectedPath, "setup.hsf"));

            }
            //look for other camera setups, several can be made
            var viewsDirectory = _selectedPath + "\\Views";
            // Every file in Views whose name ends in hsf becomes a view entry.
            if (Directory.Exists(viewsDirectory))
            {
                // Get the file names
                var fileNames = Directory.GetFiles(viewsDirectory);
                for (int i = 0; i < fileNames.Length; i++)
                {
                    //only add files with the right extention
                    string filename = Path.GetFileName(fileNames[i]);
                    // Matches the ending only, without the dot, so any name ending in those
                    // letters passes.
                    if (filename.EndsWith("hsf"))
                    {
                        SetupFileEntry entry = new SetupFileEntry(viewsDirectory, filename);
                        // Contains relies on SetupFileEntry's equality, which keeps repeated opens
                        // from listing the same view twice.
                        if (!toolStripComboBoxView.Items.Contains(entry))
                        {
                            toolStripComboBoxView.Items.Add(entry);
                        }
                    }
                }
            }
            // Selecting index 0 fires SelectedIndexChanged, which loads that setup into the viewer
            // and timeline.
            if (toolStripComboBoxView.Items.Count > 0)
            {
                // Because of that, every opened recording resets the view to the first entry in
                // the list.
                toolStripComboBoxView.SelectedIndex = 0;
            }

            // Frames are copied to a list once so the loop below indexes a stable snapshot.
            var frames = _recording.Frames.ToList();
            //Add the nodes to the map
			for (int i = 0; i < frames.Count; i++)
			{
                    // Markers carry the global frame number: with a first recording of 100 frames,
                    // frame 0 of a second recording becomes 100. Every hundredth frame gets a
                    // larger marker, 7 instead of 3.
                    mapTab.AddBreadCrumb(new GMap.NET.PointLatLng(frames[i].Latitude, frames[i].Longitude), _totalFrames - frames.Count + i, i%100 == 0?7:3);
			}

			// Takes the first recording's frame at _frameIndex, which the worker reset to 0.
			if (_recording.Frames.Count > 0)
				_previousCoordinate = new Coordinate(_recordings[0].Frames[_frameIndex].Longitude, _recordings[0].Frames[_frameIndex].Latitude);

			//finish progress bar
			progressWindow.CloseWindow();
		}

		/// <summary>
		/// Converts counts to a percentage; a zero total shows 100 instead of dividing by zero. For
		/// 30 of 120, 100 * 30 / 120 gives 25.
		/// </summary>
		private void _recording_FrameGenerationProgress(object sender, ProgressEventArgs e)
        {
            // Multiplies before dividing so integer division does not round small fractions down
            // to zero.
            if (e.Total == 0) progressWindow.Progress(100);
            else progressWindow.Progress(100 * e.Completed / e.Total);
        }

        private void _recording_FrameLoadingProgress(object sender, ProgressEventArgs e)
        {
            if (e.Total == 0) progressWindow.Progress(100);
            else progressWindow.Progress(100 * e.Completed / e.Total);
        }

        /// <summary>
        /// Runs on the save worker thread and writes every raw message of every frame of all open
        /// recordings, in order, into one new recording.
        /// </summary>
        private void _saveRecordingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The chosen folder is split into its parent and its last name; RecordingWriter then
            // creates the new recording under that name.
            var folder = Path.GetDirectoryName(_saveRecordingAs);
            var name = Path.GetFileName(_saveRecordingAs);
            // Disposed at the end of the method; an exception while writing leaves it undisposed.
            var newRecording = new RecordingWriter(folder, name);
            var numberOfFrames = 0;
            var i = 0;
            // The total frame count is computed first so progress can be given over all
            // recordings.
            for (int z = 0; z < _recordings.Count; z++)
            {
                numberOfFrames += _recordings[z].Frames.Count;
            }
            for (int k = 0; k < _recordings.Count; k++)
            {
                for (int j = 0; j < _recordings[k].Frames.Count; j++)
                {
                    // Fetches all the frame's contents, which supplies the raw messages written
                    // below.
                    var fc = _contentsProvider.GetFrameContents(_recordings[k].Frames[j]);//not every stream should be requested here
                    var rawMessages = fc.RawMessages;
                    for (int l = 0; l < rawMessages.Count(); l++)
                    {
                        newRecording.Write(rawMessages.ElementAt(l).SourceId, rawMessages.ElementAt(l));
					}
                    // i counts frames over all recordings, so progress rises from 0 toward 100
                    // across the whole save.
                    _saveRecordingWorker.ReportProgress(100 * i++ / numberOfFrames);
				}
				// Each recording with a setup file overwrites the copy, so the last such recording
				// wins.
				if (_recordings[k].RecordingInfo.HasSetupFile)
				{
					File.Copy(_recordings[k].RecordingInfo.SetupFilePath, _saveRecordingAs + "\\setup.hsf", true);
				}
            }
            // Disposing the writer completes the new recording.
            newRecording.Dispose();
        }

        private void _saveRecordingWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressWindow.Progress(e.ProgressPercentage);
        }

        /// <summary>
        /// Re-enables the save button, closes the progress window and returns the state machine to
        /// READY.
        /// </summary>
        private void _saveRecordingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            toolStripSaveRecording.Enabled = true;
            progressWindow.CloseWindow();
            progressWindow = null;
            RequestState(ProgramState.READY);
        }


        #endregion

        #endregion

        #region ToolStrip Event methods
        private void addRecording()
        {
            OpenRecording();
        }

        /// <summary>
        /// Stops playback, stores settings, and removes the session's controls and data so a new
        /// recording can be opened.
        /// </summary>
        private void closeRecording()
        {
            // Before we close the file, stop playing it.
            stop();

            // Settings are stored even when closing for exit.
            mem.save();

			// During exit the lists and fields are left in place; only the controls and workers
			// below are released.
			if (_state != ProgramState.DISPOSING)
			{
				// Set GUI's back to normal

				// Clear the recording(s)
				textBoxCurrentStream.Text = "";
				textBoxStreamInfo.Text = "";
				toolStripComboBoxView.Items.Clear();
				_recordingInfos.Clear();
				_recordings.Clear();
				_recording = null;
				_recordingInfo = null;

				// Update the state of the ToolStrip
				_recordingIndex = -1;
				_totalFrames = 0;
			}
            // The timeline and viewer are disposed and removed, so createForms builds new ones for
            // the next session.
            if (streamsTab != null)
            {
                streamsTab.Dispose();
                panelForStreamInfo.Controls.Remove(streamsTab);
            }

			if (frameViewerControl1 != null)
            {
                frameViewerControl1.Dispose();
                splitContainer2.Panel2.Controls.Remove(frameViewerControl1);
            }

			if (mapTab != null)
			{
				splitContainer2.Panel2.Controls.Remove(mapTab);
			}

			// A new list, not Clear, so objects still holding the old list keep their contents.
			if (_infos.Count > 0)
				_infos = new List<IStreamInfo>();

			// Clean up
			_export = null;
			frameViewerControl1 = null;
			mapTab = null;
			_mapTabIsShowing = false;
	        // The decoder is disposed, but the field keeps the reference.
	        if (this._audioDecoder != null)
	        {
				_audioDecoder.Dispose();
	        }

            
        }
        
        #endregion

        #region Event methods
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var about = new AboutWindow();
            about.ShowDialog();
        }

        private void addKeyFrameToolStripMenuItem_Click(object sender, EventArgs e)
        { streamsTab.Invalidate(); }




        #region Tool strip
        #region File menu
        private void addRecordingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            addRecording();
        }

        /// <summary>
        /// Adds one new camera-pose stream per created info and repaints the timeline after each.
        /// </summary>
        private void addTourToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (var info in _streamInfoBuilder.New(typeof (CameraPosePath), null))
            {
                _infos.Add(info);
                // Indexes are one based and follow list order: the first added info gets the
                // list's new count.
                info.Index = _infos.Count;
                streamsTab.repaintAll();
            }
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            enableButtons(false);
            closeRecording();
        }



        /// <summary>
        /// Lets the user build a setup and, if it is an .hsf file, loads it into the viewer and
        /// marks its streams on the timeline.
        /// </summary>
        private void createViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
			// Open the CameraEditor so the user can define a setup to view the streams.
			var winCreateStreamPosition = new CreateSetupFromPTO(_recordings.Count != 0, frameViewerControl1);
			if (winCreateStreamPosition.ShowDialog() == DialogResult.OK)
            {
                // Store the value in the custom formatted text box on the toolstrip
                string setupFile = winCreateStreamPosition.FileName();
                // Only the ending is checked; the content is parsed by CreateFromFile.
                if (setupFile.EndsWith("hsf"))
                {
                    //Create a new CameraServerConfiguration from the hsf file and set it to the framecontext
                    CameraServerConfiguration camerasetup = CameraServerConfiguration.CreateFromFile(setupFile);
                    var id_list = camerasetup.GetStreamIDs();
                    var index_list = camerasetup.GetStreamIndices();
                    frameViewerControl1.CameraServerConfiguration = camerasetup;
                    streamsTab.selectStreams(index_list, id_list);

                }
                else
                    MessageBox.Show("Not a valid hsf file", "Not a HSF", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }
        

        /// <summary>
        /// Forwards converter progress to the import worker, and stops the converter once
        /// cancellation has been requested.
        /// </summary>
        private void CycloMediaConverterProgressEvent(CyclomediaConverter cyclomediaConverter, int percent)
        {
            _importWorker.ReportProgress(percent);
            // The converter is only asked to stop here; the worker completes once Convert returns.
            if (_importWorker.CancellationPending)
                cyclomediaConverter.Stop();
        }

        private void deleteInOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            streamsTab.deleteTicks();
            updateStreamInfoTextBox(false);
        }

		private void editHuginOutputToolStripMenuItem_Click(object sender, EventArgs e)
		{
			String stitchDir = _recording.RecordingInfo.Path + "\\stitch";
			HuginUtils.editHuginProjectFile(stitchDir + "\\setup.pto");
		}

        /// <summary>
        /// Switches every session control between opened and closed. The stream zoom items stay
        /// disabled in both cases, and the open items get the opposite value so no second session
        /// can be opened on top.
        /// </summary>
        private void enableButtons(bool fileIsOpen)
        {

            toolStripOpenRecording.Enabled = !fileIsOpen;
            openToolStripMenuItem.Enabled = !fileIsOpen;
            addRecordingToolStripMenuItem.Enabled = fileIsOpen;
            saveRecordingToolStripMenuItem.Enabled = fileIsOpen;
			toolStripButtonAdd.Enabled = fileIsOpen;
            toolStripSaveRecording.Enabled = fileIsOpen;
            closeToolStripMenuItem.Enabled = fileIsOpen;
            toolStripSaveRecording.Enabled = fileIsOpen;
            toolStripCloseRecording.Enabled = fileIsOpen;
            createViewToolStripMenuItem.Enabled = fileIsOpen;
            playEveryFrameToolStripMenuItem.Enabled = fileIsOpen;

            playToolStripMenuItem1.Enabled = fileIsOpen;
            pauseToolStripMenuItem.Enabled = fileIsOpen;
            stopToolStripMenuItem.Enabled = fileIsOpen;

            intervalToolStripMenuItem.Enabled = fileIsOpen;

            this.toolStripFirstFrame.Enabled = fileIsOpen;
            this.toolStripFastBack.Enabled = fileIsOpen;
            this.toolStripSingleBack.Enabled = fileIsOpen;
            this.toolStripPlay.Enabled = fileIsOpen;
            this.toolStripSingleForward.Enabled = fileIsOpen;
            this.toolStripFastForward.Enabled = fileIsOpen;
            this.toolStripLastFrame.Enabled = fileIsOpen;
            this.toolStripStop.Enabled = fileIsOpen;
            this.toolStripViewSphere.Enabled = fileIsOpen;
            this.toolStripViewGrid.Enabled = fileIsOpen;
            this.toolStripViewSelection.Enabled = fileIsOpen;
            this.toolStripViewSingle.Enabled = fileIsOpen;
            this.toolStripButtonGPS.Enabled = fileIsOpen;
            this.toolStripExport.Enabled = fileIsOpen;
            this.toolStripSnapshot.Enabled = fileIsOpen;
            this.toolStripEquiRect.Enabled = fileIsOpen;

            addTourToolStripMenuItem.Enabled = fileIsOpen;
            addKeyFrameToolStripMenuItem.Enabled = fileIsOpen;
            removeKeyFrameToolStripMenuItem.Enabled = fileIsOpen;
            this.scriptsToolStripMenuItem1.Enabled = fileIsOpen;

            // These three items are always disabled here, whatever the argument.
            this.toolStripStreamZoomIn.Enabled = false;
            this.toolStripStreamZoomOut.Enabled = false;
            this.toolStripZoomGlass.Enabled = false;
            this.toolStripStreamIn.Enabled = fileIsOpen;
            this.toolStripStreamOut.Enabled = fileIsOpen;
            this.toolStripStreamDelete.Enabled = fileIsOpen;
            this.toolStripFrameLeft.Enabled = fileIsOpen;
            this.toolStripFrameRight.Enabled = fileIsOpen;
            this.toolStripFastLeft.Enabled = fileIsOpen;
            this.toolStripFastRight.Enabled = fileIsOpen;
            this.toolStripResetFrames.Enabled = fileIsOpen;
            this.toolStripSwitch.Enabled = fileIsOpen;
            this.toolStripAudioMute.Enabled = fileIsOpen;
            this.inToolStripMenuItem.Enabled = fileIsOpen;
            this.outToolStripMenuItem.Enabled = fileIsOpen;
            this.deleteInOutToolStripMenuItem.Enabled = fileIsOpen;
            this.toolStripLoadView.Enabled = fileIsOpen;
            this.createHuginStitchToolStripMenuItem.Enabled = fileIsOpen;
            this.editHuginOutputToolStripMenuItem.Enabled = fileIsOpen;
            this.exportToolStripMenuItem1.Enabled = fileIsOpen;
        }

        private void exportToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            initExport(true);
        }



        private void frameViewerControl1_CameraSelectionChanged(int streamindex)
        {
            streamsTab.setSelectedStreamIndex(streamindex);
            updateStreamInfoTextBox(false);
        }

        #endregion

        /// <summary>
        /// Offers the plugin import methods plus two built-in converters, lets the user pick one,
        /// and runs it after its own file selection.
        /// </summary>
        private void importDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
			
			// A new list each time, so the converter entries added below do not build up between
			// calls.
			var methods = PluginsManager.Instance.ImportPlugins.SelectMany(x => x.GetImportMethods()).ToList();
			// The converter runs inside ConverterImportMethod.Run on the import worker thread,
			// writing into a new recording beside the first chosen file; its progress events feed
			// ReportProgress and check for cancellation.
			methods.Add(new ConverterImportMethod("Ladybug PGR streams", "Ladybug streams (*.pgr)|*.pgr", (files, writer) =>
				{ var converter = new PGRConverter(files, new Telviren.SDK.Messages.MessageFactory(), writer); converter.ProgressEvent += PgrConverterProgressEvent; converter.Convert(); }));
			methods.Add(new ConverterImportMethod("Cyclomedia delivery", "Cyclomedia data packages (*.xml)|*.xml", (files, writer) =>
				{ var converter = new CyclomediaConverter(files, new Telviren.SDK.Messages.MessageFactory(), writer); converter.ProgressEvent += CycloMediaConverterProgressEvent; converter.Convert(); }));
			
			IImportMethod method = null;
			// The two converter entries are always added above, so the selection dialog always
			// appears.
			if (methods.Count >= 1)
			{
				var selectMethodDialog = new ImportMethodSelectionDialog(methods);
				if (selectMethodDialog.ShowDialog(this) == DialogResult.OK)
				{
					method = selectMethodDialog.SelectedMethod;
				}
			}

			if (method != null)
			{
				// Methods that report their output folders subscribe so those folders are opened
				// after the import.
				var loader = method as ILoadRecordingsAfterImport;
				if (loader != null)
				{
					loader.ImportCompleted += importLoader_ImportCompleted;
				}

				// A false result, for example a cancelled file dialog, skips the import.
				if (method.ShowInitialGUI())
				{
					RunImportMethod(method);
				}
			}
        }

	    /// <summary>
	    /// Replaces the list with the folders from the method, raised from the worker thread before
	    /// the worker completes.
	    /// </summary>
	    private void importLoader_ImportCompleted(object sender, ImportCompletedEventArgs e)
	    {
		    _importedRecordings = e.Recordings;
	    }

		/// <summary>
		/// Linear search by stream name; returns -1 when no info has that name, which
		/// createStreamBars uses to detect a new stream.
		/// </summary>
		private int indexStreamInInfoList(string name)
		{
			for (int i = 0; i < _infos.Count; i++)
			{
				if (_infos[i].Name == name)
				{
					return i;
				}
			}
			return -1;
		}

        private void inToolStripMenuItem_Click(object sender, EventArgs e)
        {
            streamsTab.addTick("in");
            updateStreamInfoTextBox(false);
        }

        /// <summary>
        /// Every close request is cancelled here and turned into DISPOSING; the state machine
        /// closes the form once cleanup is done.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            RequestState(ProgramState.DISPOSING);
        }

        /// <summary>
        /// Disables session controls, loads settings, starts the state machine timer and wires all
        /// worker events.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            enableButtons(false);

			var appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// Settings live in a file under the user's ApplicationData folder.
			mem = new SettingsMemory(Path.Combine(appdata, "Telviren View and Explore", "MovieMaker", "settings.mem"));
            this._timer = new System.Windows.Forms.Timer();
            // 40 ms gives 25 ticks a second; playback advances one step per tick, so this sets the
            // maximum playback rate, not the recording's own frame interval.
            this._timer.Interval = 40;
            this._timer.Tick += UpdateTimer;
            this._timer.Start();

            // Workers are wired here, so none should be started before the form has loaded.
            this._contentsWorker.DoWork += _contentsWorker_DoWork;
            this._openRecordingWorker.DoWork += _openRecordingWorker_DoWork;
            this._openRecordingWorker.RunWorkerCompleted += _openRecordingWorker_RunWorkerCompleted;
            this._importWorker.DoWork += _importWorker_DoWork;
            this._importWorker.ProgressChanged += _importWorker_ProgressChanged;
            this._importWorker.RunWorkerCompleted += _importWorker_RunWorkerCompleted;
            this._importWorker.WorkerReportsProgress = true;
            this._saveRecordingWorker.DoWork += _saveRecordingWorker_DoWork;
            this._saveRecordingWorker.ProgressChanged += _saveRecordingWorker_ProgressChanged;
            this._saveRecordingWorker.RunWorkerCompleted += _saveRecordingWorker_RunWorkerCompleted;
            this._saveRecordingWorker.WorkerReportsProgress = true;
            this._createStreamBarsWorker.DoWork += _createStreamBarsWorker_DoWork;
            this._createStreamBarsWorker.ProgressChanged += _createStreamBarsWorker_ProgressChanged;
            this._createStreamBarsWorker.RunWorkerCompleted += _createStreamBarsWorker_RunWorkerCompleted;
            this._createStreamBarsWorker.WorkerReportsProgress = true;
            this.toolStripComboBoxView.SelectedIndexChanged += toolStripComboBoxView_SelectedIndexChanged;
        }

        /// <summary>
        /// Final step of shutdown: when DISPOSED is reported, it releases the offscreen window and
        /// all workers, then disposes and closes the form.
        /// </summary>
        private void MainForm_ProgramStateChanged(object sender, IProgramStateChangedEventArgs args)
        {
            if (args.State == ProgramState.DISPOSED)
            {
                this._offScreenWindow.Dispose();
                this._contentsWorker.Dispose();
                this._openRecordingWorker.Dispose();
                this._importWorker.Dispose();
                this._saveRecordingWorker.Dispose();
                this._createStreamBarsWorker.Dispose();

                this.Dispose(true);
                this.Close();
            }
        }

        private void OnFieldOfViewChanged(object sender, Telviren.SDK.Interfaces.Events.IFieldOfViewChangedEventArgs args)
        {
            if (FieldOfViewChanged != null)
            {
                FieldOfViewChanged(sender, new FieldOfViewChangedEventArgs(args.FOV));
            }
        }

        private void OnProgramStateChanged(ProgramState state)
        {
            if (ProgramStateChanged != null)
            {
                ProgramStateChanged(this, new ProgramStateChangedEventArgs(state));
            }
        }

        private void OnViewDirectionChanged(object sender, Telviren.SDK.Interfaces.Events.IViewDirectionChangedEventArgs args)
        {
            if (ViewDirectionChanged != null)
            {
                ViewDirectionChanged(sender, new ViewDirectionChangedEventArgs((double) args.Roll,
                        (double) args.Pitch, (double) args.Yaw));
            }
        }

        //Open a recording
        private void OpenRecording()
		{
			var folderBrowser = new Telviren.SDK.GUI.Controls.FolderSelectDialog();
			folderBrowser.Title = "Select a recording directory";

			// The dialog is shown without an owner window.
			if (folderBrowser.ShowDialog(IntPtr.Zero) == DialogResult.OK)
			{
				var folder = new DirectoryInfo(folderBrowser.FileName);
				OpenRecording(folder);
			}
		}

        private void openRecordingsToolStripMenuItem_Click(object sender,EventArgs e)
        {
            
        }

        private void openRecordingsToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            using (var dlg = new OpenRecordingsDialog())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    foreach (var dir in dlg.SelectedDirectories)
                    {
                        OpenRecording(dir);
                    }
                }
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenRecording();
        }

        private void outToolStripMenuItem_Click(object sender, EventArgs e)
        {
            streamsTab.addTick("out");
            updateStreamInfoTextBox(false);
        }

        private void pause()
        {
            _playing = false;
            toolStripPlay.Image = Resources.media_play_green;

        }
        private void pauseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pause();

        }

        private void PgrConverterProgressEvent(PGRConverter pgrConverter, int percent)
        {
            _importWorker.ReportProgress(percent);
            if (_importWorker.CancellationPending)
                pgrConverter.Stop();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            var about = new AboutWindow();
            about.ShowDialog();
        }

        /// <summary>
        /// Toggles playback; it starts only when a recording is open. StateReady does the frame
        /// stepping on the next ticks.
        /// </summary>
        private void play()
        {
            if (_playing)
            {
                _playing = false;
                toolStripPlay.Image = Resources.media_play_green;
            }
            else
            {
                if (_recordings.Count != 0)
                {
                    _playing = true;
                    toolStripPlay.Image = Resources.media_pause_red;
                }
            }
        }
        /// <summary>
        /// Turns off real-time mode so GotoFrame waits for each frame's decoding, then starts
        /// playback.
        /// </summary>
        private void playEveryFrameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _playing = false;
            // _playing is cleared first so play() always starts rather than toggles off.
            _playRealTime = false;
            play();
        }

        /// <summary>
        /// Restores real-time mode, where busy decoding lets frames be skipped, then starts
        /// playback.
        /// </summary>
        private void playToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            _playing = false;
            _playRealTime = true;
            play();
        }

		/// <summary>
		/// The worker only sets CancellationPending; the converter progress handlers act on it.
		/// </summary>
		private void progressWindow_Cancelled(object sender, EventArgs e)
        {
            _importWorker.CancelAsync();
        }

		/// <summary>
		/// Also fires on a normal close from the completion handler, when the worker has already
		/// finished.
		/// </summary>
		private void progressWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            _importWorker.CancelAsync();
        }

        private void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RequestState(ProgramState.DISPOSING);
        }

        private void removeKeyFrameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            streamsTab.Invalidate();
        }

        private void repairStreamToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string dirPath = _recording == null ? null : _recording.RecordingInfo.Path;
            var form = new RepairStreamForm(dirPath);
            form.ShowDialog();
        }

        /// <summary>
        /// Sets the state straight away under the lock; the next timer tick acts on it, and a later
        /// request before that tick replaces it.
        /// </summary>
        private void RequestState(ProgramState state)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(_stateLock, ref lockTaken);
                _state = state;
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(_stateLock);
            }
        }

        /// <summary>
        /// Asks for a target folder, starting at the one last used, then writes all open recordings
        /// there on the save worker behind a modal progress window.
        /// </summary>
        private void saveRecording()
        {
            var folder = mem.@get("lastSavedRecordingLocation");
            var browser = new FolderBrowserDialog();
            // The last used location comes from the settings file, and the new choice is stored
            // back there.
            browser.SelectedPath = folder;
            if (browser.ShowDialog() == DialogResult.OK)
            {
                _saveRecordingAs = browser.SelectedPath;
                mem.@add("lastSavedRecordingLocation", browser.SelectedPath);
                toolStripSaveRecording.Enabled = false;
                // The worker is started before the window exists; its progress and completion
                // handlers use progressWindow.
                _saveRecordingWorker.RunWorkerAsync();
                progressWindow = new ProgressWindow(false);
                progressWindow.ShowDialog();
            }
        }

        private void saveRecordingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveRecording();
        }

		private void scriptsToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			var frm = new TelvirenScriptForm
			          {
				          Application = this
			          };

			frm.ShowDialog();
		}

        private void setTextBoxCurrentStreamText(string text)
        {
            if (textBoxCurrentStream.InvokeRequired)
            {
                var d = new SetTextCallback(setTextBoxCurrentStreamText);
                Invoke(d, new object[] { text });
                return;
            }
            textBoxCurrentStream.Text = text;

        }

        private void setTextBoxStreamInfoText(string text)
        {
            if (textBoxStreamInfo.InvokeRequired)
            {
                var d = new SetTextCallback(setTextBoxStreamInfoText);
                Invoke(d, new object[] { text });
                return;
            }
            textBoxStreamInfo.Text = text;
        }


        /// <summary>
        /// Each group from the builder is preceded by a separator on the stream tool strip.
        /// </summary>
        private void SetupToolStripitems()
        {
            foreach (var group in _streamInfoBuilder.CreateToolStripItemGroups())
            {
                this.toolStripStreams.Items.Add(new ToolStripSeparator());
                foreach (var item in group)
                {
                    this.toolStripStreams.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Accepts only names of RenderMode members, such as "Grid" or "Spherical"; other names are
        /// ignored. A valid mode also hides the map.
        /// </summary>
        private void setView(string view)
        {
            if (Enum.IsDefined(typeof(RenderMode), view))
            {
                ShowMapTab(false);
                RenderMode mode = (RenderMode)Enum.Parse(typeof(RenderMode), view);
                frameViewerControl1.SetRenderMode(mode);
            }
        }

        /// <summary>
        /// Swaps the map and the viewer in the right-hand panel; only one of the two is attached at
        /// a time.
        /// </summary>
        private void ShowMapTab(bool show)
        {
	        // Without this check, a repeated call would add one control twice and remove the
	        // other.
	        if (show == _mapTabIsShowing)
	        {
		        return;
	        }

			// Decided by the current state, not by the argument, which is safe because the two
			// differ after the check above.
			if (!_mapTabIsShowing)
			{
				splitContainer2.Panel2.Controls.Remove(frameViewerControl1);
				splitContainer2.Panel2.Controls.Add(mapTab);
			}
			else
			{
				splitContainer2.Panel2.Controls.Remove(mapTab);
				splitContainer2.Panel2.Controls.Add(frameViewerControl1);
			}

	        _mapTabIsShowing = show;
        }

        public void startExport(ref IExportMethodContext context)
        {
            this._export.DoWork(ref context);
        }

        /// <summary>
        /// Prepares and shows the export: it copies the view setup to the offscreen window, selects
        /// all frames when nothing is marked, and creates the ExportWorker on first use.
        /// </summary>
        public void initExport(bool show)
        {
            // Polls once a second until the export menu item is enabled, which enableButtons(true)
            // does after the stream bars are built.
            while (!this.exportToolStripMenuItem1.Enabled)
            {
                Thread.Sleep(1000);
            }

            // Export renders in the offscreen window, so it needs the viewer's current setup.
            this._offScreenWindow.CameraServerConfiguration = this.getCameraConfiguration();
            
            // Nothing counts as selected when no stream has an in/out fragment.
            bool nothingSelected = true;
            for (int i=0;i<this._infos.Count;i++)
            {
                if (_infos[i].GetFragments().Count > 0)
                {
                    nothingSelected = false;
                }
            }
            if (nothingSelected && this._infos.Count>0)
            {
                //When only an export is requested and no other changes are made, set in and out at the beginning and end of the recording
                this.streamsTab.addTick("in",0);
                // Marks the whole first stream: with 500 frames, in is at 0 and out at 499.
                this.streamsTab.addTick("out",this._infos[0].Frames.Count - 1);
            }
            
            // Created once per session and reused; closeRecording sets it back to null, so the
            // frame rate is fixed when the export is first used.
            if (this._export == null)
            {
                // Frames per second come from the measured interval: 40 ms gives 25. This needs
                // _frameIntervalMs to be set, which only a recording with more than one frame
                // does.
                this._export = new ExportWorker(this._recordings, this._infos, this._offScreenWindow, 1000 / this._frameIntervalMs, this.mem);
                this._export.ExportDone += this._export_exportDone;
                this._export.ExportProgress += this._export_exportProgress;
                
            }
            
            // Decoding options are passed on every call, so gamma, saturation, sharpening and
            // noise changes apply to the next export.
            this._export.SetDecodingOptions(this._contentsProvider.ImageOptions.Decoding);
            this._export.Show(show);
        }

        /// <summary>
        /// Waits until the contents worker is idle, then releases the timer and closes the session;
        /// returning DISPOSED leads MainForm_ProgramStateChanged to close the form.
        /// </summary>
        private ProgramState StateDisposing()
        {
            // Cleanup while a frame is decoding would dispose the viewer under the worker, so the
            // state stays DISPOSING and is tried again on the next tick.
            if (!_contentsWorker.IsBusy)
            {
                _timer.Tick -= UpdateTimer;
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
                // closeRecording sees _state still DISPOSING here, so it skips clearing lists and
                // stop() does not jump to frame 0.
                closeRecording();
                return ProgramState.DISPOSED;
            }
            else
            {
                return ProgramState.DISPOSING;
            }
        }

        /// <summary>
        /// Starts loading the recording at _recordingIndex behind a modal progress window, or drops
        /// the folder if it no longer holds a recording.
        /// </summary>
        private ProgramState StateOpeningRecording()
        {
            // Waits while a previous load is still running.
            if (!_openRecordingWorker.IsBusy)
            {
                // Checked again because the folder may have changed since it was queued.
                if (DirectoryUtil.ContainsRecording(_recordingInfos[_recordingIndex].FullName))
                {
                    // Set before the worker runs, because the worker and its completion handler
                    // read _selectedPath.
                    _selectedPath = _recordingInfos[_recordingIndex].FullName;
                    progressWindow = new ProgressWindow(false);
                    // Started once the window shows: a worker done before ShowDialog left it open.
                    progressWindow.Shown += (s, e) => _openRecordingWorker.RunWorkerAsync();
                    progressWindow.ShowDialog();
                    // Reached only after ShowDialog returns, that is after the completion handler
                    // closes the window.
                    return ProgramState.WORKER_IS_OPENING_RECORDING;
                }
                else
                {
                    MessageBox.Show(this, "The selected folder is not a valid Telviren Recording (" + _recordingInfos[_recordingIndex].FullName + ")", "Not a Recording", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Removing the entry shifts later folders down; the next OPEN_RECORDINGS step
                    // increments the index past the one that now sits here.
                    _recordingInfos.RemoveAt(_recordingIndex);
                    return ProgramState.OPEN_RECORDINGS;
                }
            }
            else
            {
                return _state;
            }
        }

        private ProgramState StateOpenRecordings()
        {
            //Open all recordings that are scheduled to be opened. Continue to ProgramState.OPEN_RECORDINGS_READY when complete
            if (++_recordingIndex >= _recordingInfos.Count)
            {
                // Leaves the index on the last folder so later code that reads _recordingInfos at
                // this index stays in range.
                _recordingIndex = _recordingInfos.Count - 1;
                return ProgramState.OPEN_RECORDINGS_READY;
            }
            else
            {
                // The controls are built once, when the first folder of a session is opened.
                if (_recordingIndex == 0)
                {
                    createForms();

                }
                return ProgramState.OPENING_RECORDING;
            }
        }

        /// <summary>
        /// Starts building the stream bars once all queued recordings are loaded; the timeline is
        /// reset first so old bars are dropped.
        /// </summary>
        private ProgramState StateOpenRecordingsReady()
        {
            if (streamsTab != null)
            {
                streamsTab.reset();
            }

            // With no recording loaded, buttons stay disabled and no frame is shown.
            if (_recordings.Count > 0)
            {
                _createStreamBarsWorker.RunWorkerAsync();
            }

            return ProgramState.READY;
        }

        /// <summary>
        /// Performs one playback step per tick while playing; the state does not change.
        /// </summary>
        private ProgramState StateReady()
        {
            if (_playing && _recordings.Count != 0)
            {
                gotoNextFrame();
            }

            return _state;
        }

        /// <summary>
        /// Waits for the contents worker to go idle before closing the session, then returns to
        /// READY.
        /// </summary>
        private ProgramState StateWorkerIsClosingRecording()
        {
            if (!_contentsWorker.IsBusy)
            {
                closeRecording();
                return ProgramState.READY;
            }
            else
            {
                return ProgramState.WORKER_IS_CLOSING_RECORDING;
            }
        }

        /// <summary>
        /// Waits for the load worker to finish, then goes back to OPEN_RECORDINGS so the next
        /// queued folder is taken.
        /// </summary>
        private ProgramState StateWorkerIsOpeningRecording()
        {
            if (_openRecordingWorker.IsBusy)
            {
                return _state;
            }

            return ProgramState.OPEN_RECORDINGS;
        }

        /// <summary>
        /// Builds the viewer, the map and the timeline for a new session and wires their events;
        /// both the viewer and the map fill the right-hand panel in turn.
        /// </summary>
        private void createForms()
        {
            frameViewerControl1 = new FrameViewerControl();
            frameViewerControl1.BackColor = Color.FromArgb(32, 48, 64);
            frameViewerControl1.CameraServerConfiguration = null;
            frameViewerControl1.Dock = DockStyle.Fill;
            frameViewerControl1.Location = new Point(0, 0);
            frameViewerControl1.Name = "frameViewerControl1";
            frameViewerControl1.Size = new Size(642, 313);
            frameViewerControl1.TabIndex = 0;
            frameViewerControl1.CameraSelectionChanged += frameViewerControl1_CameraSelectionChanged;
            frameViewerControl1.FieldOfViewChanged += OnFieldOfViewChanged;
            frameViewerControl1.ViewDirectionChanged += OnViewDirectionChanged;

            // The viewer is the first control shown; the map is created but attached only by
            // ShowMapTab.
            try
            {
                this.splitContainer2.Panel2.Controls.Add(this.frameViewerControl1);
            }
            catch (InvalidCastException)
            {
                // The viewer's GL context, too, is made for Win32 windows only.
            }

            // Breadcrumb markers clicked here come back through mapTab_clickedMarker as frame
            // numbers.
            mapTab = new MapTab();
            mapTab.BackColor = Color.FromArgb(32, 48, 64);
			mapTab.Dock = DockStyle.Fill;//same as frameViewerControl1
			mapTab.Location = new Point(0, 0);
			mapTab.Name = "GPS Map";
			mapTab.Size = new Size(642, 313);
			mapTab.TabIndex = 0;
			mapTab.ClickedMarker += mapTab_clickedMarker;

            // Timeline events drive frame navigation, stream selection and playback of checked
            // streams.
            streamsTab = new StreamsTab();
            streamsTab.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right;
            streamsTab.Location = new System.Drawing.Point(0, 25);
            streamsTab.Name = "streamsTab";
            streamsTab.Dock = DockStyle.Fill;
            streamsTab.TabIndex = 3;
            streamsTab.Value = 0;
            this.streamsTab.switchPlayMode(_toolSwitchOn);
            this.panelForStreamInfo.Controls.Add(this.streamsTab);
            streamsTab.StreamIndexChanged += streamsTabIndexChanged;
            streamsTab.SelectedStreamChanged += streamsTab_SelectedStreamChanged;
            streamsTab.CheckedStreamsChanged += streamsTab_CheckedStreamsChanged;
            SizeChanged += streamsTab_SizeChanged;

            // The decoding controls start with the current options of the shared contents
            // provider.
            gammaTextBox.Text = this._contentsProvider.ImageOptions.Decoding.gamma.ToString();
            saturationTextBox.Text = this._contentsProvider.ImageOptions.Decoding.saturation.ToString();
            sharpeningCheckBox.Checked = this._contentsProvider.ImageOptions.Decoding.sharpening;
            noiseRemovalCheckBox.Checked = this._contentsProvider.ImageOptions.Decoding.noiseReduction;

            // Sets which stream tool strip items are enabled for the initially selected stream.
            ToggleStreamToolStripItems();
        }

        //Calculates the 3D rotation required to move the point corresponding to (0,0,1) in camera coordinates (forward direction) correctly
        private static IVertex ApplyRotation(IVertex v,double roll=0,double pitch=0, double yaw=0)
        {
            // Angles are given in degrees and turned into radians; pitch and roll are applied with
            // their signs reversed.
            Vector3d position = new Vector3d(v.X,v.Y,v.Z);

            // Yaw turns about the vertical Y axis.
            var globalYawMatrix = Matrix4d.CreateRotationY(yaw * Math.PI / 180.0);
            var globalYawMatrixInverted = Matrix4d.CreateRotationY(yaw * -Math.PI / 180.0);
            // Pitch turns about the X axis carried back through the inverse yaw, so it acts on the
            // camera's own side axis.
            var globalPitchMatrix = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitX, globalYawMatrixInverted), -pitch * Math.PI / 180.0);
            // Roll turns about the Z axis carried back through the inverse of pitch and yaw
            // combined.
            var globalRollMatrix = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitZ, Matrix4d.Invert(Matrix4d.Mult(globalPitchMatrix, globalYawMatrix))), -roll * Math.PI / 180.0);

            // All three are combined into one matrix and applied to the point in a single
            // transform.
            position = Vector3d.Transform(position, Matrix4d.Mult(globalRollMatrix, Matrix4d.Mult(globalPitchMatrix, globalYawMatrix)));
            return new Vertex((float)position.X, (float)position.Y, (float)position.Z,v.S,v.T);
        }

        //Converts the coordinates back to unit sphere cooordinates
        private static IVertex ConvertToEquirectangularVertexNormalized(IVertex v)
        {
			// Maps a direction to normalized panorama coordinates: X from the horizontal angle, Y
			// from the elevation, both from 0 to 1 over the image; S and T are kept.
			var x = v.X;
			var y = v.Y;
			var z = v.Z;

	        // Forward (0,0,1) gives atan2(1,0)/2π + 0.25 = 0.5, the centre column; (1,0,0) gives
	        // 0.25. Since atan2 lies in (-π, π], X can come out between -0.25 and 0.75, and the
	        // control point code wraps negatives.
	        var centerX = Math.Atan2(z, x) / (2.0 * Math.PI) + 0.25;
			var hxz = Math.Sqrt(x * x + z * z);
			// Up (0,1,0) gives -0.5 + 0.5 = 0, the top row; the horizon gives 0.5.
			var centerY = -Math.Atan2(y, hxz) / Math.PI + 0.5;

            //texture vertex 
            return new Vertex((float)centerX, (float)centerY, 0f, v.S, v.T);
        }

        //Convert the normalized coordinates to coordinates in the texture space
        private static IVertex ConvertToImageCoordinates(IVertex v, Size panorama, Size image)
        {
            // Scales panorama coordinates by the panorama size and texture coordinates by the
            // camera image size: forward on a 2048x1024 panorama becomes column 1024, row 512.
            return new Vertex(v.X * panorama.Width, v.Y * panorama.Height,0, v.S * image.Width, v.T * image.Height);
        }

        //Transform the texture coordinates if image was horizontally and/or vertically flipped
        private static IVertex flipNeeded(IVertex v, bool horizontalFlip, bool verticalFlip)
        {
            // A flipped axis mirrors the texture coordinate around the middle: S 0.2 becomes 0.8.
            return new Vertex(v.X, v.Y, v.Z, horizontalFlip ? 1 - v.S : v.S, verticalFlip ? 1 - v.T : v.T);

        }

        /// <summary>
        /// Writes a panorama render and every camera image into the recording's stitch folder, and
        /// with a setup file a .pto project whose control points join each camera image to the
        /// panorama.
        /// </summary>
        private void createHuginStitchToolStripMenuItem_Click(object sender, EventArgs e)
        {

            //We need horizontally flipped camera images otherwise Hugin will not detect the correct transformation! ->Do not flip again when making the control points 
            
            String projectDir = System.IO.Path.Combine(_recording.RecordingInfo.Path, "stitch");
            // The folder is created or emptied only after the dialog is confirmed; cancel leaves
            // everything untouched.
            var dlg = new HuginPresetForm();
            if (dlg.ShowDialog() == DialogResult.OK)
            {       
                // Errors while creating or emptying the folder are swallowed, and the method goes
                // on writing images.
                try 
                { 
                    // Determine whether the directory exists. 
                    if (!System.IO.Directory.Exists(projectDir))
                    { 
                        // Create the directory it does not exist. 
                        System.IO.Directory.CreateDirectory(projectDir); 
                    } 
                    //delete all files inside to remove any Plausibility checks
                    foreach (string s in System.IO.Directory.GetFiles(projectDir))
                    {
                        System.IO.File.Delete(s);
                    }
                    
                } 
                
                catch 
                {    
                } 
                        
            }
            else
            {
                return;
            }


            //just write the PTO file using projection 4 and view as sv, svn(inverted depth), pv, or pvn(inverted depth)
            String sphereFileName = "setup.pto";
            String panoramaFileName = "pano.jpg";
            // Fixed 2:1 size, as an equirectangular panorama of 360 by 180 degrees needs.
            Size panoramaSize = new Size(2048, 1024);
            int streamIndex = 0;

            // The projection and the field of view chosen in the dialog apply to every camera
            // image line.
            HuginUtils.ImageProjection huginType = dlg.getType();

            double HFOV = Convert.ToDouble(dlg.getHFOV());

            
            // Maps each camera's stream index to its image number in the .pto, so control points
            // can name the right image.
            var dict = new Dictionary<int, int>();

            // The panorama is added as image 0 and the cameras as 1, 2 and so on.
            HuginUtils.PTO pto = new HuginUtils.PTO(new Dictionary<int, HuginUtils.ImageLine>(), new List<HuginUtils.ControlPoint>());

            //Create the equirectangular image and add the image to the PTO
            var _contents = frameViewerControl1.GetCameraImages();

            {
               // The viewer is switched to panoramic at the panorama size for the screenshot, then
               // restored below.
               RenderMode old_mode = this.frameViewerControl1.GetRenderMode(); 
               frameViewerControl1.SetRenderMode(RenderMode.Panoramic);
               frameViewerControl1.Dock = DockStyle.None;
               frameViewerControl1.Size = panoramaSize;

               //Without drawing this a few times the image does not get saved!
               frameViewerControl1.Refresh();
               frameViewerControl1.ScreenShot();

               // The second screenshot is the one saved.
               Bitmap bitmap = frameViewerControl1.ScreenShot();
               bitmap.Save(Path.Combine(projectDir, panoramaFileName), ImageFormat.Jpeg);
               bitmap.Dispose();


               
               // The panorama line is marked equirectangular with a 360 degree field of view.
               HuginUtils.ImageLine imageLine = new HuginUtils.ImageLine(HuginUtils.ImageProjection.EQUIRECTANGULAR,360,panoramaSize, panoramaFileName);
               pto.image_lines.Add(streamIndex, imageLine);

               // The viewer returns to its old mode and fills its panel again.
               frameViewerControl1.SetRenderMode(old_mode);
               frameViewerControl1.Dock = DockStyle.Fill;

                //add the individual camera images to the PTO
               foreach(int camIndex in _contents.Keys)
                {
                    // Numbers follow the camera order in the images dictionary, starting at 1.
                    streamIndex += 1;
                    String imageName = "image" + camIndex + ".jpg";
                    _contents[camIndex].Save(Path.Combine(projectDir, imageName), ImageFormat.Jpeg);
                    HuginUtils.ImageLine imLine = new HuginUtils.ImageLine(huginType, HFOV, _contents[camIndex].Size, imageName);
                    pto.image_lines.Add(streamIndex, imLine);

                    // Adding a stream index twice would throw; dictionary keys keep them unique.
                    dict.Add(camIndex, streamIndex);
                }


               // Global rotations missing from the setup count as 0.
               double globalYaw;
               double globalPitch;
               double globalRoll;

			   //If the recording contains a Setup file look up the configuration, otherwise assume the setup is facing forward
               if (_recording.RecordingInfo.HasSetupFile)
               {
                   globalYaw = _recording.RecordingInfo.CameraServerConfiguration.GlobalYaw != null ? (double)_recording.RecordingInfo.CameraServerConfiguration.GlobalYaw : 0.0;
                   globalPitch = _recording.RecordingInfo.CameraServerConfiguration.GlobalPitch != null ? (double)_recording.RecordingInfo.CameraServerConfiguration.GlobalPitch : 0.0;
                   globalRoll = _recording.RecordingInfo.CameraServerConfiguration.GlobalRoll != null ? (double)_recording.RecordingInfo.CameraServerConfiguration.GlobalRoll : 0.0;

                   // Control points, and the .pto file itself, are written only inside this
                   // branch; without a setup file only the images are saved.
                   foreach (ICameraServer cameraServer in _recording.RecordingInfo.CameraServerConfiguration.CameraServerCollection)
                   {
                       foreach (ICameraWindow cameraWindow in cameraServer.CameraWindowConfig.CameraWindowCollection)
                       {
                           // Only windows whose stream has a saved camera image take part.
                           if (dict.ContainsKey(cameraWindow.StreamIndex))
                           {
                               Size imageSize = _contents[cameraWindow.StreamIndex].Size;

                               //Draw the control points at the grid points by adding 4 at a time
                               int step = 4;

                               // The mesh vertices give matching points: their X, Y, Z is a
                               // direction on the sphere and S, T is the texture position in the
                               // camera image.
                               var vertices = cameraWindow.MeshVertices.ToArray();
                               // Every fourth vertex becomes a control point, which keeps the .pto
                               // small.
                               for (int i = 0; i < cameraWindow.MeshVertices.Count(); i += step)
                               {
                                   //Need conversion because the entire context is rotated with the GlobalYaw of the BlueFOX (some back and forth is required because of the original swap X and Z problem)	
                                   //First store the 'horizontal flip' as normal coordinate (there probably are better ways to do this) 
                                   var vCoordinate = flipNeeded(vertices[i], cameraWindow.HorizontalFlip, cameraWindow.VerticalFlip);
                                   //Second: apply rotation of stream in case the camera was pointed in a different direction
                                   vCoordinate = ApplyRotation(vCoordinate, globalRoll, globalPitch, globalYaw);
                                   //Third: convert points to equirectangular coordinates
                                   vCoordinate = ConvertToEquirectangularVertexNormalized(vCoordinate);
                                   //Fourth: convert points to texture space
                                   vCoordinate = ConvertToImageCoordinates(vCoordinate, panoramaSize, imageSize);

                                   // Pairs panorama pixel (X wrapped into the width, Y) with
                                   // camera pixel (S, T). Adding the width before the modulo wraps
                                   // negative columns: -100 becomes (2048 - 100) % 2048 = 1948.
                                   HuginUtils.ControlPoint controlPoint = new HuginUtils.ControlPoint(new HuginUtils.ImagePoint(0, (imageLine.size.Width + Convert.ToInt32(vCoordinate.X)) % imageLine.size.Width, Convert.ToInt32(vCoordinate.Y)), new HuginUtils.ImagePoint(dict[cameraWindow.StreamIndex], Convert.ToInt32(vCoordinate.S), Convert.ToInt32(vCoordinate.T)));
                                   pto.control_points.Add(controlPoint);
                               }
                           }
                       }
                   }

                   // Finally save the PTO in the directory
                   System.IO.File.WriteAllText(Path.Combine(projectDir, sphereFileName), HuginUtils.createPTOScript(pto));
               }
           }

        }

        /// <summary>
        /// Runs on the worker thread: builds one IStreamInfo per stream, with a flag per global
        /// frame telling how many camera images of that stream the frame holds, then adds directory
        /// streams and sorts by name.
        /// </summary>
        private void createStreamBars()
        {
			// A new list, so a second build does not append to the old streams.
			_infos = new List<IStreamInfo>();
            int length = 0;
            int j = 0;
            int nrStreams = 0;
            // length is the total frame count; every info gets a flag array this long.
            for (int i = 0; i < _recordings.Count; i++)
            {
                length += _recordings[i].Frames.Count;
            }

            // j is the global offset of the current recording, so its frame f lands at index f +
            // j: frame 5 of a second recording after 100 frames goes to 105.
            for (int r = 0; r < this._recordings.Count; r++)
            {
                var frames = _recordings[r].Frames.ToList();
                for (int f = 0; f < frames.Count; f++)
                {
                    // nrStreams is reused after the loops, where it still holds the entry count of
                    // the last frame scanned.
                    nrStreams = frames[f].ImageIndex.Count();
                    for (int i = 0; i < nrStreams; i++)
                    {
                        var streamName = frames[f].ImageIndex[i].File;

                        // Counts the frame's index entries that share this file, so a file holding
                        // several cameras flags that number.
                        byte nrOfCamsOnFirstStream = (byte)frames[f].ImageIndex.Count(x => x.File == streamName);
                        // Only a stream seen for the first time has its contents fetched, which
                        // limits decoding to one frame per stream.
                        var streamInfoIndex = indexStreamInInfoList(streamName);
                        if (streamInfoIndex< 0) // the stream has not been loaded before, load it now
                        {
                            // Fetches only this stream's contents to decide whether it is audio or
                            // image and to read its image size.
                            var contents = _contentsProvider.GetFrameContents(frames[f], new List<string> { streamName });

                            if (contents.Audio.Count() > 0)
                            {
                                foreach(var audio in contents.Audio){
                                    // One info per audio item, created under the stream's name.
                                    var info = new StreamInfo(r, i, streamName, length);
                                    info.Frames[f + j] = nrOfCamsOnFirstStream;
                                    _infos.Add(info);

                                    // The updater is started right away for each audio info,
                                    // before the bars are shown.
                                    IStreamInfoUpdater updater = StreamInfoUpdaterProvider.Get(info, _recordings[r]);
                                    updater.Start();
                                }
                            }

                            

                            if (contents.Images.Count() > 0)
                            {
                                foreach (var t in contents.Images)
                                {
									// Looked up again because the first image of this stream in
									// the frame may just have created its info.
									int index = indexStreamInInfoList(streamName);
									if (index < 0)
									{
                                        // Image size comes from the first decoded image; that
                                        // image is disposed once it has been measured.
                                        var dimensions = new Size(t.Bitmap.Width, t.Bitmap.Height);
                                        var info = new StreamInfo(r, t.StreamIndex, streamName, length, dimensions);
										info.Frames[f + j] = nrOfCamsOnFirstStream;
										_infos.Add(info);
										t.Dispose();
									}
									else
									{
										_infos[index].Frames[f + j] = nrOfCamsOnFirstStream;
									}
                                }
                            }
                            else
                            {
								// A stream with neither audio nor images still gets a bar, with a
								// zero size and a zero flag.
								var nextIndex = indexStreamInInfoList(streamName);
								if(nextIndex< 0)
								{
                                    var dimensions = new Size(0, 0);
                                    var info = new StreamInfo(r, 0, streamName, length, dimensions);
									info.Frames[f + j] = 0;
									_infos.Add(info);
								}
								else
								{
									_infos[nextIndex].Frames[f + j] = 0;
								}
                            }
                        }
                        else
                        {
                            // Known streams only set their flag, without decoding.
                            _infos[streamInfoIndex].Frames[f + j] = nrOfCamsOnFirstStream;
                        }
                    }
                    // Progress over all frames of all recordings, from the global position j + f.
                    _createStreamBarsWorker.ReportProgress(100 * (j + f) / length);
                }
                // Moves the offset past this recording before the next one starts.
                j += _recordings[r].Frames.Count;
            }
            // The frames were flagged in place; setting the list again counts them for the Info tab.
            _infos.ForEach(x => x.Frames = x.Frames);

            {
                // Directory streams are read from the folder of the last opened recording only.
                var dirInfo = new DirectoryInfo(_selectedPath);
                var streamInfos = _streamInfoBuilder.Directory(dirInfo).ToList();
                // Numbered on from nrStreams; null entries are skipped for numbering but still
                // added.
                streamInfos.ForEach(x =>
				                    {
					                    if (x != null)
					                    {
						                    x.Index = ++nrStreams;
					                    }
				                    });
                _infos.AddRange(streamInfos);
                // Sorted by name so streams keep the same order on every open.
                _infos.Sort((a, b) => a.Name.CompareTo(b.Name)); // Streams always the same order

                _createStreamBarsWorker.ReportProgress(100);
            }
        }

        /// <summary>
        /// Flips the mute flag read by GotoFrame; the button image changes with it.
        /// </summary>
        private void toolStripAudioMute_Click(object sender, EventArgs e)
        {
            if (_audioMuted == true)
            {
                this.toolStripAudioMute.Image = Resources.loudspeaker_delete;
                _audioMuted = false;
            }
            else
            {
                this.toolStripAudioMute.Image = Resources.loudspeaker;
                _audioMuted = true;
            }
        }

        private void toolStripButtonAdd_Click(object sender, EventArgs e)
        {
            addRecording();
        }

        private void toolStripButtonGPS_Click(object sender, EventArgs e)
	    {
		    ShowMapTab(true);
	    }

        private void toolStripButtonUpdate_Click(object sender, EventArgs e)
        {
			AutoUpdater.Start(@"https://updates.example/software/update/update.xml", true);
        }
        private void toolStripCloseRecording_Click(object sender, EventArgs e)
        {
            enableButtons(false);
            closeRecording();
        }


        /// <summary>
        /// Loads the chosen view's .hsf into the viewer and marks its streams on the timeline.
        /// </summary>
        private void toolStripComboBoxView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every item in this list is a SetupFileEntry, so the cast holds for any selection.
            SetupFileEntry entry = (SetupFileEntry)toolStripComboBoxView.SelectedItem;
            string fileName = entry.Directory + "\\" + entry.Name;
            //load hsf file

            if (fileName != "")
            {
                //Create a new CameraServerConfiguration from the hsf file and set it to the framecontext
                CameraServerConfiguration camerasetup = CameraServerConfiguration.CreateFromFile(fileName);
                var id_list = camerasetup.GetStreamIDs();
                var index_list = camerasetup.GetStreamIndices();
                frameViewerControl1.CameraServerConfiguration = camerasetup;
                streamsTab.selectStreams(index_list, id_list);
            }


        }
        /// <summary>
        /// Same loading as the view list, but from any file picked by the user; non-.hsf names are
        /// refused.
        /// </summary>
        private void toolStripEditBrowseView_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Telviren Setup File (*.hsf)|*.hsf|All files (*.*)|*.*";
            //open dialog
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                //get the entered viewfilename
                String fileName = dialog.FileName;
                if (fileName.EndsWith("hsf"))
                {
                    CameraServerConfiguration camerasetup = CameraServerConfiguration.CreateFromFile(fileName);
                    var id_list = camerasetup.GetStreamIDs();
                    var index_list = camerasetup.GetStreamIndices();
                    frameViewerControl1.CameraServerConfiguration = camerasetup;
                    streamsTab.selectStreams(index_list, id_list);
                }
                else
                    MessageBox.Show("Not a valid hsf file", "Not a HSF", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// Renders the viewer as a panorama at the size chosen in the dialog and saves the
        /// screenshot, then restores the old mode and docking.
        /// </summary>
        private void toolStripEquiRect_Click(object sender, EventArgs e)
        {
            RenderMode old_mode = this.frameViewerControl1.GetRenderMode();         
            frameViewerControl1.SetRenderMode(RenderMode.Panoramic);

            EquiRectangularForm eqForm = new EquiRectangularForm();
            if (eqForm.ShowDialog() == DialogResult.OK)
            {
                // Undocking lets the viewer take the exact pixel size of the requested image.
                frameViewerControl1.Dock = DockStyle.None;
                frameViewerControl1.Size = eqForm.getImageSize();


                Bitmap bitmap = frameViewerControl1.ScreenShot();
                bitmap.Save(eqForm.fileName()); 
                bitmap.Dispose();
                 
                
            }
           
            frameViewerControl1.SetRenderMode(old_mode);
            frameViewerControl1.Dock = DockStyle.Fill;
        }

        private void toolStripExport_Click(object sender, EventArgs e)
        {
            initExport(true);
        }

        /// <summary>
        /// Jumps ten frames back; GotoFrame clamps the result to frame 0.
        /// </summary>
        private void toolStripFastBack_Click(object sender, EventArgs e)
        {
            this.GotoFrame(_frameIndex - 10);
        }

        private void toolStripFastForward_Click(object sender, EventArgs e)
        {
            this.GotoFrame(_frameIndex + 10);
        }

        private void toolStripFastLeft_Click(object sender, EventArgs e)
        {
            streamsTab.goFarLeft();
        }

        private void toolStripFastRight_Click(object sender, EventArgs e)
        {
            streamsTab.goFarRight();

        }

        private void toolStripFirstFrame_Click(object sender, EventArgs e)
        {
            this.GotoFrame(0);
        }

        private void toolStripFrameLeft_Click(object sender, EventArgs e)
        {
            streamsTab.goOneFrameLeft();
        }

        private void toolStripFrameRight_Click(object sender, EventArgs e)
        {
            streamsTab.goOneFrameRight();
        }

        private void toolStripLastFrame_Click(object sender, EventArgs e)
        {
            this.GotoFrame(_totalFrames - 1);
        }

        private void toolStripOpenRecording_Click(object sender, EventArgs e)
        {
            this.OpenRecording();
        }

        private void toolStripPause_Click(object sender, EventArgs e)
        {
            pause();

        }

        private void toolStripPlay_Click(object sender, EventArgs e)
        {
            play();
        }


        private void toolStripResetFrames_Click(object sender, EventArgs e)
        {
            streamsTab.removeFrameOffsets();
        }

        private void toolStripSaveRecording_Click(object sender, EventArgs e)
        {
            saveRecording();
        }

        private void toolStripSingleBack_Click(object sender, EventArgs e)
        {
            this.GotoFrame(_frameIndex - 1);
        }

        private void toolStripSingleForward_Click(object sender, EventArgs e)
        {
            this.GotoFrame(_frameIndex + 1);
        }

        /// <summary>
        /// Creates the ExportWorker on first use, with the same settings as initExport, and takes a
        /// snapshot of the shown global frame.
        /// </summary>
        private void toolStripSnapshot_Click(object sender, EventArgs e)
        {
            if (this._export == null)
            {
                this._export = new ExportWorker(this._recordings, this._infos, this._offScreenWindow, 1000 / this._frameIntervalMs, this.mem);
                this._export.ExportDone += this._export_exportDone;
                this._export.ExportProgress += this._export_exportProgress;
            }

            this._export.TakeSnapshot(_frameIndex);
        }


        private void toolStripStop_Click(object sender, EventArgs e)
        {
            stop();
        }


        private void toolStripStreamDelete_Click(object sender, EventArgs e)
        {
            this.streamsTab.deleteTicks();
            this.updateStreamInfoTextBox(false);
        }


        private void toolStripStreamIn_Click(object sender, EventArgs e)
        {
            this.streamsTab.addTick("in");
            this.updateStreamInfoTextBox(false);
        }

        private void toolStripStreamOut_Click(object sender, EventArgs e)
        {
            this.streamsTab.addTick("out");
            this.updateStreamInfoTextBox(false);
        }

        private void toolStripStreamZoomIn_Click(object sender, EventArgs e)
        {
        }

        private void toolStripStreamZoomOut_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pauses and returns to the first frame; while the form is disposing the jump is skipped.
        /// </summary>
        private void stop()
        {
            _playing = false;
            toolStripPlay.Image = Resources.media_play_green;

            // Without recordings there is no frame to show.
            if (_recordings.Count != 0 && _state != ProgramState.DISPOSING)
            {
                GotoFrame(0);
            }

        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            stop();

        }

        /// <summary>
        /// Sends the checked image streams to the viewer and plays the last checked non-image
        /// stream through the audio decoder.
        /// </summary>
        private void streamsTab_CheckedStreamsChanged(object sender, EventArgs e)
        {
            var selectedStreams = streamsTab.getSelectedStreams();
            var selectedStreamNames = new List<string>();
            IStreamInfo info = null;
            for (int i = 0; i < selectedStreams.Count; i++)
            {
                // Image streams go to the viewer by name; a non-image stream replaces any found
                // before.
                if(selectedStreams[i].IsImage){
                    selectedStreamNames.Add(selectedStreams[i].Name);
                } else {
                    info = selectedStreams[i];
                }
            }
            // Without a checked non-image stream, no audio is played.
            if (info != null)
            {
                this._audioDecoder.PlayAudio(info);
                
            }
            frameViewerControl1.ShowSelection(selectedStreamNames);
        }

        private void streamsTab_SelectedStreamChanged(object sender, EventArgs e)
        {
            this.updateStreamInfoTextBox(true);
            this.ToggleStreamToolStripItems();
        }

        private void streamsTab_SizeChanged(object sender, EventArgs e)
        {
            streamsTab.aSizeChangeOccured();
        }

        private void streamsTabIndexChanged(object sender, EventArgs e)
        {
            GotoFrame(streamsTab.Value);
        }

        /// <summary>
        /// Enables each stream tool strip item according to its factory in Tag and the selected
        /// stream; items without a factory are left as they are.
        /// </summary>
        private void ToggleStreamToolStripItems()
        {
            var streamInfo = streamsTab.getSelectedStream();

            foreach (ToolStripItem item in this.toolStripStreams.Items)
            {
                var f = item.Tag as IStreamInfoFactory;
                if (f != null)
                {
                    item.Enabled = f.IsToolStripItemEnabledForStream(item, streamInfo);
                }
            }
        }

        /// <summary>
        /// Toggles the timeline between play and edit mode; the button shows the mode it switches
        /// to.
        /// </summary>
        private void toolStripSwitch_Click(object sender, EventArgs e)
        {

            _toolSwitchOn = !_toolSwitchOn;
            if (_toolSwitchOn)
            {
                this.streamsTab.switchPlayMode(true);
                this.toolStripSwitch.Image = Resources.switch2_on;
                this.toolStripSwitch.Text = "Switch to edit mode";
            }
            else
            {
                this.streamsTab.switchPlayMode(false);
                this.toolStripSwitch.Image = Resources.switch2_off;
                this.toolStripSwitch.Text = "Switch to play mode";
            }
        }

        /// <summary>
        /// Reads the interval as whole meters; text that is not a number resets it to 0, which
        /// plays every frame.
        /// </summary>
        private void toolStripTextInterval_Click(object sender, EventArgs e)
        {
            string txt = toolStripTextInterval.Text;
            try
            {
                int number = System.Convert.ToInt32(txt);
                this._skipEveryXMeter = number;

            }
            catch (FormatException)
            {
                toolStripTextInterval.Text = "0";
                this._skipEveryXMeter = 0;
            }
            
        }


        private void toolStripViewGrid_Click(object sender, EventArgs e)
        {
            setView("Grid");
        }

        private void toolStripViewPanorama_Click(object sender, EventArgs e)
        {
            setView("Panoramic");
        }

        private void toolStripViewSelection_Click(object sender, EventArgs e)
        {
            setView("Selection");
        }

        private void toolStripViewSingle_Click(object sender, EventArgs e)
        {
            setView("Single");
        }

        private void toolStripViewSphere_Click(object sender, EventArgs e)
        {
            setView("Spherical");
        }

        private void toolStripZoomGlass_Click(object sender, EventArgs e)
        {
        }





        /// <summary>
        /// Appends this recording's path, frame count and times to the text shared by all open
        /// recordings, and measures its frame interval.
        /// </summary>
        private void updateInformation(Recording record)
        {
            _recordingInfo += "Recording: " + record.RecordingInfo.Path + Environment.NewLine;
            _recordingInfo += "Total Frame count in Recording: " + record.Frames.Count + Environment.NewLine;
            if (record.Frames.Count > 1)
            {
                var start = record.Frames[0].Stamp;
                var end = record.Frames[record.Frames.Count - 1].Stamp;
                _recordingInfo += "Recording started at: " + start + Environment.NewLine;
                _recordingInfo += "Recording ended at: " + end + Environment.NewLine;
                _recordingInfo += "Length of this recording: " + (end - start) + Environment.NewLine;

                // Each recording with more than one frame overwrites the interval, so the last one
                // counts for export.
                _frameIntervalMs = CalculateTimerInterval(record);
            }

            textBoxStreamInfo.Text = _recordingInfo;
        }

        /// <summary>
        /// Estimates milliseconds per frame by sampling spans of four frames at random places,
        /// sorting the per-frame values and averaging the middle ones; 0 or less falls back to
        /// 1000.
        /// </summary>
        private int CalculateTimerInterval(Recording record)
        {
            // About one sample per 200 frames: 1000 frames give 5 samples.
            var n = record.Frames.Count / 200;
            // Short recordings use 4 samples, or fewer when there are fewer than 5 frames: 2
            // frames give 1.
            n = (n < 4) ?  Math.Min(4, record.Frames.Count - 1) : n;

            var l = new List<double>(n);

            var r = new Random();
            for (var i = 0; i != n; ++i)
            {
                // Starting points stay five frames short of the end so the span below mostly fits.
                var f = Math.Min(r.Next(0, Math.Max(1, record.Frames.Count - 5)), record.Frames.Count);
                var stat = record.Frames[f].Stamp;
                // The end index is clamped to the last frame.
                var end = record.Frames[Math.Min(f + 4, record.Frames.Count - 1)].Stamp;
                var dur = (end - stat).TotalMilliseconds;
                // Each span counts as four intervals, or as many as there are frames when fewer
                // than four.
                l.Add(dur / Math.Min(4, record.Frames.Count));
            }

            // Sorted so the average below leaves out the smallest and largest values.
            l.Sort();
            // With 5 samples it skips 1 and averages the next 2, the 2nd and 3rd smallest; with
            // fewer than 4 samples it starts at the smallest.
            var interval = (int)(l.Skip((n < 4) ? 0 : (n / 4)).Take((n < 2) ? 1 : (n / 2)).Average());
            // A zero or negative result falls back to 1000 ms, so export then runs at 1 frame per
            // second.
            return (interval <= 0) ? 1000 : interval;
        }

        /// <summary>
        /// Shows the recording text plus, for the selected stream, its index, frame count and
        /// export fragments; with updateViewer set the viewer switches to that stream.
        /// </summary>
        private void updateStreamInfoTextBox(bool updateViewer)
        {
            setTextBoxStreamInfoText(this._recordingInfo);
            var selectedStream = streamsTab.getSelectedStream();
            if (selectedStream != null)
            {

                setTextBoxCurrentStreamText(selectedStream.Name);
                var infoStr = this._recordingInfo + Environment.NewLine + "Info on stream '" + selectedStream.Name + "'" + Environment.NewLine + "Stream index: " + selectedStream.Index + Environment.NewLine + "nr of frames: '" + selectedStream.getTotalNrFrames() + "'" + Environment.NewLine;

                var _frags = selectedStream.GetFragments();
                infoStr += "nr fragments to export: " + _frags.Count + Environment.NewLine;
                for (int i = 0; i < _frags.Count; i++)
                {
					infoStr += "Fragment " + i + ": in = " + _frags[i].In.Index + ", out = " + _frags[i].Out.Index + Environment.NewLine;
                }
                setTextBoxStreamInfoText(infoStr);
                if (updateViewer)
                {
                    frameViewerControl1.SetStreamIndex(selectedStream.Index);
                }
            }
            else
            {
                setTextBoxCurrentStreamText("");
            }
        }

        private void updateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AutoUpdater.Start(@"https://updates.example/software/update/update.xml", true);
        }

        /// <summary>
        /// Text that is not a number leaves the gamma unchanged; a valid value is stored and the
        /// current frame is decoded again.
        /// </summary>
        private void gammaTextBox_Leave(object sender, EventArgs e)
        {
            float tempGamma = 0;
            bool validGamma = float.TryParse(gammaTextBox.Text, out tempGamma);
            if(validGamma)
            {
                this._contentsProvider.ImageOptions.Decoding.gamma = tempGamma;
                RefreshFrame();
            }
        }

        private void saturationTextBox_Leave(object sender, EventArgs e)
        {
            float tempSaturation = 0;
            bool validSaturation = float.TryParse(saturationTextBox.Text, out tempSaturation);
            if (validSaturation)
            {
                this._contentsProvider.ImageOptions.Decoding.saturation = tempSaturation;
                RefreshFrame();
            }
        }

        /// <summary>
        /// The change applies to the shared contents provider, so it affects both the viewer and
        /// later exports.
        /// </summary>
        private void sharpeningCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this._contentsProvider.ImageOptions.Decoding.sharpening = sharpeningCheckBox.Checked;
            RefreshFrame();
        }

        private void noiseRemovalCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this._contentsProvider.ImageOptions.Decoding.noiseReduction = noiseRemovalCheckBox.Checked;
            RefreshFrame();
        }
        #endregion

        #endregion

        /// <summary>
        /// Carries the chosen method and its progress window into _importWorker_DoWork through
        /// RunWorkerAsync.
        /// </summary>
        private class ImportJob
        {
            public IImportMethod Method { get; set; }

            public ProgressWindow ProgressWindow { get; set; }
        }

        /// <summary>
        /// Matches the text setters so they can re-invoke themselves on the UI thread.
        /// </summary>
        private delegate void SetTextCallback(string text);
    }
}
