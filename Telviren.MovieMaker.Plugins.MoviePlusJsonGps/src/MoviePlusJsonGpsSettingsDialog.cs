/*
 * Collects a video file, a JSON position file, an output directory, an optional setup file and a
 * camera height for the plugin. The designer binds each control to Settings.Default, so the dialog
 * opens with the last saved values. Every text or value change, including one made by a browse
 * button, re-runs ValidateInput to decide whether OK is enabled. OK writes the values to the
 * settings, saves them and copies them into the read-only properties. Cancel closes without
 * saving.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties;
using Telviren.SDK.GUI.Controls;

namespace Telviren.MovieMaker.Plugins.MoviePlusJsonGps
{
    public partial class MoviePlusJsonGpsSettingsDialog : Form
    {
        /// <summary>
        /// These stay unset until OK is clicked, so callers should read them only after ShowDialog
        /// returns OK.
        /// </summary>
        public string VideoFile { get; private set; }
        public string PositionFile { get; private set; }
        public string OutputDirectory { get; private set; }
        public decimal CameraHeight { get; private set; }
        public string SetupFile { get; private set; }

        public MoviePlusJsonGpsSettingsDialog()
        {
            InitializeComponent();
            positionFileBrowseButton.Click += positionFileBrowseButton_Click;
            positionFileTextBox.TextChanged += positionFileTextBox_TextChanged;
            videoFileBrowseButton.Click += videoFileBrowseButton_Click;
            videoFileTextBox.TextChanged += videoFileTextBox_TextChanged;
            outputDirectoryBrowseButton.Click += outputDirectoryBrowseButton_Click;
            outputDirectoryTextBox.TextChanged += outputDirectoryTextBox_TextChanged;
            setupBrowseButton.Click += setupBrowseButton_Click;
            setupTextBox.TextChanged += setupTextBox_TextChanged;
            cameraHeightNumericUpDown.ValueChanged += cameraHeightNumericUpDown_ValueChanged;

            cancelButton.Click += cancel_Click;
            okButton.Click += okButton_Click;

            // The handlers are attached after InitializeComponent has loaded the saved values, so
            // no TextChanged reaches them for that load. This call checks those loaded values;
            // otherwise OK would stay disabled, as the designer left it.
            ValidateInput();
        }

        void positionFileBrowseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "All files (*.json)|*.json";

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Setting Text raises TextChanged, which re-validates, so the browse path and
                // typing share one check.
                positionFileTextBox.Text = dialog.FileName;
            }
        }

        void videoFileBrowseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "All files (*.mp4)|*.mp4";

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                videoFileTextBox.Text = dialog.FileName;
            }
        }

        void videoFileTextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateInput();
        }

        void ValidateInput()
        {
            // Both files must exist on disk, but the output directory only needs non-empty text.
            // For example, a path to a folder that does not exist still enables OK.
            okButton.Enabled =
                !string.IsNullOrEmpty(videoFileTextBox.Text) &&
                File.Exists(videoFileTextBox.Text) && 
                !string.IsNullOrEmpty(outputDirectoryTextBox.Text) &&
                !string.IsNullOrEmpty(positionFileTextBox.Text) && 
                File.Exists(positionFileTextBox.Text);

            // Any non-empty setup path disables camera height entry. OK still saves the control's
            // current value.
            cameraHeightNumericUpDown.Enabled = string.IsNullOrEmpty(setupTextBox.Text);
        }

        void positionFileTextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateInput();
        }

        void cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        void okButton_Click(object sender, EventArgs e)
        {
            // Each value goes into the settings first and is then read back, so the property and
            // the stored setting always match.
            Settings.Default.BaseVideoFile = videoFileTextBox.Text;
            VideoFile = Settings.Default.BaseVideoFile;

            Settings.Default.PositionFile = positionFileTextBox.Text;
            PositionFile = Settings.Default.PositionFile;

            Settings.Default.OutputDirectory = outputDirectoryTextBox.Text;
            OutputDirectory = Settings.Default.OutputDirectory;

            Settings.Default.CameraHeight = cameraHeightNumericUpDown.Value;
            CameraHeight = Settings.Default.CameraHeight;

            Settings.Default.SetupFile = setupTextBox.Text;
            SetupFile = Settings.Default.SetupFile;

            // Save persists the values for the next run. DialogResult is set before Close, so
            // ShowDialog returns OK to the caller.
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        void outputDirectoryBrowseButton_Click(object sender, EventArgs e)
        {
            var dialog = new FolderSelectDialog();

            // FolderSelectDialog takes the raw window handle as its owner, and its FileName holds
            // the chosen folder path.
            if (dialog.ShowDialog(this.Handle) == DialogResult.OK)
            {
                outputDirectoryTextBox.Text = dialog.FileName;
            }
        }

        void outputDirectoryTextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateInput();
        }

        void setupTextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateInput();
        }

        void cameraHeightNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            ValidateInput();
        }

        void setupBrowseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // Only .hsf files are offered. The field may be left empty, which re-enables the
            // camera height.
            dialog.Filter = "Setup files (*.hsf)|*.hsf";

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                setupTextBox.Text = dialog.FileName;
            }
        }
    }

}
