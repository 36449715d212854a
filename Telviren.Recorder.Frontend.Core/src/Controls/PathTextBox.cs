/*
 * Shows a path in a text box and lets the user replace it through a dialog opened by the browse
 * button. Mode chooses the folder dialog only when it is OpenFolder, and the other two modes both
 * get the file dialog. Either dialog starts from the current text and writes its choice back
 * through SelectedPath only when closed with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Core.Controls
{
    /// <summary>
    /// A text box for a path with a browse button beside it that opens a file or folder dialog,
    /// as Mode says, filtered by Filter.
    /// </summary>
    public class PathTextBox : UserControl
    {
        /// <summary>
        /// Open and OpenFile behave the same here, because BrowseButton_Click tests only for
        /// OpenFolder.
        /// </summary>
        public enum DialogMode
        {
            Open,
            OpenFile,
            OpenFolder
        }

        private readonly TextBox _textBox;
        private readonly Button _browseButton;

        public PathTextBox()
        {
            _textBox = new TextBox { Dock = DockStyle.Fill };
            _browseButton = new Button { Text = "...", Dock = DockStyle.Right, Width = 30 };
            _browseButton.Click += BrowseButton_Click;
            // The fill text box is added before the right-docked button, so the button is laid out
            // first and the text box takes only the width left over.
            Controls.Add(_textBox);
            Controls.Add(_browseButton);
            Size = new Size(300, 29);
        }

        public DialogMode Mode { get; set; }

        public string Filter { get; set; }

        public string SelectedPath
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            if (Mode == DialogMode.OpenFolder)
            {
                // Seeding the dialog with the current text opens it at that path, and cancelling
                // leaves the text unchanged.
                using (var dialog = new FolderBrowserDialog { SelectedPath = SelectedPath })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        SelectedPath = dialog.SelectedPath;
                }
                // Returning here keeps folder mode from also opening the file dialog.
                return;
            }

            using (var dialog = new OpenFileDialog { FileName = SelectedPath })
            {
                // A null or empty Filter leaves the dialog's own default filter in place.
                if (!string.IsNullOrEmpty(Filter))
                    dialog.Filter = Filter;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SelectedPath = dialog.FileName;
            }
        }
    }
}
