namespace Telviren.MovieMaker.Plugins.MoviePlusJsonGps
{
    partial class MoviePlusJsonGpsSettingsDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label videoFileLabel;
        private System.Windows.Forms.Label jsonFileLabel;
        private System.Windows.Forms.TextBox positionFileTextBox;
        private System.Windows.Forms.TextBox videoFileTextBox;
        private System.Windows.Forms.Button videoFileBrowseButton;
        private System.Windows.Forms.Button positionFileBrowseButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label outputDirectoryLabel;
        private System.Windows.Forms.TextBox outputDirectoryTextBox;
        private System.Windows.Forms.Button outputDirectoryBrowseButton;
        private System.Windows.Forms.NumericUpDown cameraHeightNumericUpDown;
        private System.Windows.Forms.Label cameraHeightLabel;
        private System.Windows.Forms.Label setupLabel;
        private System.Windows.Forms.TextBox setupTextBox;
        private System.Windows.Forms.Button setupBrowseButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            videoFileLabel = new System.Windows.Forms.Label();
            jsonFileLabel = new System.Windows.Forms.Label();
            videoFileBrowseButton = new System.Windows.Forms.Button();
            positionFileBrowseButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            outputDirectoryLabel = new System.Windows.Forms.Label();
            outputDirectoryBrowseButton = new System.Windows.Forms.Button();
            cameraHeightNumericUpDown = new System.Windows.Forms.NumericUpDown();
            cameraHeightLabel = new System.Windows.Forms.Label();
            setupLabel = new System.Windows.Forms.Label();
            setupBrowseButton = new System.Windows.Forms.Button();
            setupTextBox = new System.Windows.Forms.TextBox();
            outputDirectoryTextBox = new System.Windows.Forms.TextBox();
            videoFileTextBox = new System.Windows.Forms.TextBox();
            positionFileTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(cameraHeightNumericUpDown)).BeginInit();
            SuspendLayout();
            // 
            // Video File
            // 
            videoFileLabel.AutoSize = true;
            videoFileLabel.Location = new System.Drawing.Point(12, 12);
            videoFileLabel.Name = "Video File";
            videoFileLabel.Size = new System.Drawing.Size(53, 13);
            videoFileLabel.TabIndex = 0;
            videoFileLabel.Text = "Video file:";
            // 
            // Json File
            // 
            jsonFileLabel.AutoSize = true;
            jsonFileLabel.Location = new System.Drawing.Point(12, 39);
            jsonFileLabel.Name = "Json File";
            jsonFileLabel.Size = new System.Drawing.Size(113, 13);
            jsonFileLabel.TabIndex = 1;
            jsonFileLabel.Text = "Json file with positions:";
            // 
            // videoFileBrowseButton
            // 
            videoFileBrowseButton.Location = new System.Drawing.Point(514, 7);
            videoFileBrowseButton.Name = "videoFileBrowseButton";
            videoFileBrowseButton.Size = new System.Drawing.Size(29, 23);
            videoFileBrowseButton.TabIndex = 0x6;
            videoFileBrowseButton.Text = "...";
            videoFileBrowseButton.UseVisualStyleBackColor = true;
            // 
            // positionFileBrowseButton
            // 
            positionFileBrowseButton.Location = new System.Drawing.Point(514, 34);
            positionFileBrowseButton.Name = "positionFileBrowseButton";
            positionFileBrowseButton.Size = new System.Drawing.Size(29, 23);
            positionFileBrowseButton.TabIndex = 0x7;
            positionFileBrowseButton.Text = "...";
            positionFileBrowseButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            okButton.Enabled = false;
            okButton.Location = new System.Drawing.Point(417, 146);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(91, 32);
            okButton.TabIndex = 0x8;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            cancelButton.Location = new System.Drawing.Point(320, 146);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(91, 32);
            cancelButton.TabIndex = 0x9;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // outputDirectoryLabel
            // 
            outputDirectoryLabel.AutoSize = true;
            outputDirectoryLabel.Location = new System.Drawing.Point(12, 66);
            outputDirectoryLabel.Name = "outputDirectoryLabel";
            outputDirectoryLabel.Size = new System.Drawing.Size(85, 13);
            outputDirectoryLabel.TabIndex = 0xa;
            outputDirectoryLabel.Text = "Output directory:";
            // 
            // outputDirectoryBrowseButton
            // 
            outputDirectoryBrowseButton.Location = new System.Drawing.Point(514, 61);
            outputDirectoryBrowseButton.Name = "outputDirectoryBrowseButton";
            outputDirectoryBrowseButton.Size = new System.Drawing.Size(29, 23);
            outputDirectoryBrowseButton.TabIndex = 0xc;
            outputDirectoryBrowseButton.Text = "...";
            outputDirectoryBrowseButton.UseVisualStyleBackColor = true;
            // 
            // cameraHeightNumericUpDown
            // 
            cameraHeightNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default, "CameraHeight", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            cameraHeightNumericUpDown.DecimalPlaces = 1;
            cameraHeightNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            cameraHeightNumericUpDown.Location = new System.Drawing.Point(153, 120);
            cameraHeightNumericUpDown.Name = "cameraHeightNumericUpDown";
            cameraHeightNumericUpDown.Size = new System.Drawing.Size(104, 20);
            cameraHeightNumericUpDown.TabIndex = 0xd;
            cameraHeightNumericUpDown.Value = global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default.CameraHeight;
            // 
            // cameraHeightLabel
            // 
            cameraHeightLabel.AutoSize = true;
            cameraHeightLabel.Location = new System.Drawing.Point(12, 122);
            cameraHeightLabel.Name = "cameraHeightLabel";
            cameraHeightLabel.Size = new System.Drawing.Size(78, 13);
            cameraHeightLabel.TabIndex = 0xe;
            cameraHeightLabel.Text = "Camera height:";
            // 
            // setupLabel
            // 
            setupLabel.AutoSize = true;
            setupLabel.Location = new System.Drawing.Point(12, 93);
            setupLabel.Name = "setupLabel";
            setupLabel.Size = new System.Drawing.Size(125, 13);
            setupLabel.TabIndex = 0xf;
            setupLabel.Text = "Setup.hsf path (optional):";
            // 
            // setupBrowseButton
            // 
            setupBrowseButton.Location = new System.Drawing.Point(514, 88);
            setupBrowseButton.Name = "setupBrowseButton";
            setupBrowseButton.Size = new System.Drawing.Size(29, 23);
            setupBrowseButton.TabIndex = 0x11;
            setupBrowseButton.Text = "...";
            setupBrowseButton.UseVisualStyleBackColor = true;
            // 
            // setupTextBox
            // 
            setupTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default, "SetupFile", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            setupTextBox.Location = new System.Drawing.Point(153, 90);
            setupTextBox.Name = "setupTextBox";
            setupTextBox.Size = new System.Drawing.Size(355, 20);
            setupTextBox.TabIndex = 0x10;
            setupTextBox.Text = global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default.SetupFile;
            // 
            // outputDirectoryTextBox
            // 
            outputDirectoryTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default, "OutputDirectory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            outputDirectoryTextBox.Location = new System.Drawing.Point(153, 63);
            outputDirectoryTextBox.Name = "outputDirectoryTextBox";
            outputDirectoryTextBox.Size = new System.Drawing.Size(355, 20);
            outputDirectoryTextBox.TabIndex = 0xb;
            outputDirectoryTextBox.Text = global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default.OutputDirectory;
            // 
            // videoFileTextBox
            // 
            videoFileTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default, "BaseVideoFile", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            videoFileTextBox.Location = new System.Drawing.Point(153, 9);
            videoFileTextBox.Name = "videoFileTextBox";
            videoFileTextBox.Size = new System.Drawing.Size(355, 20);
            videoFileTextBox.TabIndex = 0x5;
            videoFileTextBox.Text = global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default.BaseVideoFile;
            // 
            // positionFileTextBox
            // 
            positionFileTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default, "PositionFile", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            positionFileTextBox.Location = new System.Drawing.Point(153, 36);
            positionFileTextBox.Name = "positionFileTextBox";
            positionFileTextBox.Size = new System.Drawing.Size(355, 20);
            positionFileTextBox.TabIndex = 0x4;
            positionFileTextBox.Text = global::Telviren.MovieMaker.Plugins.MoviePlusJsonGps.Properties.Settings.Default.PositionFile;
            // 
            // MoviePlusJsonGpsSettingsDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(552, 188);
            Controls.Add(setupBrowseButton);
            Controls.Add(setupTextBox);
            Controls.Add(setupLabel);
            Controls.Add(cameraHeightLabel);
            Controls.Add(cameraHeightNumericUpDown);
            Controls.Add(outputDirectoryBrowseButton);
            Controls.Add(outputDirectoryTextBox);
            Controls.Add(outputDirectoryLabel);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(positionFileBrowseButton);
            Controls.Add(videoFileBrowseButton);
            Controls.Add(videoFileTextBox);
            Controls.Add(positionFileTextBox);
            Controls.Add(jsonFileLabel);
            Controls.Add(videoFileLabel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "MoviePlusJsonGpsSettingsDialog";
            Text = "Movie + Json GPS Settings";
            ((System.ComponentModel.ISupportInitialize)(cameraHeightNumericUpDown)).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
    }
}
