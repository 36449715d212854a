namespace Telviren.Recorder.Frontend.Tabs.Arduino.Models
{
    partial class Trigger1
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Trigger1));
            this.groupBoxMode = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.radioButtonExternal = new System.Windows.Forms.RadioButton();
            this.radioButtonOff = new System.Windows.Forms.RadioButton();
            this.radioButtonFree = new System.Windows.Forms.RadioButton();
            this.radioButtonPps = new System.Windows.Forms.RadioButton();
            this.groupBoxFrequency = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.labelFrequency = new System.Windows.Forms.Label();
            this.buttonFreqDec = new System.Windows.Forms.Button();
            this.buttonFreqInc = new System.Windows.Forms.Button();
            this.groupBoxBinControls = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.CheckBoxNmeaOutput = new System.Windows.Forms.CheckBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.checkBoxSystemCoordinate = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxMode.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBoxFrequency.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.groupBoxBinControls.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxMode
            // 
            this.groupBoxMode.Controls.Add(this.tableLayoutPanel1);
            this.groupBoxMode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMode.Location = new System.Drawing.Point(0, 0);
            this.groupBoxMode.Margin = new System.Windows.Forms.Padding(0);
            this.groupBoxMode.Name = "groupBoxMode";
            this.groupBoxMode.Padding = new System.Windows.Forms.Padding(3, 0, 3, 1);
            this.groupBoxMode.Size = new System.Drawing.Size(296, 77);
            this.groupBoxMode.TabIndex = 0;
            this.groupBoxMode.TabStop = false;
            this.groupBoxMode.Text = "Mode";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Controls.Add(this.radioButtonExternal, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.radioButtonOff, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.radioButtonFree, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.radioButtonPps, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 13);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(290, 63);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // radioButtonExternal
            // 
            this.radioButtonExternal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioButtonExternal.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonExternal.AutoCheck = false;
            this.radioButtonExternal.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Arduino.Properties.Resources.graph_edge_directed;
            this.radioButtonExternal.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.radioButtonExternal.CheckAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.radioButtonExternal.Location = new System.Drawing.Point(219, 3);
            this.radioButtonExternal.Name = "radioButtonExternal";
            this.radioButtonExternal.Size = new System.Drawing.Size(68, 57);
            this.radioButtonExternal.TabIndex = 2;
            this.radioButtonExternal.TabStop = true;
            this.radioButtonExternal.Text = "External";
            this.radioButtonExternal.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.radioButtonExternal.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.radioButtonExternal.UseVisualStyleBackColor = true;
            this.radioButtonExternal.CheckedChanged += new System.EventHandler(this.ModeChanged);
            this.radioButtonExternal.Click += new System.EventHandler(this.ModeRequest);
            // 
            // radioButtonOff
            // 
            this.radioButtonOff.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioButtonOff.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonOff.AutoCheck = false;
            this.radioButtonOff.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Arduino.Properties.Resources.breakpoint;
            this.radioButtonOff.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.radioButtonOff.Location = new System.Drawing.Point(3, 3);
            this.radioButtonOff.Name = "radioButtonOff";
            this.radioButtonOff.Size = new System.Drawing.Size(66, 57);
            this.radioButtonOff.TabIndex = 0;
            this.radioButtonOff.TabStop = true;
            this.radioButtonOff.Text = "Stop";
            this.radioButtonOff.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.radioButtonOff.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.radioButtonOff.UseVisualStyleBackColor = true;
            this.radioButtonOff.CheckedChanged += new System.EventHandler(this.ModeChanged);
            this.radioButtonOff.Click += new System.EventHandler(this.ModeRequest);
            // 
            // radioButtonFree
            // 
            this.radioButtonFree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioButtonFree.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonFree.AutoCheck = false;
            this.radioButtonFree.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Arduino.Properties.Resources.flash_yellow;
            this.radioButtonFree.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.radioButtonFree.Location = new System.Drawing.Point(147, 3);
            this.radioButtonFree.Name = "radioButtonFree";
            this.radioButtonFree.Size = new System.Drawing.Size(66, 57);
            this.radioButtonFree.TabIndex = 1;
            this.radioButtonFree.TabStop = true;
            this.radioButtonFree.Text = "Free";
            this.radioButtonFree.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.radioButtonFree.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.radioButtonFree.UseVisualStyleBackColor = true;
            this.radioButtonFree.CheckedChanged += new System.EventHandler(this.ModeChanged);
            this.radioButtonFree.Click += new System.EventHandler(this.ModeRequest);
            // 
            // radioButtonPps
            // 
            this.radioButtonPps.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioButtonPps.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonPps.AutoCheck = false;
            this.radioButtonPps.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Arduino.Properties.Resources.satellite;
            this.radioButtonPps.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.radioButtonPps.Location = new System.Drawing.Point(75, 3);
            this.radioButtonPps.Name = "radioButtonPps";
            this.radioButtonPps.Size = new System.Drawing.Size(66, 57);
            this.radioButtonPps.TabIndex = 3;
            this.radioButtonPps.TabStop = true;
            this.radioButtonPps.Text = "PPS";
            this.radioButtonPps.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.radioButtonPps.UseVisualStyleBackColor = true;
            this.radioButtonPps.CheckedChanged += new System.EventHandler(this.ModeChanged);
            this.radioButtonPps.Click += new System.EventHandler(this.ModeRequest);
            // 
            // groupBoxFrequency
            // 
            this.groupBoxFrequency.Controls.Add(this.tableLayoutPanel3);
            this.groupBoxFrequency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxFrequency.Location = new System.Drawing.Point(0, 77);
            this.groupBoxFrequency.Margin = new System.Windows.Forms.Padding(0);
            this.groupBoxFrequency.Name = "groupBoxFrequency";
            this.groupBoxFrequency.Padding = new System.Windows.Forms.Padding(3, 0, 3, 1);
            this.groupBoxFrequency.Size = new System.Drawing.Size(296, 77);
            this.groupBoxFrequency.TabIndex = 4;
            this.groupBoxFrequency.TabStop = false;
            this.groupBoxFrequency.Text = "Frequency";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel3.Controls.Add(this.labelFrequency, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.buttonFreqDec, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.buttonFreqInc, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 13);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(290, 63);
            this.tableLayoutPanel3.TabIndex = 7;
            // 
            // labelFrequency
            // 
            this.labelFrequency.AutoSize = true;
            this.labelFrequency.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelFrequency.Font = new System.Drawing.Font("Microsoft Sans Serif", 26.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFrequency.Location = new System.Drawing.Point(3, 0);
            this.labelFrequency.Name = "labelFrequency";
            this.labelFrequency.Size = new System.Drawing.Size(139, 63);
            this.labelFrequency.TabIndex = 4;
            this.labelFrequency.Text = "5";
            this.labelFrequency.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonFreqDec
            // 
            this.buttonFreqDec.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFreqDec.BackgroundImage")));
            this.buttonFreqDec.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonFreqDec.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonFreqDec.Location = new System.Drawing.Point(220, 3);
            this.buttonFreqDec.Name = "buttonFreqDec";
            this.buttonFreqDec.Size = new System.Drawing.Size(67, 57);
            this.buttonFreqDec.TabIndex = 6;
            this.buttonFreqDec.UseVisualStyleBackColor = true;
            this.buttonFreqDec.Click += new System.EventHandler(this.buttonFreqDec_Click);
            // 
            // buttonFreqInc
            // 
            this.buttonFreqInc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFreqInc.BackgroundImage")));
            this.buttonFreqInc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonFreqInc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonFreqInc.Location = new System.Drawing.Point(148, 3);
            this.buttonFreqInc.Name = "buttonFreqInc";
            this.buttonFreqInc.Size = new System.Drawing.Size(66, 57);
            this.buttonFreqInc.TabIndex = 5;
            this.buttonFreqInc.UseVisualStyleBackColor = true;
            this.buttonFreqInc.Click += new System.EventHandler(this.buttonFreqInc_Click);
            // 
            // groupBoxBinControls
            // 
            this.groupBoxBinControls.Controls.Add(this.tableLayoutPanel4);
            this.groupBoxBinControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxBinControls.Location = new System.Drawing.Point(0, 154);
            this.groupBoxBinControls.Margin = new System.Windows.Forms.Padding(0);
            this.groupBoxBinControls.Name = "groupBoxBinControls";
            this.groupBoxBinControls.Padding = new System.Windows.Forms.Padding(3, 0, 3, 1);
            this.groupBoxBinControls.Size = new System.Drawing.Size(296, 78);
            this.groupBoxBinControls.TabIndex = 6;
            this.groupBoxBinControls.TabStop = false;
            this.groupBoxBinControls.Text = "Options";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 4;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel4.Controls.Add(this.CheckBoxNmeaOutput, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.buttonRefresh, 3, 0);
            this.tableLayoutPanel4.Controls.Add(this.checkBoxSystemCoordinate, 2, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 13);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(290, 64);
            this.tableLayoutPanel4.TabIndex = 3;
            // 
            // CheckBoxNmeaOutput
            // 
            this.CheckBoxNmeaOutput.Appearance = System.Windows.Forms.Appearance.Button;
            this.CheckBoxNmeaOutput.AutoCheck = false;
            this.CheckBoxNmeaOutput.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("CheckBoxNmeaOutput.BackgroundImage")));
            this.CheckBoxNmeaOutput.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CheckBoxNmeaOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CheckBoxNmeaOutput.Location = new System.Drawing.Point(3, 3);
            this.CheckBoxNmeaOutput.Name = "CheckBoxNmeaOutput";
            this.CheckBoxNmeaOutput.Size = new System.Drawing.Size(66, 58);
            this.CheckBoxNmeaOutput.TabIndex = 1;
            this.CheckBoxNmeaOutput.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.CheckBoxNmeaOutput.UseVisualStyleBackColor = true;
            this.CheckBoxNmeaOutput.Click += new System.EventHandler(this.CheckBoxNmeaOutput_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonRefresh.BackgroundImage")));
            this.buttonRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonRefresh.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonRefresh.Location = new System.Drawing.Point(219, 3);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(68, 58);
            this.buttonRefresh.TabIndex = 0;
            this.buttonRefresh.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // checkBoxSystemCoordinate
            // 
            this.checkBoxSystemCoordinate.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxSystemCoordinate.AutoCheck = false;
            this.checkBoxSystemCoordinate.BackgroundImage = global::Telviren.Recorder.Frontend.Tabs.Arduino.Properties.Resources.window_time;
            this.checkBoxSystemCoordinate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxSystemCoordinate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkBoxSystemCoordinate.Location = new System.Drawing.Point(147, 3);
            this.checkBoxSystemCoordinate.Name = "checkBoxSystemCoordinate";
            this.checkBoxSystemCoordinate.Size = new System.Drawing.Size(66, 58);
            this.checkBoxSystemCoordinate.TabIndex = 2;
            this.checkBoxSystemCoordinate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxSystemCoordinate.UseVisualStyleBackColor = true;
            this.checkBoxSystemCoordinate.Click += new System.EventHandler(this.checkBoxSystemCoordinate_Click);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.groupBoxMode, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.groupBoxBinControls, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.groupBoxFrequency, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(296, 232);
            this.tableLayoutPanel2.TabIndex = 7;
            // 
            // Trigger1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.tableLayoutPanel2);
            this.DoubleBuffered = true;
            this.Name = "Trigger1";
            this.Size = new System.Drawing.Size(296, 232);
            this.groupBoxMode.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBoxFrequency.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.groupBoxBinControls.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxMode;
        private System.Windows.Forms.RadioButton radioButtonOff;
        private System.Windows.Forms.RadioButton radioButtonPps;
        private System.Windows.Forms.RadioButton radioButtonExternal;
        private System.Windows.Forms.RadioButton radioButtonFree;
        private System.Windows.Forms.GroupBox groupBoxFrequency;
        private System.Windows.Forms.Label labelFrequency;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.Button buttonFreqInc;
        private System.Windows.Forms.Button buttonFreqDec;
        private System.Windows.Forms.GroupBox groupBoxBinControls;
        private System.Windows.Forms.CheckBox CheckBoxNmeaOutput;
        private System.Windows.Forms.CheckBox checkBoxSystemCoordinate;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
    }
}
