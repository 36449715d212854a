using System;
using System.Windows.Forms;
using Telviren.SDK.GUI.Controls;
using Telviren.MovieMaker.Plugins.JPEG.Properties;
using System.IO;

namespace Telviren.MovieMaker.Plugins.JPEG
{
    /// <summary>
    /// Dialog for JPG settings.
    /// </summary>
    public partial class JPEGImportSettingsDialog : Form
    {
        /// <summary>
        /// Gets a value indicating the base directory with images.
        /// </summary>
        public string BaseImageDirectory
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating the output directory.
        /// </summary>
        public string OutputDirectory
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating the camera height.
        /// </summary>
        public decimal CameraHeight
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating the path to the Setup.hsf file.
        /// </summary>
        public string SetupFile
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets a value indicating whether the source images are equirectangular.
        /// </summary>
        public bool Equirect
        {
            get;
            private set;
        }

        /// <summary>
        /// True when the original date/time of each photo should be checked; starts true from the
        /// checkbox.
        /// </summary>
        public bool CheckOriginalDateTime
        {
            get;
            private set;
        }

        /// <summary>
        /// True when the modified date/time of each photo should be checked; starts true from the
        /// checkbox.
        /// </summary>
        public bool CheckModifiedDateTime
        {
            get;
            private set;
        }

        /// <summary>
        /// True when the GPS time of each photo should be checked; starts true from the checkbox.
        /// </summary>
        public bool CheckGPSTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JPEGImportSettingsDialog" /> class.
        /// </summary>
        public JPEGImportSettingsDialog()
        {
            this.InitializeComponent();

            this.imageDirectoryBrowseButton.Click += imageDirectoryBrowseButton_Click;
            this.imageDirectoryTextBox.TextChanged += imageDirectoryTextBox_TextChanged;
            this.outputDirectoryBrowseButton.Click += outputDirectoryBrowseButton_Click;
            this.outputDirectoryTextBox.TextChanged += outputDirectoryTextBox_TextChanged;
            this.setupBrowseButton.Click += setupBrowseButton_Click;
            this.setupTextBox.TextChanged += setupTextBox_TextChanged;
            this.cameraHeightNumericUpDown.ValueChanged += cameraHeightNumericUpDown_ValueChanged;
            this.button3.Click += button3_Click;
            this.okButton.Click += okButton_Click;

            // CheckedChanged only fires on a change, and the designer starts these boxes checked.
            // Without copying them here, the properties would stay false until the user toggles a
            // box. Equirect needs no copy because its box starts unchecked, matching the
            // property's default.
            CheckOriginalDateTime = this.OrignalDateTimeCheckBox.Checked;
            CheckModifiedDateTime = this.ModifiedDateTimeCheckBox.Checked;
            CheckGPSTime = this.GPSTimeCheckBox.Checked;

            // The text boxes are filled from saved settings inside InitializeComponent, before the
            // TextChanged handlers above are attached. This call is needed so the OK button and
            // camera height state match the restored values when the dialog opens.
            ValidateInput();
        }

        /// <summary>
        /// Handles the Click event of the imageDirectoryBrowseButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void imageDirectoryBrowseButton_Click(object sender, EventArgs e)
        {
            FolderSelectDialog f = new FolderSelectDialog();
            // The dialog is owned by this form's handle so it stays modal over it.
            if (f.ShowDialog(this.Handle) == DialogResult.OK)
            {
                this.imageDirectoryTextBox.Text = f.FileName;
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the imageDirectoryTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void imageDirectoryTextBox_TextChanged(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        /// <summary>
        /// Validates the input.
        /// </summary>
        private void ValidateInput()
        {
            // OK needs an image directory that exists on disk. The output directory only has to be
            // non-empty and is not checked for existence. The setup file is never required.
            this.okButton.Enabled =
                !string.IsNullOrEmpty(this.imageDirectoryTextBox.Text) &&
                Directory.Exists(this.imageDirectoryTextBox.Text) &&
                !string.IsNullOrEmpty(this.outputDirectoryTextBox.Text);

            // A setup path takes the place of the camera height, so the height is editable only
            // while the setup path is empty. Any non-empty text counts, even a path that does not
            // exist.
            this.cameraHeightNumericUpDown.Enabled = string.IsNullOrEmpty(this.setupTextBox.Text);
        }

        /// <summary>
        /// Handles the TextChanged event of the positionFileTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void positionFileTextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateInput();
        }


        /// <summary>
        /// Handles the Click event of the button3 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void button3_Click(object sender, EventArgs e)
        {
            // Set before Close so ShowDialog returns Cancel to the caller.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the okButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void okButton_Click(object sender, EventArgs e)
        {
            // These public properties are set only here. After Cancel they keep their defaults
            // (null strings, zero height), so callers should read them only after DialogResult.OK.
            // The text boxes are already bound to Settings, so the explicit copy plus Save is what
            // persists the values for next time.
            Settings.Default.BaseImageDirectory = this.BaseImageDirectory = this.imageDirectoryTextBox.Text;
            Settings.Default.OutputDirectory = this.OutputDirectory = this.outputDirectoryTextBox.Text;
            Settings.Default.CameraHeight = this.CameraHeight = this.cameraHeightNumericUpDown.Value;
            Settings.Default.SetupFile = this.SetupFile = this.setupTextBox.Text;
            Settings.Default.Save();
            
            this.DialogResult = DialogResult.OK;
            this.Close();
        }


        private void outputDirectoryBrowseButton_Click(object sender, EventArgs e)
        {
            FolderSelectDialog f = new FolderSelectDialog();
            if (f.ShowDialog(this.Handle) == DialogResult.OK)
            {
                this.outputDirectoryTextBox.Text = f.FileName;
            }
        }

        private void outputDirectoryTextBox_TextChanged(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        private void setupTextBox_TextChanged(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        /// <summary>
        /// The height does not take part in validation; revalidating here only refreshes the same
        /// state.
        /// </summary>
        private void cameraHeightNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        private void setupBrowseButton_Click(object sender, EventArgs e)
        {
            // Only .hsf files are offered, but typed text in the box is not checked against this.
            OpenFileDialog f = new OpenFileDialog { Filter = "Setup files (*.hsf)|*.hsf" };
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                this.setupTextBox.Text = f.FileName;
            }
        }

        private void EquirectCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Equirect = EquirectCheckBox.Checked;
        }

        private void OrignalDateTimeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckOriginalDateTime = OrignalDateTimeCheckBox.Checked;
        }

        private void ModifiedDateTimeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckModifiedDateTime = ModifiedDateTimeCheckBox.Checked;
        }

        private void GPSTimeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckGPSTime = GPSTimeCheckBox.Checked;
        }

        
    }
}
