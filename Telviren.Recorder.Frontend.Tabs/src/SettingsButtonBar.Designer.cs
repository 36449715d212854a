namespace Telviren.Recorder.Frontend.Tabs
{
    partial class SettingsButtonBar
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.applyButton = new Telviren.Recorder.Frontend.Core.Controls.ImageButton();
            this.newDirectoryButton = new System.Windows.Forms.Button();
            this.refreshButton = new System.Windows.Forms.Button();
            this.dayNightButton = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.applyButton);
            this.flowLayoutPanel1.Controls.Add(this.newDirectoryButton);
            this.flowLayoutPanel1.Controls.Add(this.refreshButton);
            this.flowLayoutPanel1.Controls.Add(this.dayNightButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(404, 95);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // applyButton
            // 
            this.applyButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.applyButton.BackColor = System.Drawing.SystemColors.Control;
            this.applyButton.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Properties.Resources.check_128;
            this.applyButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.applyButton.Checkable = false;
            this.applyButton.ImageBackColor = null;
            this.applyButton.Location = new System.Drawing.Point(3, 0);
            this.applyButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(95, 95);
            this.applyButton.TabIndex = 0;
            this.toolTip1.SetToolTip(this.applyButton, "Apply");
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // newDirectoryButton
            // 
            this.newDirectoryButton.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Properties.Resources.folder_add;
            this.newDirectoryButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.newDirectoryButton.Location = new System.Drawing.Point(104, 0);
            this.newDirectoryButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.newDirectoryButton.Name = "newDirectoryButton";
            this.newDirectoryButton.Size = new System.Drawing.Size(95, 95);
            this.newDirectoryButton.TabIndex = 1;
            this.toolTip1.SetToolTip(this.newDirectoryButton, "Create directory");
            this.newDirectoryButton.UseVisualStyleBackColor = true;
            this.newDirectoryButton.Click += new System.EventHandler(this.newDirectoryButton_Click);
            // 
            // refreshButton
            // 
            this.refreshButton.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Properties.Resources.refresh;
            this.refreshButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.refreshButton.Location = new System.Drawing.Point(205, 0);
            this.refreshButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(95, 95);
            this.refreshButton.TabIndex = 2;
            this.toolTip1.SetToolTip(this.refreshButton, "Auto calibrate");
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // dayNightButton
            // 
            this.dayNightButton.Appearance = System.Windows.Forms.Appearance.Button;
            this.dayNightButton.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Properties.Resources.moon_half;
            this.dayNightButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.dayNightButton.Location = new System.Drawing.Point(306, 0);
            this.dayNightButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.dayNightButton.Name = "dayNightButton";
            this.dayNightButton.Size = new System.Drawing.Size(95, 95);
            this.dayNightButton.TabIndex = 3;
            this.toolTip1.SetToolTip(this.dayNightButton, "Toggle day night mode");
            this.dayNightButton.UseVisualStyleBackColor = true;
            this.dayNightButton.CheckedChanged += new System.EventHandler(this.dayNightButton_CheckedChanged);
            // 
            // SettingsButtonBar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SettingsButtonBar";
            this.Size = new System.Drawing.Size(404, 95);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Core.Controls.ImageButton applyButton;
        private System.Windows.Forms.Button newDirectoryButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.CheckBox dayNightButton;
    }
}
