namespace Telviren.Recorder.Frontend.Tabs.PTZ
{
    partial class PTZTab
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonCapture = new System.Windows.Forms.Button();
            this.buttonPlay = new System.Windows.Forms.Button();
            this.zoomOutButton = new System.Windows.Forms.Button();
            this.zoomInButton = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.zoomTrackBar = new Telviren.Recorder.Frontend.Core.Controls.TrackBarExtra();
            this.focusTrackBar = new Telviren.Recorder.Frontend.Core.Controls.TrackBarExtra();
            this.comboBoxRelAbs = new System.Windows.Forms.ComboBox();
            this.ptzControl1 = new PTZControl();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.ptzControl1);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new System.Drawing.Point(3, 44);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(9, 0, 9, 9);
            this.groupBox1.Size = new System.Drawing.Size(640, 476);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.buttonCapture);
            this.groupBox2.Controls.Add(this.buttonPlay);
            this.groupBox2.Controls.Add(this.zoomOutButton);
            this.groupBox2.Controls.Add(this.zoomInButton);
            this.groupBox2.Controls.Add(this.zoomTrackBar);
            this.groupBox2.Controls.Add(this.focusTrackBar);
            this.groupBox2.Enabled = false;
            this.groupBox2.Location = new System.Drawing.Point(649, 44);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(170, 476);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            // 
            // buttonCapture
            // 
            this.buttonCapture.Location = new System.Drawing.Point(6, 110);
            this.buttonCapture.Name = "buttonCapture";
            this.buttonCapture.Size = new System.Drawing.Size(158, 38);
            this.buttonCapture.TabIndex = 2;
            this.buttonCapture.Text = "Capture";
            this.buttonCapture.UseVisualStyleBackColor = true;
            this.buttonCapture.Click += new System.EventHandler(this.buttonCapture_Click);
            // 
            // buttonPlay
            // 
            this.buttonPlay.Location = new System.Drawing.Point(6, 154);
            this.buttonPlay.Name = "buttonPlay";
            this.buttonPlay.Size = new System.Drawing.Size(158, 38);
            this.buttonPlay.TabIndex = 4;
            this.buttonPlay.Text = "Play";
            this.buttonPlay.UseVisualStyleBackColor = true;
            this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
            // 
            // zoomTrackBar
            // 
            this.zoomTrackBar.Location = new System.Drawing.Point(6, 200);
            this.zoomTrackBar.Name = "trackBar1";
            this.zoomTrackBar.Size = new System.Drawing.Size(158, 90);
            this.zoomTrackBar.TabIndex = 0;
            // 
            // focusTrackBar
            // 
            this.focusTrackBar.Location = new System.Drawing.Point(6, 295);
            this.focusTrackBar.Name = "trackBar2";
            this.focusTrackBar.Size = new System.Drawing.Size(158, 90);
            this.focusTrackBar.TabIndex = 0;
            // 
            // zoomOutButton
            // 
            this.zoomOutButton.Location = new System.Drawing.Point(6, 66);
            this.zoomOutButton.Name = "zoomOutButton";
            this.zoomOutButton.Size = new System.Drawing.Size(158, 38);
            this.zoomOutButton.TabIndex = 1;
            this.zoomOutButton.Text = "Zoom -";
            this.zoomOutButton.UseVisualStyleBackColor = true;
            this.zoomOutButton.Click += new System.EventHandler(this.zoomOutButton_Click);
            // 
            // zoomInButton
            // 
            this.zoomInButton.Location = new System.Drawing.Point(6, 22);
            this.zoomInButton.Name = "zoomInButton";
            this.zoomInButton.Size = new System.Drawing.Size(158, 38);
            this.zoomInButton.TabIndex = 0;
            this.zoomInButton.Text = "Zoom +";
            this.zoomInButton.UseVisualStyleBackColor = true;
            this.zoomInButton.Click += new System.EventHandler(this.zoomInButton_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.DisplayMember = "Name";
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(12, 9);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(622, 32);
            this.comboBox1.TabIndex = 3;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // comboBoxRelAbs
            // 
            this.comboBoxRelAbs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxRelAbs.DisplayMember = "Name";
            this.comboBoxRelAbs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRelAbs.FormattingEnabled = true;
            this.comboBoxRelAbs.Location = new System.Drawing.Point(649, 9);
            this.comboBoxRelAbs.Name = "comboBoxRelAbs";
            this.comboBoxRelAbs.Size = new System.Drawing.Size(170, 32);
            this.comboBoxRelAbs.TabIndex = 4;
            this.comboBoxRelAbs.SelectedIndexChanged += new System.EventHandler(this.comboBoxRelAbs_SelectedIndexChanged);
            // 
            // ptzControl1
            // 
            this.ptzControl1.Cursor = System.Windows.Forms.Cursors.Cross;
            this.ptzControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ptzControl1.Location = new System.Drawing.Point(9, 22);
            this.ptzControl1.Name = "ptzControl1";
            this.ptzControl1.Size = new System.Drawing.Size(622, 445);
            this.ptzControl1.TabIndex = 0;
            this.ptzControl1.Text = "ptzControl1";
            this.ptzControl1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ptzControl1_MouseClick);
            // 
            // PTZTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxRelAbs);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(600, 280);
            this.Name = "PTZTab";
            this.Size = new System.Drawing.Size(822, 523);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private PTZControl ptzControl1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button zoomOutButton;
        private System.Windows.Forms.Button zoomInButton;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Button buttonCapture;
        private System.Windows.Forms.Button buttonPlay;
        private System.Windows.Forms.ComboBox comboBoxRelAbs;
        private Telviren.Recorder.Frontend.Core.Controls.TrackBarExtra zoomTrackBar;
        private Telviren.Recorder.Frontend.Core.Controls.TrackBarExtra focusTrackBar;
    }
}
