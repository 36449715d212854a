using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telviren.Interfaces;

namespace Telviren.Import.Video
{
    /// <summary>
    /// Chooses the video importer, the video and metadata files, the frame interval, the
    /// equirectangular setup and the metadata entry that the video starts at.
    /// </summary>
    public class VideoImportSettingsDialog : Form
    {
        private readonly ComboBox _importers = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly Button _settings = new Button { Text = "Settings...", Enabled = false, AutoSize = true };
        private readonly TextBox _video = new TextBox { Width = 300 };
        private readonly TextBox _metadata = new TextBox { Width = 300 };
        /// <summary>
        /// The minimum keeps the interval above zero.
        /// </summary>
        private readonly NumericUpDown _interval = new NumericUpDown { DecimalPlaces = 2, Minimum = 0.01m, Maximum = 3600, Increment = 0.1m };
        private readonly CheckBox _equirect = new CheckBox { Text = "Equirectangular video", AutoSize = true };
        private readonly ComboBox _start = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300, FormattingEnabled = true };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
        /// <summary>
        /// Set by Connect. The handlers below write to it, so Connect must come before any user
        /// input.
        /// </summary>
        private VideoImportMethod _parent;

        public event EventHandler<ImportMethodSelectedEventArgs> OnImportMethodSelected;
        public event EventHandler OnSetingsButtonClicked;

        public VideoImportSettingsDialog()
        {
            Text = "Import video with metadata";
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var table = new TableLayoutPanel { ColumnCount = 3, AutoSize = true, Padding = new Padding(8) };
            AddRow(table, "Video type", _importers, _settings);
            AddRow(table, "Video file", _video, Browse(_video, false));
            AddRow(table, "Metadata file", _metadata, Browse(_metadata, true));
            AddRow(table, "Interval (s)", _interval, null);
            AddRow(table, "", _equirect, null);
            AddRow(table, "Start at", _start, null);
            // OK closes the form with DialogResult.OK, but only when Validate has enabled it.
            AddRow(table, "", _ok, cancel);
            Controls.Add(table);
            AcceptButton = _ok;
            CancelButton = cancel;

            _importers.SelectedIndexChanged += (s, e) =>
            {
                var importer = (IVideoImporter)_importers.SelectedItem;
                _settings.Enabled = importer is IVideoImporterWithSettings;
                OnImportMethodSelected?.Invoke(this, new ImportMethodSelectedEventArgs { Importer = importer });
                // After the event, an existing metadata path is passed on again. The metadata
                // TextChanged handler skips it while no importer is selected, so a path entered
                // earlier reaches the parent here.
                if (File.Exists(_metadata.Text))
                    _parent.MetaDataFile = _metadata.Text;
                Validate(null, EventArgs.Empty);
            };
            _settings.Click += (s, e) => OnSetingsButtonClicked?.Invoke(this, EventArgs.Empty);
            // The video path is passed on with every keystroke, even before such a file exists.
            _video.TextChanged += (s, e) => { _parent.VideoFile = _video.Text; Validate(s, e); };
            _metadata.TextChanged += (s, e) =>
            {
                // Partly typed or missing paths are not passed on.
                if (_importers.SelectedItem != null && File.Exists(_metadata.Text))
                    _parent.MetaDataFile = _metadata.Text;
                Validate(s, e);
            };
            _interval.ValueChanged += (s, e) => _parent.Interval = _interval.Value;
            _equirect.CheckedChanged += (s, e) => _parent.EquiRect = _equirect.Checked;
            _start.SelectedIndexChanged += (s, e) => { _parent.Start = (IVideoMetadata)_start.SelectedItem; Validate(s, e); };
            // Each entry is shown by its stamp, in 24-hour time with milliseconds.
            _start.Format += (s, e) => e.Value = ((IVideoMetadata)e.ListItem).Stamp.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        public void Connect(VideoImportMethod parent)
        {
            _parent = parent;
            // NumericUpDown throws when Value is set below Minimum, so a lower value is raised to
            // it; an interval of 0 becomes 0.01. This raises ValueChanged, which writes the value
            // back, so _parent must be set first.
            _interval.Value = Math.Max(_interval.Minimum, parent.Interval);
            _equirect.Checked = parent.EquiRect;
            _importers.DisplayMember = "Name";
            foreach (var importer in parent.VideoImportMethods.OrderBy(x => x.Name))
                _importers.Items.Add(importer);
            parent.MetadataRefreshed += (s, e) =>
            {
                _start.Items.Clear();
                foreach (var entry in parent.MetaDataList)
                    _start.Items.Add(entry);
                // The previous start is kept if it is still in the refreshed list, otherwise the
                // first entry is taken. Selecting raises SelectedIndexChanged, which writes Start
                // back. An empty list selects nothing.
                if (parent.Start != null && _start.Items.Contains(parent.Start))
                    _start.SelectedItem = parent.Start;
                else if (_start.Items.Count > 0)
                    _start.SelectedIndex = 0;
                Validate(s, e);
            };
        }

        private void Validate(object sender, EventArgs e)
        {
            // The metadata file is not tested here; a start can only come from the refreshed
            // metadata list.
            _ok.Enabled = _importers.SelectedItem != null && File.Exists(_video.Text) && _parent.Start != null;
        }

        private Button Browse(TextBox target, bool metadata)
        {
            var button = new Button { Text = "...", Width = 30 };
            button.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        target.Text = dialog.FileName;
                }
            };
            return button;
        }

        private static void AddRow(TableLayoutPanel table, string label, Control control, Control extra)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
            // The filler keeps each row at three cells; in a three-column table, a missing cell
            // would shift the next row's label.
            table.Controls.Add(extra ?? new Label { AutoSize = true });
        }
    }
}
