/*
 * Scans a chosen folder tree for recording folders, gives each one a pos file, and runs a
 * position-fixing plug-in over them on a background worker. Plug-ins are loaded through MEF into a
 * combo box. The UI thread fills the folder list, the pos-file mapping, the advanced settings and
 * the build file. After each change it calls ValidateStages, which enables the numbered steps one
 * after another. startButton_Click packs the current choices into a Job and starts the worker. The
 * worker works through each folder in turn: it copies the build file, handles frames.xml, then
 * runs the plug-in. RunWorkerCompleted re-enables the controls and prints a summary. Every user
 * choice is saved to Settings.Default as soon as it changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Telviren.SDK.Data.Entities;
using PositionFixer;
using PositionFixer.Views;
using Tools.CoordinateMatching;
using Application = System.Windows.Forms.Application;
using Settings = Telviren.Tools.PositionFixer.Properties.Settings;

namespace Telviren.Tools.PositionFixer {
    /// <summary>
    /// The worker reads the scan results and the pos-file mapping straight from the fields below.
    /// During a run, ToggleRunningControls disables the directory box and the pos-file button,
    /// which are the inputs that would replace them.
    /// </summary>
    public class MainForm : Form {
        /// <summary>
        /// Win32 values: WM_VSCROLL is 0x115 and SB_BOTTOM is 7.
        /// </summary>
        private const int SB_BOTTOM = 7;
        private const int WM_VSCROLL = 277;

        /// <summary>
        /// Only these exact capitalised forms are replaced. A folder name with "mar" or "MAR" keeps
        /// the letters, so the day-first pattern finds no date in it.
        /// </summary>
        private static readonly Dictionary<string, int> Months = new Dictionary<string, int> {
            { "Jan", 1 },
            { "Feb", 2 },
            { "Mar", 3 },
            { "Apr", 4 },
            { "May", 5 },
            { "Jun", 6 },
            { "Jul", 7 },
            { "Aug", 8 },
            { "Sep", 9 },
            { "Oct", 10 },
            { "Nov", 11 },
            { "Dec", 12 }
        };

        /// <summary>
        /// Keys are the folder paths exactly as stored in _recordingFolders.
        /// </summary>
        private IDictionary<string, string> _posFilesPerRecording = new Dictionary<string, string>();
        /// <summary>
        /// Full folder paths from the last scan. Each scan replaces the list. It is cleared when
        /// the path does not exist or the scan throws. The worker walks it by index.
        /// </summary>
        private List<string> _recordingFolders = new List<string>();
        /// <summary>
        /// Stays null until the settings editor has been shown. The editor gets the previous value
        /// back as its input, and each context built afterwards carries it. Choosing another
        /// algorithm does not reset it.
        /// </summary>
        private IPositionFixingAlgorithmSettings _advancedSettings;
        /// <summary>
        /// Set only when a single pos file is chosen. While it is non-empty, each rescan maps every
        /// folder found to this one file.
        /// </summary>
        private string _currentPosfile;
        /// <summary>
        /// Stays null until a file is picked. Job.HasBuildFile then decides whether the copy step
        /// runs.
        /// </summary>
        private System.IO.FileInfo _buildFile;

        private IContainer components;
        private ComboBox comboBox1;
        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private GroupBox groupBox2;
        private TableLayoutPanel tableLayoutPanel2;
        private Label lblSelectTimeOffsetDesc;
        private Label lblSelectBaseDirDesc;
        private Label lblSelectPosFileDesc;
        /// <summary>
        /// The range set in InitializeComponent is ±1,000,000,000 ms (about 11.6 days), in steps of
        /// 1000.
        /// </summary>
        private NumericUpDown nudTimeOffset;
        private TextBox recordingsDirectory;
        private Button browseRecordingDirectoryButton;
        private Button browsePosFilesButton;
        private TextBox tbLogMessages;
        private ProgressBar progressBar1;
        private Button startButton;
        private GroupBox groupBox3;
        private GroupBox groupBox4;
        private BackgroundWorker backgroundWorker1;
        private Label posFilesLabel;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private Label label2;
        private CheckBox regenerateFrames;
        private ComboBox framesTimeZoneComboBox;
        private Label framesTimeZoneComboBoxLabel;
        private Label posTimeZoneComboBoxLabel;
        private ComboBox posTimeZoneComboBox;
        private Button advancedSettingsButton;
        private Label label3;
        private Button buttonSelectBuildFile;
        private ToolStripMenuItem reportsToolStripMenuItem;
        private ToolStripMenuItem framesToolStripMenuItem;
        private ToolStripMenuItem fileToolStripMenuItem1;
        private ToolStripMenuItem selectFilesFoldersToolStripMenuItem;
        private ToolStripMenuItem myProjectToolStripMenuItem;

        /// <summary>
        /// Takes a snapshot of the UI choices on the UI thread before a run. The worker reads it
        /// from e.Argument instead of reading those controls.
        /// </summary>
        private class Job {
            public FileInfo BuildFile { get; set; }
            public IPositionFixingAlgorithm Algorithm { get; set; }
            public TimeZoneInfo FramesTimeZone { get; set; }
            public TimeZoneInfo PosTimeZone { get; set; }
            public bool RegenerateFramesXml { get; set; }
            public bool HasBuildFile {
                // FileInfo caches its state on first access, so Exists reflects the first check
                // unless the object is refreshed.
                get { return BuildFile != null && BuildFile.Exists; }
            }
        }

        /// <summary>
        /// A recording is in at most one list. Skipped recordings are in neither.
        /// </summary>
        private class ResultSummary {
            /// <summary>
            /// Both lists are created up front, so the worker can call Add and the completion
            /// handler can read Count without null checks.
            /// </summary>
            public ResultSummary() {
                SuccessRecordings = new List<string>();
                FailedRecordings = new List<string>();
            }

            public List<string> FailedRecordings { get; private set; }
            public List<string> SuccessRecordings { get; private set; }
        }

        public MainForm() {
            InitializeComponent();
            LoadPlugins();
            // The saved name is read before DataSource is set, because binding raises
            // comboBox1_SelectedIndexChanged, which saves the current text. LoadPlugins must
            // already have filled Algorithms.
            var usedAlgo = Settings.Default.SelectedAlgorithm;
            // Binding a non-empty list selects the first plug-in and raises SelectedIndexChanged,
            // which saves that plug-in's name. The restore below then overwrites that choice.
            comboBox1.DataSource = Algorithms;
            if (!string.IsNullOrEmpty(usedAlgo)) {
                // The search is an exact match on each plug-in's displayed Name. If the saved name
                // is no longer among the loaded plug-ins, the first item stays selected.
                var index = comboBox1.FindStringExact(usedAlgo);

                if (index >= 0) {
                    comboBox1.SelectedIndex = index;
                }
            }
        }

        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        [ImportMany(typeof(IPositionFixingAlgorithm))]
        private List<IPositionFixingAlgorithm> Algorithms { get; set; }

        /// <summary>
        /// Maps each folder to the date found in its last path segment. For example,
        /// "Drive_2021-03-12" gives the key 2021-03-12. "run 12-Mar-2021" becomes "run 12-03-2021"
        /// and then gives 2021-03-12 through the day-first pattern. A year-first match goes through
        /// ParseExact, which throws on an impossible date such as 2021-13-01. A day-first match
        /// that cannot be parsed only leaves that folder out.
        /// </summary>
        private static ILookup<DateTime, string> GetRecordingDates(IEnumerable<string> recordingFolders) {
            var ret = new List<KeyValuePair<DateTime, string>>();

            // The yyyy-MM-dd pattern is tried first. Because the leading ".*" is greedy, the last
            // date-like run in the name is captured.
            var yearFirstDates = new Regex(@".*(\d{4}-\d{2}-\d{2}).*");
            // Tried only when the year-first pattern finds nothing in the same name.
            var dayFirstDates = new Regex(@".*(\d{2}-\d{2}-\d{4}).*");

            foreach (var x in recordingFolders) {
                var preparedPath = PrepareForDateFromPath(x);
                var yearFirstMatch = yearFirstDates.Match(preparedPath);

                if (yearFirstMatch.Success) {
                    ret.Add(
                        new KeyValuePair<DateTime, string>(
                            DateTime.ParseExact(
                                yearFirstMatch.Groups[1].Value,
                                "yyyy-MM-dd",
                                CultureInfo.InvariantCulture),
                            x));
                } else {
                    // This fallback runs only when there is no yyyy-MM-dd run anywhere in the
                    // prepared name.
                    var dayFirstMatch = dayFirstDates.Match(preparedPath);
                    DateTime numeralDate;

                    if (dayFirstMatch.Success && DateTime.TryParseExact(
                                  dayFirstMatch.Groups[1].Value,
                                  "dd-MM-yyyy",
                                  CultureInfo.InvariantCulture,
                                  DateTimeStyles.None,
                                  out numeralDate)) {
                        ret.Add(
                          new KeyValuePair<DateTime, string>(
                              numeralDate,
                              x));
                    }
                }
            }

            // Folders with the same date are grouped under one key, so Count is the number of
            // distinct dates. Folders with no recognisable date are absent.
            return ret.ToLookup(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Decides whether a folder is a recording. It first requires that a Recording can be built
        /// from the path. It then checks the file names in the folder, not in its subfolders,
        /// against the markers below.
        /// </summary>
        private static bool IsValidRecording(string directory) {
            try {
                // If constructing a Recording throws, the catch below reports the folder as not a
                // recording.
                new Recording(directory);

                // Existence is checked only after the Recording constructor has returned without
                // throwing.
                var di = new DirectoryInfo(directory);

                if (!di.Exists) {
                    return false;
                }

                // Names are lower-cased, so the checks ignore case. Any .idx file alone qualifies,
                // since its own base name matches. Otherwise a .pgr and .xml pair sharing a base
                // name qualifies.
                var fileNames = di.GetFiles().Select(x => x.Name.ToLowerInvariant()).ToList();
                // Either of these names alone is enough. Any letter case matches, because the
                // names were lower-cased.
                if (fileNames.Contains("index.hrs") || fileNames.Contains("frames.xml")) {
                    return true;
                }

                var baseNames = fileNames.Select(Path.GetFileNameWithoutExtension).ToList();

                foreach (var f in baseNames) {
                    if (fileNames.Contains(f + ".idx")) {
                        return true;
                    }
                }

                // The same base names are computed again for the .pgr/.xml pair test. For example,
                // "cam.PGR" and "cam.xml" both lower-case to the base name "cam", so the folder
                // qualifies.
                baseNames = fileNames.Select(Path.GetFileNameWithoutExtension).ToList();

                foreach (var f in baseNames) {
                    if (fileNames.Contains(f + ".pgr") && fileNames.Contains(f + ".xml")) {
                        return true;
                    }
                }
            }
            catch (Exception) { }

            // Reached when no marker is found or when anything above throws, including GetFiles on
            // a folder that cannot be read.
            return false;
        }

        /// <summary>
        /// Puts a copy of the chosen build file into the recording folder as build.txt. The source
        /// file stays where it is, so the same file can go to every recording in a run. The worker
        /// ignores any exception thrown here.
        /// </summary>
        public static void MoveBuildFile(RecordingInfo r, FileInfo buildFile) {
            var destination = new FileInfo(Path.Combine(r.Path, "build.txt"));

            if (destination.Exists) {
                // An existing build.txt is renamed with a ticks suffix, so earlier copies are kept
                // rather than overwritten.
                File.Move(destination.FullName, destination.FullName + "." + DateTime.Now.Ticks);
            }

            // Overwrite is passed as true, so a build.txt that still exists at this point is
            // replaced.
            File.Copy(buildFile.FullName, destination.FullName, true);
        }

        /// <summary>
        /// Keeps only the latest frames.xml as a single .bak. On every path where some file
        /// operation succeeds, frames.xml is gone afterwards. If the old .bak cannot be deleted,
        /// frames.xml is deleted instead, and the following move then fails and is ignored.
        /// </summary>
        private static void MoveFramesXml(RecordingInfo recordingInfo) {
            // Nothing happens when the recording has no frames.xml.
            if (File.Exists(recordingInfo.FramesXmlPath)) {
                var bakPath = recordingInfo.FramesXmlPath + ".bak";

                if (File.Exists(bakPath)) {
                    try {
                        File.Delete(bakPath);
                    }
                    catch {
                        try {
                            // Could not delete. Don't bother
                            File.Delete(recordingInfo.FramesXmlPath);
                        }
                        catch {
                            // Could not do anything
                        }
                    }
                }

                try {
                    // The current frames.xml becomes the single .bak. A later regeneration moves
                    // the next copy into the same name.
                    File.Move(recordingInfo.FramesXmlPath, bakPath);
                }
                catch {
                    try {
                        // Could not move. Don't bother
                        File.Delete(recordingInfo.FramesXmlPath);
                    }
                    catch {
                        // Could not do anything
                    }
                }
            }
        }

        /// <summary>
        /// Turns month abbreviations in the folder's own name into numbers, so that
        /// GetRecordingDates can match numeric patterns.
        /// </summary>
        private static string PrepareForDateFromPath(string path) {
            // Only the last path segment is searched, so a date in a parent folder name is not
            // used.
            var ret = Path.GetFileName(path);

            foreach (var kv in Months) {
                // Every occurrence of a month abbreviation is replaced with its two-digit number,
                // case-sensitively and also inside longer words. "12-Mar-2021" becomes
                // "12-03-2021", which the dd-MM-yyyy pattern then matches; "00.##" pads 3 to "03".
                ret = ret.Replace(kv.Key, kv.Value.ToString("00.##", CultureInfo.InvariantCulture));
            }

            // Each replacement produces only digits, so it cannot create another abbreviation, and
            // the order in which the months are enumerated does not change the result.
            return ret;
        }

        /// <summary>
        /// Appends one line to the log box. This method is called both on the UI thread and,
        /// through the worker and context LogMessage handlers, on the background thread.
        /// </summary>
        private void AddMessage(string message) {
            MethodInvoker invoker = null;
            // Calls from the worker thread are posted to the UI thread in order. BeginInvoke
            // throws if the form's handle does not exist, for example while closing, and that is
            // swallowed.
            if (tbLogMessages.InvokeRequired) {
                try {
                    if (invoker == null) {
                        invoker = delegate { AddMessage(message); };
                    }
                    BeginInvoke(invoker);
                }
                catch {
                }
            }
            else {
                tbLogMessages.AppendText(message + Environment.NewLine);
                // Scrolls the log box to its last line after each append.
                NativeMethods.SendMessage(tbLogMessages.Handle, WM_VSCROLL, (IntPtr)SB_BOTTOM, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Only plug-ins with a settings editor are handled here. The editor's return value
        /// replaces _advancedSettings and is carried into every later context. Validation runs
        /// again because the readiness check gets a context built with those settings.
        /// </summary>
        private void advancedSettingsButton_Click(object sender, EventArgs e) {
            var settingsAlgo = comboBox1.SelectedValue as IPositionFixingAlgorithmWithSettings;

            if (settingsAlgo != null) {
                _advancedSettings = settingsAlgo.ShowSettingsEditor(_advancedSettings);
            }

            ValidateStages();
        }

        /// <summary>
        /// Runs on a thread-pool thread with the Job from startButton_Click. It reads the folder
        /// list and the pos-file mapping fields directly.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e) {
            var job = (Job)e.Argument;
            if (job.Algorithm == null) {
                return;
            }

            // With 4 recordings this is 0.25, so after the second recording 100 * 2 * 0.25 reports
            // 50. With 0 recordings the loop body never runs.
            var progressPerRecording = 1f / (_recordingFolders.Count);
            var summary = new ResultSummary();

            for (int index = 0; index < _recordingFolders.Count; index++) {
                var recordingPath = _recordingFolders[index];

                // A plug-in without the extension interface is treated as needing a pos file.
                var posFileRequired = (job.Algorithm as IPoistionFixingAlgorithmPosExtentions)?.PosFileRequired ?? true;

                var posFile = "";
                // The lookup uses the exact path string from the scan. A mapping built against
                // paths from a different scan finds no entry, and that folder is skipped.
                var success = _posFilesPerRecording.TryGetValue(recordingPath, out posFile);

                if (posFileRequired && (!success || !File.Exists(posFile))) {
                    this.AddMessage("Could not find a pos file for " + recordingPath + ", skipping");
                    // Skipped recordings report no progress. The next reported recording catches
                    // up, because the value is computed from its index.
                    continue;
                }

                // A new Recording is built for every folder, so frame data from one recording is
                // never reused for another.
                var recording = new Recording(recordingPath);

                // Folders that IsLadybugRecording accepts skip the build file copy and frames.xml
                // handling, but still go through the matching step below.
                if (!IsLadybugRecording(recording)) {
                    if (job.HasBuildFile) {
                        try {
                            MoveBuildFile(recording.RecordingInfo, job.BuildFile);
                        }
                        catch (Exception) {
                        }
                    }

                    // According to the logged message, LoadFrames is the call that creates
                    // frames.xml when it is missing.
                    if (!recording.RecordingInfo.HasFramesXml) {
                        this.AddMessage("Creating frames.xml for " + recordingPath);
                        recording.LoadFrames();
                    }
                    else if (job.RegenerateFramesXml) {
                        try {
                            // The existing frames.xml is set aside as .bak before LoadFrames is
                            // called again. Any exception from that step is ignored, and
                            // regeneration goes ahead anyway.
                            MoveFramesXml(recording.RecordingInfo);
                        }
                        catch (Exception) {
                        }

                        this.AddMessage("Regenerating frames.xml for " + recordingPath);
                        recording.LoadFrames();
                    }
                }

                // Algorithms that need no pos file are not run in this loop. For them only the
                // build file and frames.xml steps apply.
                if (posFileRequired) {
                    var ctx = this.ConstructContext(job, recordingPath, posFile);
                    // When the context has no frames set, the recording is left out of both
                    // summary lists and no message is logged for it.
                    if (ctx.FramesSet != null) {
                        var algo =
                            (IPositionFixingAlgorithm)Activator.CreateInstance(job.Algorithm.GetType());
                        int countUpdated = 0;
                        // The frames set is saved only when Match returns true. If it succeeds but
                        // updates nothing, the recording is listed as failed. If it returns false,
                        // the recording appears in neither list.
                        if (algo.Match(ctx, ref countUpdated)) {
                            ctx.FramesSet.Save();
                            if (countUpdated > 0) {
                                summary.SuccessRecordings.Add(recordingPath);
                            }
                            else {
                                summary.FailedRecordings.Add(recordingPath);
                            }
                        }
                    }
                }

                // ReportProgress raises ProgressChanged on the UI thread. For example, with 3
                // folders the third report is Math.Round(100 * 3 * 0.333…), which is 100.
                backgroundWorker1.ReportProgress((int)Math.Round(100 * (index + 1) * progressPerRecording));
            }
            // RunWorkerCompleted reads this summary back. It is not set if the run returned early
            // or threw.
            e.Result = summary;
        }

        /// <summary>
        /// Only recordings without frames.xml that hold a .pgr and .xml pair count. For them the
        /// build file copy and the frames.xml steps are skipped.
        /// </summary>
        private bool IsLadybugRecording(Recording recording) {
            // Only called for folders that passed the scan. The file listing covers just that one
            // folder.
            var di = new DirectoryInfo(recording.RecordingInfo.Path);

            if (!recording.RecordingInfo.HasFramesXml) {
                var fileNames = di.GetFiles().Select(x => x.Name.ToLowerInvariant()).ToList();
                var baseNames = fileNames.Select(Path.GetFileNameWithoutExtension).ToList();

                foreach (var f in baseNames) {
                    if (fileNames.Contains(f + ".pgr") && fileNames.Contains(f + ".xml")) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs on the UI thread. With the designer's default Maximum of 100, 50 percent maps to
        /// 50. A Maximum of 200 would map it to 100.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            // Scales the 0–100 percentage to the bar's Maximum.
            progressBar1.Value = (int)Math.Round(e.ProgressPercentage / 100.0 * progressBar1.Maximum);
        }

        /// <summary>
        /// An exception thrown anywhere in DoWork, for example by a plug-in's Match, ends the whole
        /// run. Only its message is then logged, and the partial summary is not shown.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // The total counts every recording, including skipped ones.
            ToggleRunningControls(true);
            if (e.Error != null) {
                this.AddMessage("Error: " + e.Error.Message);
                return;
            }
            // Example: 5 folders with 3 updated, 1 listed as failed and 1 skipped prints "All
            // done: 3 of 5 recordings updated", then "Failed:" and the one failed path.
            var summary = (ResultSummary)e.Result;
            this.AddMessage(
                String.Format(
                    CultureInfo.CurrentCulture,
                    "All done: {0} of {1} recordings updated",
                    summary.SuccessRecordings.Count,
                    _recordingFolders.Count));

            if (summary.FailedRecordings.Any()) {
                this.AddMessage("Failed:");
                foreach (var fail in summary.FailedRecordings) {
                    this.AddMessage(fail);
                }
            }
        }

        /// <summary>
        /// Fills one time-zone combo box and restores its saved selection from the setting named
        /// after the control, for example "posTimeZoneComboBoxValue".
        /// </summary>
        private void BindTimeZonesComboBox(ComboBox comboBox, ReadOnlyCollection<TimeZoneInfo> timeZones) {
            // The stored name is read before binding. Setting DataSource can raise
            // SelectedIndexChanged, whose handler overwrites this setting. The key is built from
            // the control name, so renaming the combo box breaks the lookup.
            var selectedTimeZone = (string)Settings.Default[comboBox.Name + "Value"];

            // Each combo gets its own list. Separate data sources keep the two selections from
            // being tied to each other.
            comboBox.DataSource = new List<TimeZoneInfo>(timeZones);

            if (!string.IsNullOrEmpty(selectedTimeZone)) {
                // The match is exact against DisplayName, which is the text the
                // SelectedIndexChanged handlers saved.
                var index = comboBox.FindStringExact(selectedTimeZone);

                if (index >= 0) {
                    comboBox.SelectedIndex = index;
                }
            }
            else {
                // FindString is a case-insensitive prefix match on DisplayName. With no stored
                // value, the first zone whose name starts with "(UTC)" is chosen.
                var index = comboBox.FindString("(UTC)");
                if (index >= 0) {
                    comboBox.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Works out the distinct recording dates and uses them to pick either one pos file for all
        /// folders or one per date. Afterwards it updates the label and re-validates the steps.
        /// </summary>
        private void browsePosFilesButton_Click(object sender, EventArgs e) {
            var recordingDates = GetRecordingDates(_recordingFolders);

            // Zero or one distinct date falls back to a single pos file for every folder,
            // including folders without a date.
            if (recordingDates.Count <= 1) {
                // Old single pos file way
                using (var dlg = new OpenFileDialog()) {
                    dlg.Title = "Select pos file";
                    dlg.Filter = @"Pos files (*.pos;*.txt;*.csv;*.xml;*.json)|*.pos;*.txt;*.csv;*.xml;*.json|All files (*.*)|*";

                    if (dlg.ShowDialog() == DialogResult.OK) {
                        _currentPosfile = dlg.FileName;
                        // Every scanned folder, dated or not, is mapped to the same file.
                        _posFilesPerRecording = _recordingFolders.ToDictionary(x => x, x => dlg.FileName);
                    }
                }
            }

            if (recordingDates.Count > 1)
            {
                // The per-date form gets the date lookup. When confirmed, its Result replaces the
                // whole mapping.
                var form = new PosFileSelectionForm(recordingDates);
                if (form.ShowDialog(this) == DialogResult.OK) {
                    _posFilesPerRecording = form.Result;
                }
            }

            // If a dialog is cancelled, the previous mapping is kept. An empty mapping shows "0
            // pos files".
            var distinctFiles = _posFilesPerRecording.Values.Distinct().ToList();

            // Shows the path itself when all folders share one file. Otherwise it shows a count,
            // for example "2 pos files" when two dates map to a.pos and b.pos.
            posFilesLabel.Text = distinctFiles.Count == 1
                                     ? distinctFiles[0]
                                     : _posFilesPerRecording.Values.Distinct().Count() + " pos files";

            ValidateStages();
        }

        /// <summary>
        /// Assigning Text below raises TextChanged, which saves the path and starts a rescan.
        /// </summary>
        private void button1_Click(object sender, EventArgs e) {
            var diag = new FolderBrowserDialog { SelectedPath = recordingsDirectory.Text };

            if (diag.ShowDialog() == DialogResult.OK) {
                recordingsDirectory.Text = diag.SelectedPath;
            }
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "We rely on reflection and need to be sure not to break the app"),
         SuppressMessage(
             "Microsoft.Design",
             "CA1062:Validate arguments of public methods",
             MessageId = "0",
             Justification = "The App is its own worst enemy")]
        private bool? AlgorithmRequiresPosFile() {
            // Returns true unless the selected plug-in implements the extension interface and
            // reports false. An exception thrown by the plug-in also yields true.
            try {
                // Every path returns true or false, never null, so the "?? false" in the callers
                // never takes effect.
                var selectedAlgo = comboBox1.SelectedValue as IPositionFixingAlgorithm;
                if (selectedAlgo is IPoistionFixingAlgorithmPosExtentions) {
                    return ((IPoistionFixingAlgorithmPosExtentions)selectedAlgo).PosFileRequired;
                }
            }
            catch (Exception) {
            }

            return true;
        }

        /// <summary>
        /// Runs during binding in the constructor and on every later selection. It adjusts the
        /// time-zone rows and the settings button to what the chosen plug-in supports, saves the
        /// choice and re-validates.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e) {
            var selectedAlgo = comboBox1.SelectedValue as IPositionFixingAlgorithm;

            if (selectedAlgo != null) {
                // Hidden time-zone pickers still supply their selected values in
                // startButton_Click.
                posTimeZoneComboBox.Visible = posTimeZoneComboBoxLabel.Visible = selectedAlgo.SupportsTimeZones;
                framesTimeZoneComboBox.Visible = framesTimeZoneComboBoxLabel.Visible = selectedAlgo.SupportsTimeZones;

                advancedSettingsButton.Enabled = selectedAlgo is IPositionFixingAlgorithmWithSettings;
            }

            // Text here is the displayed Name of the plug-in, which is what the constructor later
            // searches for.
            Settings.Default.SelectedAlgorithm = comboBox1.Text;
            Settings.Default.Save();

            // When the plug-in needs no pos file, it receives false, so the pos-file and offset
            // steps are disabled.
            if (!(AlgorithmRequiresPosFile() ?? false)) {
                ValidateNoPosStages(AlgorithmRequiresPosFile());
            }

            // Switching back to a plug-in that needs a pos file re-enables those steps according
            // to the current folders and mapping.
            ValidateStages();
        }

        /// <summary>
        /// Builds the context for one folder from the time offset, the advanced settings and the
        /// job's time zones. The offset is read from the control at call time; for example, 3000
        /// becomes a 3-second TimeSpan.
        /// </summary>
        private PositionFixingContext ConstructContext(Job job, string recordingPath, string posFile) {
            var ctx = new PositionFixingContext(
                recordingPath,
                posFile,
                TimeSpan.FromMilliseconds((double)nudTimeOffset.Value),
                _advancedSettings) {
                    FramesTimeZone = job.FramesTimeZone,
                    PosTimeZone = job.PosTimeZone,
                };

            // Each call adds a handler. ValidateStages builds throwaway contexts with a null pos
            // file on every check. During a run the handler fires on the worker thread, and
            // AddMessage marshals it to the UI thread.
            ctx.LogMessage += (s, a) => this.AddMessage(a.Message);
            return ctx;
        }

        /// <summary>
        /// Time zones are not set here. Only startButton_Click fills them, so validation contexts
        /// carry null zones.
        /// </summary>
        private Job ConstructJob() {
            // SelectedValue is the shared plug-in instance from Algorithms. The worker only uses
            // it for its pos-file flag and its type.
            return new Job {
                Algorithm = comboBox1.SelectedValue as IPositionFixingAlgorithm,
                RegenerateFramesXml = regenerateFrames.Checked,
                BuildFile = _buildFile,
            };
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e) {
            Application.Exit();
        }

        private List<string> FindValidRecordingFolders(string baseDir) {
            var validRecordingFolders = new List<string>();

            // Every folder in the tree is tested, the base folder included. A recording nested
            // inside another recording is therefore listed as well.
            var recordingFolders = RecurseDirectories(baseDir);

            foreach (var folder in recordingFolders) {
                if (IsValidRecording(folder)) {
                    validRecordingFolders.Add(folder);
                }
            }
            return validRecordingFolders;
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "We really need the app to be as robust as possible"),
         SuppressMessage(
             "Microsoft.Design",
             "CA1062:Validate arguments of public methods",
             MessageId = "0",
             Justification = "Sorry but there's a verification in place.")]
        private void Form1_Load(object sender, EventArgs e) {
            // The saved path is assigned in InitializeComponent before the TextChanged handler is
            // attached, so the first scan has to start here.
            if (!string.IsNullOrEmpty(recordingsDirectory.Text)) {
                this.OnRecordingDirectorySelected();
            }

            // Binding happens after the scan, so SelectedIndexChanged during binding saves a zone
            // that is then corrected by the restore that follows.
            BindTimeZonesComboBox(posTimeZoneComboBox, TimeZoneInfo.GetSystemTimeZones());
            BindTimeZonesComboBox(framesTimeZoneComboBox, TimeZoneInfo.GetSystemTimeZones());
        }

        /// <summary>
        /// Saves DisplayName, which is the key BindTimeZonesComboBox searches for on the next
        /// start.
        /// </summary>
        private void framesTimeZoneComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            Settings.Default.framesTimeZoneComboBoxValue = framesTimeZoneComboBox.Text;
            Settings.Default.Save();
        }

        private void LoadPlugins() {
            // Scans the assemblies in the executable's folder. ComposeParts fills the private
            // ImportMany property. A composition error propagates out of the constructor.
            var catalog = new DirectoryCatalog(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location));
            var container = new CompositionContainer(catalog);
            container.ComposeParts(this);
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Don't want the app to crash, just (maybe) not contain any files"),
         SuppressMessage(
             "Microsoft.Design",
             "CA1062:Validate arguments of public methods",
             MessageId = "0",
             Justification = "The statement is validated")]
        private void nudTimeOffset_ValueChanged(object sender, EventArgs e) {
            // The same value is also bound to Settings.Default through the control's data binding.
            // Saving here writes it to disk on every step.
            Settings.Default.SelectedOffset = nudTimeOffset.Value;
            Settings.Default.Save();
        }

        /// <summary>
        /// Rescans the directory named in the text box and rebuilds the folder list. It logs how
        /// many recordings were found, then updates which steps are enabled.
        /// </summary>
        private void OnRecordingDirectorySelected() {
            try {
                var di = new DirectoryInfo(recordingsDirectory.Text);
                if (di.Exists) {
                    // Sorted so the processing and report order is stable. Only a single chosen
                    // pos file is reapplied. A per-date mapping is kept as is, and folders missing
                    // from it are skipped at run time.
                    _recordingFolders = FindValidRecordingFolders(recordingsDirectory.Text).OrderBy(s => s).ToList();

                    if (!string.IsNullOrEmpty(_currentPosfile)) {
                        // The mapping is rebuilt so that folders found by this scan also point to
                        // the single file.
                        _posFilesPerRecording = _recordingFolders.ToDictionary(x => x, x => _currentPosfile);
                    }

                    AddMessage("Found " + _recordingFolders.Count + " recordings");
                }
                else {
                    // The old pos-file mapping is kept. With an empty folder list, ValidateStages
                    // disables the pos-file and offset steps.
                    _recordingFolders.Clear();
                }
            }
            catch (Exception) {
                _recordingFolders.Clear();
            }

            ValidateStages();
        }

        private void posTimeZoneComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            Settings.Default.posTimeZoneComboBoxValue = posTimeZoneComboBox.Text;
            Settings.Default.Save();
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Don't want the app to crash, just (maybe) not contain any files"),
         SuppressMessage(
             "Microsoft.Design",
             "CA1062:Validate arguments of public methods",
             MessageId = "0",
             Justification = "The statement is validated")]
        private void recordingDirectory_TextChanged(object sender, EventArgs e) {
            // The path is saved on every keystroke, even while the path is still only partly
            // typed.
            Settings.Default.SelectedPath = recordingsDirectory.Text;
            Settings.Default.Save();
            
            // Runs on every text change, rescanning the whole tree each time.
            OnRecordingDirectorySelected();
        }

        // Used instead of to the Directories have correct level of exception handling
        private string[] RecurseDirectories(string baseDir) {
            // Returns full paths in the order that GetDirectories yields them at each level.
            return RecurseDirectories(new DirectoryInfo(baseDir)).ToArray();
        }

        /// <summary>
        /// The base folder comes first, then each subtree depth-first. A folder whose listing
        /// throws still appears itself, but without its subfolders.
        /// </summary>
        private IEnumerable<string> RecurseDirectories(DirectoryInfo directoryInfo) {
            List<string> ret = new List<string>();

            if (directoryInfo.Exists) {
                // A missing base folder adds nothing. Its GetDirectories call then throws and is
                // caught, so the result is empty.
                ret.Add(directoryInfo.FullName);
            }
            try {
                var dirs = directoryInfo.GetDirectories();

                foreach (var di in dirs) {
                    ret.AddRange(RecurseDirectories(di));
                }
            }
            catch (Exception) {
            }

            return ret;
        }

        private void startButton_Click(object sender, EventArgs e) {
            // Controls are locked before starting, so Start cannot be clicked while the worker is
            // busy.
            ToggleRunningControls(false);
            this.progressBar1.Value = 0;
            var job = this.ConstructJob();

            if (posTimeZoneComboBox.SelectedIndex >= 0) {
                // With no selection, or a hidden combo box that has no selection, the job keeps a
                // null zone.
                job.PosTimeZone = posTimeZoneComboBox.SelectedValue as TimeZoneInfo;
            }

            if (framesTimeZoneComboBox.SelectedIndex >= 0) {
                job.FramesTimeZone = framesTimeZoneComboBox.SelectedValue as TimeZoneInfo;
            }

            // The Job carries the choices made up to this point. The worker reads the time offset
            // from the disabled control.
            backgroundWorker1.RunWorkerAsync(job);
        }

        /// <summary>
        /// The build-file button and the regenerate check box stay enabled. Changing them during a
        /// run has no effect, because the worker takes those choices from the Job. Re-enabling sets
        /// every control here without running ValidateStages again.
        /// </summary>
        private void ToggleRunningControls(bool enabled) {
            startButton.Enabled = enabled;
            comboBox1.Enabled = enabled;
            recordingsDirectory.Enabled = enabled;
            nudTimeOffset.Enabled = enabled;
            posTimeZoneComboBox.Enabled = enabled;
            framesTimeZoneComboBox.Enabled = enabled;

            browsePosFilesButton.Enabled = enabled;
            browseRecordingDirectoryButton.Enabled = enabled;
            advancedSettingsButton.Enabled = enabled && comboBox1.SelectedValue is IPositionFixingAlgorithmWithSettings;
        }

        /// <summary>
        /// Used when the selected plug-in needs no pos file. The Start button depends only on there
        /// being folders and on the plug-in's readiness check.
        /// </summary>
        private void ValidateNoPosStages(bool? enable) {
            bool basedirOk = _recordingFolders.Any();

            // A null value means enabled. The time offset stays disabled in this mode.
            this.lblSelectPosFileDesc.Enabled = enable ?? true;
            this.browsePosFilesButton.Enabled = enable ?? true;
            this.lblSelectTimeOffsetDesc.Enabled = false;
            this.nudTimeOffset.Enabled = false;
            if (basedirOk) {
                var job = this.ConstructJob();
                // Readiness is checked against the first folder, with a null pos file.
                var ctx = this.ConstructContext(job, _recordingFolders[0], null);
                this.startButton.Enabled = job.Algorithm != null && job.Algorithm.IsReadyForProcessing(ctx);
            }
        }

        private void ValidateStages() {
            if (!(AlgorithmRequiresPosFile() ?? false)) {
                ValidateNoPosStages(AlgorithmRequiresPosFile());
                return;
            }

            // The pos-file step opens once folders exist, the offset step once a mapping exists.
            // Start also needs the plug-in to be ready for the first folder only. With no folders,
            // the Start button keeps its previous state.
            bool basedirOk = _recordingFolders.Any();
            // Any() only tests that the mapping has entries. Folders missing from it, or entries
            // pointing to absent files, show up as skips during the run.
            bool posFileOk = basedirOk && _posFilesPerRecording.Any();

            this.lblSelectPosFileDesc.Enabled = basedirOk;
            this.browsePosFilesButton.Enabled = basedirOk;

            this.lblSelectTimeOffsetDesc.Enabled = posFileOk;
            this.nudTimeOffset.Enabled = posFileOk;

            if (basedirOk) {
                var job = this.ConstructJob();
                var ctx = this.ConstructContext(job, _recordingFolders[0], null);
                this.startButton.Enabled = posFileOk && job.Algorithm != null && job.Algorithm.IsReadyForProcessing(ctx);
            }
        }

        private void buttonSelectBuildFile_Click(object sender, EventArgs e) {
            using (var dlg = new OpenFileDialog()) {
                dlg.Title = "Select build.txt file";
                dlg.Filter = @"Build file (*.txt;)|*.txt;";

                if (dlg.ShowDialog() == DialogResult.OK) {
                    // The FileInfo is created at selection time. The button shows only the file
                    // name, not the full path.
                    _buildFile = new FileInfo(dlg.FileName);
                    buttonSelectBuildFile.Text = _buildFile.Name;
                }
            }
        }

        private void framesToolStripMenuItem_Click(object sender, EventArgs e) {
            // opens the winforms of reporting for multiple recordings
            if (_recordingFolders != null && _recordingFolders.Any()) {
                // Opens modally with the current folder list. Nothing happens when the list is
                // empty.
                var ReportingForm = new ReportingView(_recordingFolders);
                ReportingForm.ShowDialog();
            }
        }

        private void selectFilesFoldersToolStripMenuItem_Click(object sender, EventArgs e) {
            if (_recordingFolders != null && _recordingFolders.Any()) {
                // Opens without blocking the main window, with the folder list as it stands now.
                // Later rescans replace the field with a new list rather than changing this one.
                var fileTransfer = new FileTransfer(_recordingFolders);
                fileTransfer.Show();
            }
            else {
                MessageBox.Show("No Recording have been selected");
            }
        }

        private void myProjectToolStripMenuItem_Click(object sender, EventArgs e) {
            // Unlike the other two menu handlers, this one does not check the folder list and
            // passes along the current text of the directory box.
            var recordingDirectory = new DirectoryInfo(this.recordingsDirectory.Text);
            var myProject = new ProjectTransfer(_recordingFolders, recordingDirectory);
            myProject.Show();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The saved path and offset are assigned before their TextChanged and
        /// ValueChanged handlers are attached, so those assignments raise no handler calls. Both
        /// controls are also data-bound to Settings.Default.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(MainForm));
            this.comboBox1 = new ComboBox();
            this.groupBox1 = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.framesTimeZoneComboBox = new ComboBox();
            this.framesTimeZoneComboBoxLabel = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.regenerateFrames = new CheckBox();
            this.posTimeZoneComboBoxLabel = new Label();
            this.posTimeZoneComboBox = new ComboBox();
            this.advancedSettingsButton = new Button();
            this.label3 = new Label();
            this.buttonSelectBuildFile = new Button();
            this.groupBox2 = new GroupBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.recordingsDirectory = new TextBox();
            this.lblSelectTimeOffsetDesc = new Label();
            this.lblSelectBaseDirDesc = new Label();
            this.lblSelectPosFileDesc = new Label();
            this.nudTimeOffset = new NumericUpDown();
            this.browseRecordingDirectoryButton = new Button();
            this.browsePosFilesButton = new Button();
            this.posFilesLabel = new Label();
            this.tbLogMessages = new TextBox();
            this.progressBar1 = new ProgressBar();
            this.startButton = new Button();
            this.groupBox3 = new GroupBox();
            this.groupBox4 = new GroupBox();
            this.backgroundWorker1 = new BackgroundWorker();
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.reportsToolStripMenuItem = new ToolStripMenuItem();
            this.framesToolStripMenuItem = new ToolStripMenuItem();
            this.fileToolStripMenuItem1 = new ToolStripMenuItem();
            this.selectFilesFoldersToolStripMenuItem = new ToolStripMenuItem();
            this.myProjectToolStripMenuItem = new ToolStripMenuItem();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)this.nudTimeOffset).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            this.comboBox1.DisplayMember = "Name";
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(106, 7);
            this.comboBox1.Margin = new Padding(3, 7, 3, 3);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(208, 21);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Location = new System.Drawing.Point(495, 26);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(324, 210);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Settings";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32.7044F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 67.2956F));
            this.tableLayoutPanel1.Controls.Add(this.framesTimeZoneComboBox, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.framesTimeZoneComboBoxLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBox1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.regenerateFrames, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.posTimeZoneComboBoxLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.posTimeZoneComboBox, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.advancedSettingsButton, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonSelectBuildFile, 1, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 11F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(318, 191);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // framesTimeZoneComboBox
            // 
            this.framesTimeZoneComboBox.DisplayMember = "DisplayName";
            this.framesTimeZoneComboBox.Dock = DockStyle.Fill;
            this.framesTimeZoneComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.framesTimeZoneComboBox.FormattingEnabled = true;
            this.framesTimeZoneComboBox.Location = new System.Drawing.Point(106, 105);
            this.framesTimeZoneComboBox.Name = "framesTimeZoneComboBox";
            this.framesTimeZoneComboBox.Size = new System.Drawing.Size(209, 21);
            this.framesTimeZoneComboBox.TabIndex = 8;
            this.framesTimeZoneComboBox.SelectedIndexChanged += new EventHandler(this.framesTimeZoneComboBox_SelectedIndexChanged);
            // 
            // framesTimeZoneComboBoxLabel
            // 
            this.framesTimeZoneComboBoxLabel.AutoSize = true;
            this.framesTimeZoneComboBoxLabel.Dock = DockStyle.Fill;
            this.framesTimeZoneComboBoxLabel.Location = new System.Drawing.Point(3, 102);
            this.framesTimeZoneComboBoxLabel.Name = "framesTimeZoneComboBoxLabel";
            this.framesTimeZoneComboBoxLabel.Size = new System.Drawing.Size(97, 27);
            this.framesTimeZoneComboBoxLabel.TabIndex = 7;
            this.framesTimeZoneComboBoxLabel.Text = "Frames time zone:";
            this.framesTimeZoneComboBoxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(97, 31);
            this.label1.TabIndex = 2;
            this.label1.Text = "Algorithm";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(97, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Regenerate frames";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // regenerateFrames
            // 
            this.regenerateFrames.AutoSize = true;
            this.regenerateFrames.Location = new System.Drawing.Point(106, 58);
            this.regenerateFrames.Name = "regenerateFrames";
            this.regenerateFrames.Size = new System.Drawing.Size(15, 14);
            this.regenerateFrames.TabIndex = 4;
            this.regenerateFrames.UseVisualStyleBackColor = true;
            // 
            // posTimeZoneComboBoxLabel
            // 
            this.posTimeZoneComboBoxLabel.AutoSize = true;
            this.posTimeZoneComboBoxLabel.Dock = DockStyle.Fill;
            this.posTimeZoneComboBoxLabel.Location = new System.Drawing.Point(3, 75);
            this.posTimeZoneComboBoxLabel.Name = "posTimeZoneComboBoxLabel";
            this.posTimeZoneComboBoxLabel.Size = new System.Drawing.Size(97, 27);
            this.posTimeZoneComboBoxLabel.TabIndex = 5;
            this.posTimeZoneComboBoxLabel.Text = "POS time zone:";
            this.posTimeZoneComboBoxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // posTimeZoneComboBox
            // 
            this.posTimeZoneComboBox.DisplayMember = "DisplayName";
            this.posTimeZoneComboBox.Dock = DockStyle.Fill;
            this.posTimeZoneComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.posTimeZoneComboBox.FormattingEnabled = true;
            this.posTimeZoneComboBox.Location = new System.Drawing.Point(106, 78);
            this.posTimeZoneComboBox.Name = "posTimeZoneComboBox";
            this.posTimeZoneComboBox.Size = new System.Drawing.Size(209, 21);
            this.posTimeZoneComboBox.TabIndex = 6;
            this.posTimeZoneComboBox.SelectedIndexChanged += new EventHandler(this.posTimeZoneComboBox_SelectedIndexChanged);
            // 
            // advancedSettingsButton
            // 
            this.advancedSettingsButton.Location = new System.Drawing.Point(106, 132);
            this.advancedSettingsButton.Name = "advancedSettingsButton";
            this.advancedSettingsButton.Size = new System.Drawing.Size(136, 32);
            this.advancedSettingsButton.TabIndex = 9;
            this.advancedSettingsButton.Text = "Advanced settings...";
            this.advancedSettingsButton.UseVisualStyleBackColor = true;
            this.advancedSettingsButton.Click += new EventHandler(this.advancedSettingsButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(2, 31);
            this.label3.Margin = new Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(99, 24);
            this.label3.TabIndex = 10;
            this.label3.Text = "Build file";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonSelectBuildFile
            // 
            this.buttonSelectBuildFile.Dock = DockStyle.Fill;
            this.buttonSelectBuildFile.Location = new System.Drawing.Point(105, 33);
            this.buttonSelectBuildFile.Margin = new Padding(2);
            this.buttonSelectBuildFile.Name = "buttonSelectBuildFile";
            this.buttonSelectBuildFile.Size = new System.Drawing.Size(211, 20);
            this.buttonSelectBuildFile.TabIndex = 11;
            this.buttonSelectBuildFile.Text = "...";
            this.buttonSelectBuildFile.UseVisualStyleBackColor = true;
            this.buttonSelectBuildFile.Click += new EventHandler(this.buttonSelectBuildFile_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.tableLayoutPanel2);
            this.groupBox2.Location = new System.Drawing.Point(12, 26);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(477, 137);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Steps";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel2.Controls.Add(this.recordingsDirectory, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblSelectTimeOffsetDesc, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblSelectBaseDirDesc, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblSelectPosFileDesc, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.nudTimeOffset, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.browseRecordingDirectoryButton, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.browsePosFilesButton, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.posFilesLabel, 1, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(471, 118);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // recordingsDirectory
            // 
            this.recordingsDirectory.DataBindings.Add(new Binding("Text", Settings.Default, "SelectedPath", true, DataSourceUpdateMode.OnPropertyChanged));
            this.recordingsDirectory.Dock = DockStyle.Fill;
            this.recordingsDirectory.Location = new System.Drawing.Point(203, 10);
            this.recordingsDirectory.Margin = new Padding(3, 10, 3, 3);
            this.recordingsDirectory.Name = "recordingsDirectory";
            this.recordingsDirectory.Size = new System.Drawing.Size(225, 20);
            this.recordingsDirectory.TabIndex = 20;
            this.recordingsDirectory.Text = Settings.Default.SelectedPath;
            this.recordingsDirectory.TextChanged += new EventHandler(this.recordingDirectory_TextChanged);
            // 
            // lblSelectTimeOffsetDesc
            // 
            this.lblSelectTimeOffsetDesc.AutoSize = true;
            this.lblSelectTimeOffsetDesc.Dock = DockStyle.Fill;
            this.lblSelectTimeOffsetDesc.Enabled = false;
            this.lblSelectTimeOffsetDesc.Location = new System.Drawing.Point(3, 78);
            this.lblSelectTimeOffsetDesc.Name = "lblSelectTimeOffsetDesc";
            this.lblSelectTimeOffsetDesc.Size = new System.Drawing.Size(194, 40);
            this.lblSelectTimeOffsetDesc.TabIndex = 15;
            this.lblSelectTimeOffsetDesc.Text = "3. Select time offset in ms";
            this.lblSelectTimeOffsetDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSelectBaseDirDesc
            // 
            this.lblSelectBaseDirDesc.AutoSize = true;
            this.lblSelectBaseDirDesc.Dock = DockStyle.Fill;
            this.lblSelectBaseDirDesc.Location = new System.Drawing.Point(3, 0);
            this.lblSelectBaseDirDesc.Name = "lblSelectBaseDirDesc";
            this.lblSelectBaseDirDesc.Size = new System.Drawing.Size(194, 39);
            this.lblSelectBaseDirDesc.TabIndex = 3;
            this.lblSelectBaseDirDesc.Text = "1. Select directory with recordings";
            this.lblSelectBaseDirDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSelectPosFileDesc
            // 
            this.lblSelectPosFileDesc.AutoSize = true;
            this.lblSelectPosFileDesc.Dock = DockStyle.Fill;
            this.lblSelectPosFileDesc.Enabled = false;
            this.lblSelectPosFileDesc.Location = new System.Drawing.Point(3, 39);
            this.lblSelectPosFileDesc.Name = "lblSelectPosFileDesc";
            this.lblSelectPosFileDesc.Size = new System.Drawing.Size(194, 39);
            this.lblSelectPosFileDesc.TabIndex = 13;
            this.lblSelectPosFileDesc.Text = "2. Select pos file(s):";
            this.lblSelectPosFileDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudTimeOffset
            // 
            this.nudTimeOffset.DataBindings.Add(new Binding("Value", Settings.Default, "SelectedOffset", true, DataSourceUpdateMode.OnPropertyChanged));
            this.nudTimeOffset.Dock = DockStyle.Left;
            this.nudTimeOffset.Enabled = false;
            this.nudTimeOffset.Increment = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudTimeOffset.Location = new System.Drawing.Point(203, 88);
            this.nudTimeOffset.Margin = new Padding(3, 10, 3, 3);
            this.nudTimeOffset.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
            this.nudTimeOffset.Minimum = new decimal(new int[] { 1000000000, 0, 0, -2147483648 });
            this.nudTimeOffset.Name = "nudTimeOffset";
            this.nudTimeOffset.Size = new System.Drawing.Size(69, 20);
            this.nudTimeOffset.TabIndex = 16;
            this.nudTimeOffset.Value = Settings.Default.SelectedOffset;
            this.nudTimeOffset.ValueChanged += new EventHandler(this.nudTimeOffset_ValueChanged);
            // 
            // browseRecordingDirectoryButton
            // 
            this.browseRecordingDirectoryButton.Location = new System.Drawing.Point(434, 6);
            this.browseRecordingDirectoryButton.Margin = new Padding(3, 6, 3, 3);
            this.browseRecordingDirectoryButton.Name = "browseRecordingDirectoryButton";
            this.browseRecordingDirectoryButton.Size = new System.Drawing.Size(34, 26);
            this.browseRecordingDirectoryButton.TabIndex = 17;
            this.browseRecordingDirectoryButton.Text = "...";
            this.browseRecordingDirectoryButton.UseVisualStyleBackColor = true;
            this.browseRecordingDirectoryButton.Click += new EventHandler(this.button1_Click);
            // 
            // browsePosFilesButton
            // 
            this.browsePosFilesButton.Enabled = false;
            this.browsePosFilesButton.Location = new System.Drawing.Point(434, 45);
            this.browsePosFilesButton.Margin = new Padding(3, 6, 3, 3);
            this.browsePosFilesButton.Name = "browsePosFilesButton";
            this.browsePosFilesButton.Size = new System.Drawing.Size(34, 26);
            this.browsePosFilesButton.TabIndex = 18;
            this.browsePosFilesButton.Text = "...";
            this.browsePosFilesButton.UseVisualStyleBackColor = true;
            this.browsePosFilesButton.Click += new EventHandler(this.browsePosFilesButton_Click);
            // 
            // posFilesLabel
            // 
            this.posFilesLabel.AutoSize = true;
            this.posFilesLabel.Dock = DockStyle.Fill;
            this.posFilesLabel.Location = new System.Drawing.Point(203, 39);
            this.posFilesLabel.Name = "posFilesLabel";
            this.posFilesLabel.Size = new System.Drawing.Size(225, 39);
            this.posFilesLabel.TabIndex = 21;
            this.posFilesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbLogMessages
            // 
            this.tbLogMessages.Dock = DockStyle.Fill;
            this.tbLogMessages.Location = new System.Drawing.Point(3, 16);
            this.tbLogMessages.Multiline = true;
            this.tbLogMessages.Name = "tbLogMessages";
            this.tbLogMessages.ReadOnly = true;
            this.tbLogMessages.ScrollBars = ScrollBars.Vertical;
            this.tbLogMessages.Size = new System.Drawing.Size(801, 229);
            this.tbLogMessages.TabIndex = 11;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar1.Location = new System.Drawing.Point(8, 19);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(354, 23);
            this.progressBar1.TabIndex = 12;
            // 
            // startButton
            // 
            this.startButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.startButton.Location = new System.Drawing.Point(368, 15);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(103, 30);
            this.startButton.TabIndex = 13;
            this.startButton.Text = "Start";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new EventHandler(this.startButton_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.progressBar1);
            this.groupBox3.Controls.Add(this.startButton);
            this.groupBox3.Location = new System.Drawing.Point(12, 184);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(477, 52);
            this.groupBox3.TabIndex = 14;
            this.groupBox3.TabStop = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox4.Controls.Add(this.tbLogMessages);
            this.groupBox4.Location = new System.Drawing.Point(12, 240);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(807, 248);
            this.groupBox4.TabIndex = 15;
            this.groupBox4.TabStop = false;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.reportsToolStripMenuItem,
                this.fileToolStripMenuItem1});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(831, 24);
            this.menuStrip1.TabIndex = 16;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(93, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // reportsToolStripMenuItem
            // 
            this.reportsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.framesToolStripMenuItem});
            this.reportsToolStripMenuItem.Name = "reportsToolStripMenuItem";
            this.reportsToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.reportsToolStripMenuItem.Text = "Reports";
            // 
            // framesToolStripMenuItem
            // 
            this.framesToolStripMenuItem.Name = "framesToolStripMenuItem";
            this.framesToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.framesToolStripMenuItem.Text = "Frames";
            this.framesToolStripMenuItem.Click += new EventHandler(this.framesToolStripMenuItem_Click);
            // 
            // fileToolStripMenuItem1
            // 
            this.fileToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
                this.selectFilesFoldersToolStripMenuItem,
                this.myProjectToolStripMenuItem});
            this.fileToolStripMenuItem1.Name = "fileToolStripMenuItem1";
            this.fileToolStripMenuItem1.Size = new System.Drawing.Size(81, 20);
            this.fileToolStripMenuItem1.Text = "File Transfer";
            // 
            // selectFilesFoldersToolStripMenuItem
            // 
            this.selectFilesFoldersToolStripMenuItem.Name = "selectFilesFoldersToolStripMenuItem";
            this.selectFilesFoldersToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.selectFilesFoldersToolStripMenuItem.Text = "Select Files/Folders";
            this.selectFilesFoldersToolStripMenuItem.Click += new EventHandler(this.selectFilesFoldersToolStripMenuItem_Click);
            // 
            // myProjectToolStripMenuItem
            // 
            this.myProjectToolStripMenuItem.Name = "myProjectToolStripMenuItem";
            this.myProjectToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.myProjectToolStripMenuItem.Text = "My Project";
            this.myProjectToolStripMenuItem.Click += new EventHandler(this.myProjectToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(831, 492);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "Position fixer";
            this.Load += new EventHandler(this.Form1_Load);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((ISupportInitialize)this.nudTimeOffset).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
