/*
 * Builds the export dialog in code and keeps its controls in step with the chosen export method.
 * Choosing a method enables or disables the options it supports and refills the output types.
 * Choosing a type refills the quality list, and toggling Equirectangular refills the types. Export
 * checks the input, creates the output folder and raises StartExport; from then on, Cancel or
 * closing the window raises CancelExport instead of closing. The caller reads the choices through
 * the properties and pushes progress in through Progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MovieMaker.Controls;
using Telviren.Interfaces;
using Telviren.MovieMaker.Core;

namespace MovieMaker
{
    /// <summary>
    /// The export dialog that ExportWorker shows: the streams, the export method (Default and the
    /// export plug-ins'), the output type, quality, folder and options. Export raises StartExport,
    /// Cancel raises CancelExport while an export runs and closes the window otherwise.
    /// </summary>
    internal class ExportWindow : Form
    {
        /// <summary>
        /// Quality choices for image types; FillQualities switches to VideoQualities for AVI, FLV
        /// and MP4, and both lists run from the highest setting down to the lowest.
        /// </summary>
        private static readonly string[] ImageQualities = { "100%", "95%", "85%", "75%", "50%" };
        private static readonly string[] VideoQualities = { "8000 kbit", "4000 kbit", "2000 kbit", "1000 kbit", "500 kbit" };

        private readonly List<IStreamInfo> _infos;
        private readonly CheckedListBox _streams = new CheckedListBox();
        private readonly ComboBox _methods = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _types = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox _quality = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox _folder = new TextBox();
        private readonly NumericUpDown _fps = new NumericUpDown { Minimum = 1, Maximum = 1000, Value = 25 };
        private readonly NumericUpDown _width = new NumericUpDown { Minimum = 16, Maximum = 16384 };
        private readonly NumericUpDown _height = new NumericUpDown { Minimum = 16, Maximum = 16384 };
        private readonly NumericUpDown _interval = new NumericUpDown { Minimum = 1, Maximum = 100000, Value = 5 };
        private readonly NumericUpDown _brighten = new NumericUpDown { Minimum = 0, Maximum = 255 };
        private readonly CheckBox _metadata = new CheckBox { Text = "Write metadata", Checked = true };
        private readonly CheckBox _utm = new CheckBox { Text = "Metadata in UTM" };
        private readonly CheckBox _withInterval = new CheckBox { Text = "Every (m)" };
        private readonly CheckBox _equirect = new CheckBox { Text = "Equirectangular" };
        private readonly CheckBox _multiblend = new CheckBox { Text = "Multiblend" };
        private readonly CheckBox _folders = new CheckBox { Text = "Folder structure", Checked = true };
        private readonly CheckBox _motion = new CheckBox { Text = "Motion compensated" };
        private readonly ExportParametersControl _parameters = new ExportParametersControl();
        private readonly ProgressBar _progress = new ProgressBar();
        private readonly Button _export = new Button { Text = "Export" };
        private readonly Button _cancel = new Button { Text = "Cancel" };
        /// <summary>
        /// True from a started export until Cancel; decides whether Cancel stops the export or
        /// closes the window.
        /// </summary>
        private bool _running;

        public event EventHandler StartExport;

        public event EventHandler CancelExport;

        public ExportWindow(List<IStreamInfo> infos, string lastLocation)
        {
            _infos = infos;
            // Default always comes first, so selecting index 0 at the end of the constructor picks
            // it; the plug-ins' methods follow in the order the plug-in manager yields them.
            ExportMethods = new List<IExportMethod> { new DefaultExportMethod() };
            ExportMethods.AddRange(PluginsManager.Instance.ExportPlugins.SelectMany(p => p.GetExportMethods()));

            Text = "Export";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(720, 470);

            _streams.SetBounds(10, 10, 220, 410);
            _streams.CheckOnClick = true;
            // Streams are added in the order of infos with every box checked, so a checked index
            // maps straight back to infos in SelectedStreams.
            foreach (var info in infos)
            {
                _streams.Items.Add(info.Name, true);
            }

            Place("Method", _methods, 0);
            Place("Type", _types, 1);
            Place("Quality", _quality, 2);
            Place("Folder", _folder, 3);
            _folder.Width = 330;
            var browse = new Button { Text = "...", Bounds = new Rectangle(680, 10 + 3 * 28, 30, 23) };
            browse.Click += (s, e) => Browse();
            Controls.Add(browse);
            Place("FPS", _fps, 4);
            Place("Width", _width, 5);
            Place("Height", _height, 6);
            Place("Brighten", _brighten, 7);
            var checks = new Control[] { _metadata, _utm, _withInterval, _equirect, _multiblend, _folders, _motion };
            for (int i = 0; i < checks.Length; i++)
            {
                // Three checkboxes per row, 160 pixels apart: index i goes to column i % 3 and row
                // i / 3, e.g. the fifth box (i = 4) lands at x 400, y 266.
                checks[i].SetBounds(240 + i % 3 * 160, 240 + i / 3 * 26, 150, 24);
                Controls.Add(checks[i]);
            }
            _interval.SetBounds(560, 266, 80, 23);
            Controls.Add(_interval);
            _parameters.SetBounds(240, 320, 470, 100);
            Controls.Add(_parameters);
            _progress.SetBounds(10, 432, 530, 26);
            _export.SetBounds(550, 432, 75, 26);
            _cancel.SetBounds(635, 432, 75, 26);
            Controls.AddRange(new Control[] { _streams, _progress, _export, _cancel });

            _methods.DisplayMember = "Name";
            _methods.Items.AddRange(ExportMethods.ToArray());
            _methods.SelectedIndexChanged += (s, e) => MethodChanged();
            _equirect.CheckedChanged += (s, e) => FillTypes();
            _types.SelectedIndexChanged += (s, e) => FillQualities();
            _export.Click += (s, e) => Start();
            _cancel.Click += (s, e) => Cancel();
            // Closing mid-export goes through Cancel, so the listener gets CancelExport rather
            // than a silent close.
            FormClosing += (s, e) => { if (_running) Cancel(); };

            LastLocation = lastLocation;
            // Set last, once every handler is wired, so the change runs MethodChanged and through
            // it fills the types and qualities for the default method.
            _methods.SelectedIndex = 0;
        }

        public List<IExportMethod> ExportMethods { get; private set; }

        public IExportMethod SelectedExportMethod
        {
            get { return _methods.SelectedItem as IExportMethod; }
        }

        public List<IStreamInfo> SelectedStreams
        {
            get { return _streams.CheckedIndices.Cast<int>().Select(i => _infos[i]).ToList(); }
        }

        public int FPS
        {
            get { return (int)_fps.Value; }
            // Out-of-range values are clamped instead of throwing, e.g. 0 becomes 1 and 5000
            // becomes 1000.
            set { _fps.Value = Math.Max(_fps.Minimum, Math.Min(_fps.Maximum, value)); }
        }

        public int Progress
        {
            set { _progress.Value = Math.Max(0, Math.Min(100, value)); }
        }

        public string ConversionMethod { get { return (string)_types.SelectedItem; } }

        public string Quality { get { return (string)_quality.SelectedItem; } }

        /// <summary>
        /// The output folder.
        /// </summary>
        public string FileName { get { return _folder.Text; } }

        public string LastLocation
        {
            get { return _folder.Text; }
            set { _folder.Text = value ?? string.Empty; }
        }

        public bool WriteMetaData { get { return _metadata.Checked; } }

        public bool ExportUtm { get { return _utm.Checked; } }

        /// <summary>
        /// A checked box that the current method has disabled does not count, so a tick left over
        /// from another method is ignored.
        /// </summary>
        public bool ExportWithInterval { get { return _withInterval.Checked && _withInterval.Enabled; } }

        public bool ExportEquiRectangular { get { return _equirect.Checked; } }

        public int BrightenValue { get { return (int)_brighten.Value; } }

        public bool CreateFolderStructure { get { return _folders.Checked; } }

        public bool MotionCompensatedOutput { get { return _motion.Checked; } }

        /// <summary>
        /// The values entered in the parameter controls that MethodChanged laid out from the
        /// selected method's Parameters.
        /// </summary>
        public IDictionary<string, object> ExportMethodParameters { get { return _parameters.ParameterValues; } }

        /// <summary>
        /// The distance in metres between exported frames.
        /// </summary>
        public int getInterval()
        {
            return (int)_interval.Value;
        }

        public Size getImageSize()
        {
            return new Size((int)_width.Value, (int)_height.Value);
        }

        public bool exportMultiBlend()
        {
            // Like ExportWithInterval, this counts only when the current method enables
            // multiblend.
            return _multiblend.Checked && _multiblend.Enabled;
        }

        private void Place(string label, Control control, int row)
        {
            Controls.Add(new Label { Text = label, Bounds = new Rectangle(240, 13 + row * 28, 100, 20) });
            control.SetBounds(345, 10 + row * 28, 150, 23);
            Controls.Add(control);
        }

        private void MethodChanged()
        {
            var method = SelectedExportMethod;
            // A method that requires equirectangular output forces the box on and disables it, so
            // the user cannot turn it off; a method that does not allow it leaves the box disabled
            // and unchecked.
            _equirect.Enabled = method.AllowExportAsEquiRectangular && !method.MustBeEquiRectangular;
            _equirect.Checked = method.MustBeEquiRectangular;
            _withInterval.Enabled = method.AllowWithInterval;
            _multiblend.Enabled = method.Multiblend;
            _width.Enabled = method.AllowsWidthEditing;
            _height.Enabled = method.AllowsHeightEditing;
            // Methods without a default size fall back to 1920 by 1080.
            _width.Value = method.DefaultWidth ?? 1920;
            _height.Value = method.DefaultHeight ?? 1080;
            _utm.Checked = method.DefaultUtmExport;
            _parameters.InitializeLayout(method.Parameters);
            // Changing _equirect.Checked may already have refilled the types through its handler;
            // this call covers the case where the value did not change.
            FillTypes();
        }

        private void FillTypes()
        {
            var method = SelectedExportMethod;
            _types.Items.Clear();
            // The equirectangular choice is passed on, so the list of types can depend on it.
            _types.Items.AddRange(method.GetExportTypes(ExportEquiRectangular));
            int index = _types.Items.IndexOf(method.DefaultExportType);
            // Falls back to the first type when the method's default is not in the list; setting
            // the index raises SelectedIndexChanged, which refills the qualities.
            _types.SelectedIndex = index >= 0 ? index : 0;
        }

        private void FillQualities()
        {
            // Only these three type names count as video; every other type gets the percentage
            // list.
            bool video = ConversionMethod == "AVI" || ConversionMethod == "FLV" || ConversionMethod == "MP4";
            _quality.Items.Clear();
            _quality.Items.AddRange(video ? VideoQualities : ImageQualities);
            // Video always defaults to 2000 kbit; images take the method's default quality, or
            // 100% when that value is not in the list.
            int index = _quality.Items.IndexOf(video ? "2000 kbit" : SelectedExportMethod.DefaultExportQuality);
            _quality.SelectedIndex = index >= 0 ? index : 0;
        }

        private void Browse()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = _folder.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _folder.Text = dialog.SelectedPath;
                }
            }
        }

        private void Start()
        {
            if (string.IsNullOrEmpty(FileName) || SelectedStreams.Count == 0)
            {
                MessageBox.Show(this, "Choose the streams and an output folder.", "Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The folder is created before StartExport is raised, so the export can write into it
            // straight away; an existing folder is left as it is.
            System.IO.Directory.CreateDirectory(FileName);
            _running = true;
            // Export stays disabled, so a second click cannot start another run while this one is
            // going.
            _export.Enabled = false;
            StartExport?.Invoke(this, EventArgs.Empty);
        }

        private void Cancel()
        {
            if (_running)
            {
                // Cleared before CancelExport fires, so a further Cancel closes the window instead
                // of raising the event again.
                _running = false;
                CancelExport?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                Close();
            }
        }
    }
}
