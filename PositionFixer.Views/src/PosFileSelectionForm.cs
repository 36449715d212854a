/*
 * Collects one pos file per recording date and turns the choices into a map from folder to file.
 * The list shows one row per date in ascending order, tagged with its DateTime key.
 * Double-clicking a row or pressing the button opens a file dialog for the selected row.
 * SetPosFile records the choice in _posFiles and shows it in that row. Result is rebuilt on every
 * read by expanding each chosen date into its folders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace PositionFixer.Views
{
    /// <summary>
    /// Asks for one pos file per recording date. Result maps each recording folder of a date that
    /// got a pos file to that file; folders of dates left without one are not in it.
    /// </summary>
    public class PosFileSelectionForm : Form
    {
        /// <summary>
        /// A date missing from this lookup yields no folders, so a file set for such a date never
        /// reaches Result.
        /// </summary>
        private readonly ILookup<DateTime, string> _recordingDates;
        private readonly Dictionary<DateTime, string> _posFiles = new Dictionary<DateTime, string>();
        private readonly ListView _dates = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        public PosFileSelectionForm(ILookup<DateTime, string> recordingDates)
        {
            _recordingDates = recordingDates;
            Text = "Select a pos file per date";
            ClientSize = new System.Drawing.Size(640, 300);
            _dates.Columns.Add("Date", 100);
            _dates.Columns.Add("Recordings", 80);
            _dates.Columns.Add("Pos file", 440);
            foreach (var date in recordingDates.OrderBy(x => x.Key))
            {
                var item = new ListViewItem(new[] { date.Key.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), date.Count().ToString(CultureInfo.InvariantCulture), "" }) { Tag = date.Key };
                _dates.Items.Add(item);
            }
            _dates.DoubleClick += (s, e) => SelectPosFile();

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var select = new Button { Text = "Pos file...", Width = 100 };
            select.Click += (s, e) => SelectPosFile();
            // With right-to-left flow the first control added sits at the right edge: Cancel, then
            // OK, then the pos file button.
            buttons.Controls.AddRange(new Control[] { cancel, ok, select });
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_dates);
            Controls.Add(buttons);
        }

        public IDictionary<string, string> Result
        {
            get
            {
                // Each folder must sit under only one chosen date, as ToDictionary throws on a
                // repeated key.
                return _posFiles.SelectMany(x => _recordingDates[x.Key].Select(folder => new KeyValuePair<string, string>(folder, x.Value)))
                                .ToDictionary(x => x.Key, x => x.Value);
            }
        }

        /// <summary>
        /// Sets the pos file of a date, as choosing it in the dialog does.
        /// </summary>
        public void SetPosFile(DateTime date, string posFile)
        {
            // Choosing again for a date replaces its file; rows are matched by DateTime equality,
            // which compares ticks only.
            _posFiles[date] = posFile;
            foreach (ListViewItem item in _dates.Items)
            {
                if ((DateTime)item.Tag == date)
                {
                    item.SubItems[2].Text = posFile;
                }
            }
        }

        private void SelectPosFile()
        {
            if (_dates.SelectedItems.Count == 0)
            {
                return;
            }

            var date = (DateTime)_dates.SelectedItems[0].Tag;
            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = "Select pos file for " + date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                // The last pattern, *, matches every name, including names without an extension.
                dlg.Filter = @"Pos files (*.pos;*.txt;*.csv;*.xml;*.json)|*.pos;*.txt;*.csv;*.xml;*.json|All files (*.*)|*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    SetPosFile(date, dlg.FileName);
                }
            }
        }
    }
}
