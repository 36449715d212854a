/*
 * Lets the user build a list of recording folder paths with Add and Remove, and returns them as
 * DirectoryInfo objects after OK. The list holds plain path strings, which SelectedDirectories
 * converts in list order each time it is read. OK is accepted even when the list is empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MovieMaker
{
    /// <summary>
    /// File → Open Recordings…: the user gathers several recording folders; OK hands them on in
    /// list order.
    /// </summary>
    public class OpenRecordingsDialog : Form
    {
        private readonly ListBox _directories = new ListBox();
        private readonly Button _add = new Button();
        private readonly Button _remove = new Button();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();

        public OpenRecordingsDialog()
        {
            Text = "Open Recordings";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(480, 260);

            _directories.SetBounds(10, 10, 370, 240);
            _add.SetBounds(390, 10, 80, 25);
            _add.Text = "Add...";
            _add.Click += (s, e) => AddDirectory();
            _remove.SetBounds(390, 40, 80, 25);
            _remove.Text = "Remove";
            _remove.Click += (s, e) =>
            {
                // Remove does nothing when no entry is selected.
                if (_directories.SelectedIndex >= 0)
                {
                    _directories.Items.RemoveAt(_directories.SelectedIndex);
                }
            };
            _ok.SetBounds(390, 195, 80, 25);
            _ok.Text = "OK";
            _ok.DialogResult = DialogResult.OK;
            _cancel.SetBounds(390, 225, 80, 25);
            _cancel.Text = "Cancel";
            _cancel.DialogResult = DialogResult.Cancel;
            AcceptButton = _ok;
            CancelButton = _cancel;
            Controls.AddRange(new Control[] { _directories, _add, _remove, _ok, _cancel });
        }

        public IEnumerable<DirectoryInfo> SelectedDirectories
        {
            // Builds a new list on every read; an empty list box gives an empty list.
            get { return _directories.Items.Cast<string>().Select(x => new DirectoryInfo(x)).ToList(); }
        }

        private void AddDirectory()
        {
            // The browser does not start from the last folder added, since no SelectedPath is
            // given.
            using (var browser = new FolderBrowserDialog { Description = "Select a recording directory" })
            {
                // A path already in the list is not added again; the check compares the path
                // strings exactly, so only an identical string counts as a duplicate.
                if (browser.ShowDialog(this) == DialogResult.OK && !_directories.Items.Contains(browser.SelectedPath))
                {
                    _directories.Items.Add(browser.SelectedPath);
                }
            }
        }
    }
}
