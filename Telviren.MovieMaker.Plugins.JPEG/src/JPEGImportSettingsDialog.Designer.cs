namespace Telviren.MovieMaker.Plugins.JPEG
{
    partial class JPEGImportSettingsDialog
    {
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
            this.label1 = new System.Windows.Forms.Label();
            this.imageDirectoryBrowseButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.outputDirectoryBrowseButton = new System.Windows.Forms.Button();
            this.cameraHeightNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.setupBrowseButton = new System.Windows.Forms.Button();
            this.setupTextBox = new System.Windows.Forms.TextBox();
            this.outputDirectoryTextBox = new System.Windows.Forms.TextBox();
            this.imageDirectoryTextBox = new System.Windows.Forms.TextBox();
            this.EquirectCheckBox = new System.Windows.Forms.CheckBox();
            this.EquirectLabel = new System.Windows.Forms.Label();
            this.CheckOriginalDateTimeLabel = new System.Windows.Forms.Label();
            this.CheckModifiedDateTimeLabel = new System.Windows.Forms.Label();
            this.CheckGPSTimeLabel = new System.Windows.Forms.Label();
            this.OrignalDateTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.ModifiedDateTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.GPSTimeCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.cameraHeightNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(135, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Base directory with images:";
            // 
            // imageDirectoryBrowseButton
            // 
            this.imageDirectoryBrowseButton.Location = new System.Drawing.Point(514, 7);
            this.imageDirectoryBrowseButton.Name = "imageDirectoryBrowseButton";
            this.imageDirectoryBrowseButton.Size = new System.Drawing.Size(29, 23);
            this.imageDirectoryBrowseButton.TabIndex = 6;
            this.imageDirectoryBrowseButton.Text = "...";
            this.imageDirectoryBrowseButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(417, 106);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(91, 32);
            this.okButton.TabIndex = 8;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(322, 106);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(91, 32);
            this.button3.TabIndex = 9;
            this.button3.Text = "Cancel";
            this.button3.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 40);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(85, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Output directory:";
            // 
            // outputDirectoryBrowseButton
            // 
            this.outputDirectoryBrowseButton.Location = new System.Drawing.Point(514, 40);
            this.outputDirectoryBrowseButton.Name = "outputDirectoryBrowseButton";
            this.outputDirectoryBrowseButton.Size = new System.Drawing.Size(29, 23);
            this.outputDirectoryBrowseButton.TabIndex = 12;
            this.outputDirectoryBrowseButton.Text = "...";
            this.outputDirectoryBrowseButton.UseVisualStyleBackColor = true;
            // 
            // cameraHeightNumericUpDown
            // 
            this.cameraHeightNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", global::Telviren.MovieMaker.Plugins.JPEG.Properties.Settings.Default, "CameraHeight", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.cameraHeightNumericUpDown.DecimalPlaces = 1;
            this.cameraHeightNumericUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.cameraHeightNumericUpDown.Location = new System.Drawing.Point(153, 99);
            this.cameraHeightNumericUpDown.Name = "cameraHeightNumericUpDown";
            this.cameraHeightNumericUpDown.Size = new System.Drawing.Size(104, 20);
            this.cameraHeightNumericUpDown.TabIndex = 13;
            this.cameraHeightNumericUpDown.Value = global::Telviren.MovieMaker.Plugins.JPEG.Properties.Settings.Default.CameraHeight;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 106);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Camera height:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 69);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(125, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "Setup.hsf path (optional):";
            // 
            // setupBrowseButton
            // 
            this.setupBrowseButton.Location = new System.Drawing.Point(514, 69);
            this.setupBrowseButton.Name = "setupBrowseButton";
            this.setupBrowseButton.Size = new System.Drawing.Size(29, 23);
            this.setupBrowseButton.TabIndex = 17;
            this.setupBrowseButton.Text = "...";
            this.setupBrowseButton.UseVisualStyleBackColor = true;
            // 
            // setupTextBox
            // 
            this.setupTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Telviren.MovieMaker.Plugins.JPEG.Properties.Settings.Default, "SetupFile", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.setupTextBox.Location = new System.Drawing.Point(153, 66);
            this.setupTextBox.Name = "setupTextBox";
            this.setupTextBox.Size = new System.Drawing.Size(355, 20);
            this.setupTextBox.TabIndex = 16;
            this.setupTextBox.Text = global::Telviren.MovieMaker.Plugins.JPEG.Properties.Settings.Default.SetupFile;
            // 
            // outputDirectoryTextBox
            // 
            this.outputDirectoryTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Telviren.MovieMaker.Plugins.JPEG.Properties.Settings.Default, "OutputDirectory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.outputDirectoryTextBox.Location = new System.Drawing.Point(153, 40);
            this.outputDirectoryTextBox.Name = "outputDirectoryTextBox";
            this.outputDirectoryTextBox.Size = new System.Drawing.Size(355, 20);
            this.outputDirectoryTextBox.TabIndex = 11;
            this.outputDirectoryTextBox.Text = global::Telviren.MovieMaker.Plugins.JPEG.Properties.Settings.Default.OutputDirectory;
            // 
            // imageDirectoryTextBox
            // 
            this.imageDirectoryTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::Telviren.MovieMaker.Plugins.JPEG.Properties.Settings.Default, "BaseImageDirectory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.imageDirectoryTextBox.Location = new System.Drawing.Point(153, 9);
            this.imageDirectoryTextBox.Name = "imageDirectoryTextBox";
            this.imageDirectoryTextBox.Size = new System.Drawing.Size(355, 20);
            this.imageDirectoryTextBox.TabIndex = 5;
            this.imageDirectoryTextBox.Text = global::Telviren.MovieMaker.Plugins.JPEG.Properties.Settings.Default.BaseImageDirectory;
            // 
            // EquirectCheckBox
            // 
            this.EquirectCheckBox.AutoSize = true;
            this.EquirectCheckBox.Location = new System.Drawing.Point(153, 135);
            this.EquirectCheckBox.Name = "EquirectCheckBox";
            this.EquirectCheckBox.Size = new System.Drawing.Size(15, 14);
            this.EquirectCheckBox.TabIndex = 18;
            this.EquirectCheckBox.UseVisualStyleBackColor = true;
            this.EquirectCheckBox.CheckedChanged += new System.EventHandler(this.EquirectCheckBox_CheckedChanged);
            // 
            // EquirectLabel
            // 
            this.EquirectLabel.AutoSize = true;
            this.EquirectLabel.Location = new System.Drawing.Point(12, 136);
            this.EquirectLabel.Name = "EquirectLabel";
            this.EquirectLabel.Size = new System.Drawing.Size(81, 13);
            this.EquirectLabel.TabIndex = 19;
            this.EquirectLabel.Text = "Equirectangular";
            // 
            // CheckOriginalDateTimeLabel
            // 
            this.CheckOriginalDateTimeLabel.AutoSize = true;
            this.CheckOriginalDateTimeLabel.Location = new System.Drawing.Point(12, 165);
            this.CheckOriginalDateTimeLabel.Name = "CheckOriginalDateTimeLabel";
            this.CheckOriginalDateTimeLabel.Size = new System.Drawing.Size(126, 13);
            this.CheckOriginalDateTimeLabel.TabIndex = 20;
            this.CheckOriginalDateTimeLabel.Text = "Check Orignal Date Time";
            // 
            // CheckModifiedDateTimeLabel
            // 
            this.CheckModifiedDateTimeLabel.AutoSize = true;
            this.CheckModifiedDateTimeLabel.Location = new System.Drawing.Point(12, 191);
            this.CheckModifiedDateTimeLabel.Name = "CheckModifiedDateTimeLabel";
            this.CheckModifiedDateTimeLabel.Size = new System.Drawing.Size(133, 13);
            this.CheckModifiedDateTimeLabel.TabIndex = 21;
            this.CheckModifiedDateTimeLabel.Text = "Check Modified Date Time";
            // 
            // CheckGPSTimeLabel
            // 
            this.CheckGPSTimeLabel.AutoSize = true;
            this.CheckGPSTimeLabel.Location = new System.Drawing.Point(12, 214);
            this.CheckGPSTimeLabel.Name = "CheckGPSTimeLabel";
            this.CheckGPSTimeLabel.Size = new System.Drawing.Size(89, 13);
            this.CheckGPSTimeLabel.TabIndex = 22;
            this.CheckGPSTimeLabel.Text = "Check GPS Time";
            // 
            // OrignalDateTimeCheckBox
            // 
            this.OrignalDateTimeCheckBox.AutoSize = true;
            this.OrignalDateTimeCheckBox.Checked = true;
            this.OrignalDateTimeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.OrignalDateTimeCheckBox.Location = new System.Drawing.Point(153, 164);
            this.OrignalDateTimeCheckBox.Name = "OrignalDateTimeCheckBox";
            this.OrignalDateTimeCheckBox.Size = new System.Drawing.Size(15, 14);
            this.OrignalDateTimeCheckBox.TabIndex = 23;
            this.OrignalDateTimeCheckBox.UseVisualStyleBackColor = true;
            this.OrignalDateTimeCheckBox.CheckedChanged += new System.EventHandler(this.OrignalDateTimeCheckBox_CheckedChanged);
            // 
            // ModifiedDateTimeCheckBox
            // 
            this.ModifiedDateTimeCheckBox.AutoSize = true;
            this.ModifiedDateTimeCheckBox.Checked = true;
            this.ModifiedDateTimeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ModifiedDateTimeCheckBox.Location = new System.Drawing.Point(153, 190);
            this.ModifiedDateTimeCheckBox.Name = "ModifiedDateTimeCheckBox";
            this.ModifiedDateTimeCheckBox.Size = new System.Drawing.Size(15, 14);
            this.ModifiedDateTimeCheckBox.TabIndex = 24;
            this.ModifiedDateTimeCheckBox.UseVisualStyleBackColor = true;
            this.ModifiedDateTimeCheckBox.CheckedChanged += new System.EventHandler(this.ModifiedDateTimeCheckBox_CheckedChanged);
            // 
            // GPSTimeCheckBox
            // 
            this.GPSTimeCheckBox.AutoSize = true;
            this.GPSTimeCheckBox.Checked = true;
            this.GPSTimeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.GPSTimeCheckBox.Location = new System.Drawing.Point(153, 214);
            this.GPSTimeCheckBox.Name = "GPSTimeCheckBox";
            this.GPSTimeCheckBox.Size = new System.Drawing.Size(15, 14);
            this.GPSTimeCheckBox.TabIndex = 25;
            this.GPSTimeCheckBox.UseVisualStyleBackColor = true;
            this.GPSTimeCheckBox.CheckedChanged += new System.EventHandler(this.GPSTimeCheckBox_CheckedChanged);
            // 
            // JPEGImportSettingsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(552, 236);
            this.Controls.Add(this.GPSTimeCheckBox);
            this.Controls.Add(this.ModifiedDateTimeCheckBox);
            this.Controls.Add(this.OrignalDateTimeCheckBox);
            this.Controls.Add(this.CheckGPSTimeLabel);
            this.Controls.Add(this.CheckModifiedDateTimeLabel);
            this.Controls.Add(this.CheckOriginalDateTimeLabel);
            this.Controls.Add(this.EquirectLabel);
            this.Controls.Add(this.EquirectCheckBox);
            this.Controls.Add(this.setupBrowseButton);
            this.Controls.Add(this.setupTextBox);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cameraHeightNumericUpDown);
            this.Controls.Add(this.outputDirectoryBrowseButton);
            this.Controls.Add(this.outputDirectoryTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.imageDirectoryBrowseButton);
            this.Controls.Add(this.imageDirectoryTextBox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "JPEGImportSettingsDialog";
            this.Text = "JPEG settings";
            ((System.ComponentModel.ISupportInitialize)(this.cameraHeightNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox imageDirectoryTextBox;
        private System.Windows.Forms.Button imageDirectoryBrowseButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox outputDirectoryTextBox;
        private System.Windows.Forms.Button outputDirectoryBrowseButton;
        private System.Windows.Forms.NumericUpDown cameraHeightNumericUpDown;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox setupTextBox;
        private System.Windows.Forms.Button setupBrowseButton;
        private System.Windows.Forms.CheckBox EquirectCheckBox;
        private System.Windows.Forms.Label EquirectLabel;
        private System.Windows.Forms.Label CheckOriginalDateTimeLabel;
        private System.Windows.Forms.Label CheckModifiedDateTimeLabel;
        private System.Windows.Forms.Label CheckGPSTimeLabel;
        private System.Windows.Forms.CheckBox OrignalDateTimeCheckBox;
        private System.Windows.Forms.CheckBox ModifiedDateTimeCheckBox;
        private System.Windows.Forms.CheckBox GPSTimeCheckBox;
    }
}
