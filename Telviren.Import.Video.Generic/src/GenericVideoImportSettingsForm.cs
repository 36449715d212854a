using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Telviren.Import.Video.Generic
{
    /// <summary>
    /// Reads the metadata file with the chosen delimiter and header, shows it, and maps its
    /// columns to time, position and attitude; OK hands the mapping and the table to the importer.
    /// </summary>
    public class GenericVideoImportSettingsForm : Form
    {
        /// <summary>
        /// These names are the keys of the mapping handed to the importer, and the order gives the
        /// row order.
        /// </summary>
        private static readonly string[] Fields = { "Time", "Latitude", "Longitude", "Altitude", "Roll", "Pitch", "Azimuth" };

        private readonly CheckBox _header = new CheckBox { Text = "First line is a header", Checked = true, AutoSize = true };
        private readonly ComboBox _delimiter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
        private readonly DataGridView _preview = new DataGridView { Width = 560, Height = 160, ReadOnly = true, AllowUserToAddRows = false };
        private readonly Dictionary<string, ComboBox> _mapping = new Dictionary<string, ComboBox>();
        /// <summary>
        /// Only "iso" is set by default; the label offers iso, seconds or a .NET format.
        /// </summary>
        private readonly TextBox _timeFormat = new TextBox { Text = "iso", Width = 160 };
        private readonly CheckBox _utc = new CheckBox { Text = "Time is UTC", Checked = true, AutoSize = true };
        private readonly CheckBox _fixedPitch = new CheckBox { Text = "Fixed pitch (-90)", AutoSize = true };
        private readonly CheckBox _degrees = new CheckBox { Text = "Degrees and minutes (ddmm.mmm)", AutoSize = true };
        private readonly CheckBox _south = new CheckBox { Text = "South", AutoSize = true };
        private readonly CheckBox _west = new CheckBox { Text = "West", AutoSize = true };
        private GenericVideoImporter _importer;
        private DataTable _table;

        public GenericVideoImportSettingsForm()
        {
            Text = "Configurable metadata";
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _delimiter.Items.AddRange(new object[]
            {
                new GenericImportDelimiter { Delim = ",", Name = "Comma" },
                new GenericImportDelimiter { Delim = ";", Name = "Semicolon" },
                new GenericImportDelimiter { Delim = "\t", Name = "Tab" },
                new GenericImportDelimiter { Delim = " ", Name = "Space" }
            });
            // A delimiter is always selected, so the cast in ReadTable never sees null.
            _delimiter.SelectedIndex = 0;
            var read = new Button { Text = "Read", AutoSize = true };
            read.Click += (s, e) => ReadTable();
            var ok = new Button { Text = "OK" };
            ok.Click += (s, e) => Accept();
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8), WrapContents = false };
            panel.Controls.Add(Row(new Label { Text = "Delimiter", AutoSize = true }, _delimiter, _header, read));
            panel.Controls.Add(_preview);
            foreach (var field in Fields)
            {
                var column = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                _mapping.Add(field, column);
                panel.Controls.Add(Row(new Label { Text = field, Width = 80 }, column));
            }
            panel.Controls.Add(Row(new Label { Text = "Time format (iso, seconds or a .NET format)", AutoSize = true }, _timeFormat, _utc));
            panel.Controls.Add(Row(_fixedPitch, _degrees, _south, _west));
            panel.Controls.Add(Row(ok, cancel));
            Controls.Add(panel);
            CancelButton = cancel;
        }

        public void Connect(GenericVideoImporter importer)
        {
            _importer = importer;
        }

        private void ReadTable()
        {
            // Connect must be called before Read or OK.
            if (_importer.MetadataReader == null)
            {
                MessageBox.Show(this, "Choose a metadata file first.");
                return;
            }
            _table = _importer.ReadMetaDataTable(_header.Checked, ((GenericImportDelimiter)_delimiter.SelectedItem).Delim);
            _preview.DataSource = _table;
            // The leading empty entry means "not mapped". Every Read resets all fields to it.
            // Example: columns t, lat and lon give the items "", "t", "lat", "lon".
            var columns = new[] { "" }.Concat(_table.Columns.Cast<DataColumn>().Select(x => x.ColumnName)).ToArray();
            foreach (var combo in _mapping.Values)
            {
                combo.Items.Clear();
                combo.Items.AddRange(columns);
                combo.SelectedIndex = 0;
            }
        }

        private void Accept()
        {
            // OK before a successful Read does nothing. The OK button has no DialogResult, so the
            // form stays open.
            if (_table == null)
                return;
            // Unmapped fields are left out of the dictionary. Two fields may name the same column.
            var mappings = _mapping.Where(x => !string.IsNullOrEmpty((string)x.Value.SelectedItem)).ToDictionary(x => x.Key, x => (string)x.Value.SelectedItem);
            _importer.Mappings = mappings;
            // If the setter keeps a different object than the one given, this counts as refusal:
            // nothing else is handed over and the form stays open.
            if (_importer.Mappings != mappings)
                return;
            _importer.TimeFormat = _timeFormat.Text;
            _importer.TimeIsUTC = _utc.Checked;
            _importer.FixedPitch = _fixedPitch.Checked;
            _importer.Degrees = _degrees.Checked;
            _importer.South = _south.Checked;
            _importer.West = _west.Checked;
            _importer.MetadataTable = _table;
            // Setting DialogResult closes the form when it is shown modally; this is the only way
            // OK closes it.
            DialogResult = DialogResult.OK;
        }

        private static FlowLayoutPanel Row(params Control[] controls)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            return row;
        }
    }
}
