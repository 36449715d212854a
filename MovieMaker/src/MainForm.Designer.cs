namespace MovieMaker
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.textBoxStreamInfo = new System.Windows.Forms.TextBox();
            this.textBoxCurrentStream = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.ladybugDecodingOptionsLabel = new System.Windows.Forms.Label();
            this.sharpeningCheckBox = new System.Windows.Forms.CheckBox();
            this.sharpeningLabel = new System.Windows.Forms.Label();
            this.gammaTextBox = new System.Windows.Forms.TextBox();
            this.gammaLabel = new System.Windows.Forms.Label();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripOpenRecording = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAdd = new System.Windows.Forms.ToolStripButton();
            this.toolStripSaveRecording = new System.Windows.Forms.ToolStripButton();
            this.toolStripCloseRecording = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripFirstFrame = new System.Windows.Forms.ToolStripButton();
            this.toolStripFastBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripSingleBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripPlay = new System.Windows.Forms.ToolStripButton();
            this.toolStripSingleForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripFastForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripLastFrame = new System.Windows.Forms.ToolStripButton();
            this.toolStripStop = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripViewSphere = new System.Windows.Forms.ToolStripButton();
            this.toolStripViewGrid = new System.Windows.Forms.ToolStripButton();
            this.toolStripViewSelection = new System.Windows.Forms.ToolStripButton();
            this.toolStripViewSingle = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonGPS = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSnapshot = new System.Windows.Forms.ToolStripButton();
            this.toolStripEquiRect = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUpdate = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openRecordingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLoadView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripComboBoxView = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripEditBrowseView = new System.Windows.Forms.ToolStripMenuItem();
            this.createViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.intervalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextInterval = new System.Windows.Forms.ToolStripTextBox();
            this.playEveryFrameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.outToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteInOutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.createHuginStitchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editHuginOutputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.guidedTourToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addTourToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.addKeyFrameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeKeyFrameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.repairStreamToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scriptsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelForStreamInfo = new System.Windows.Forms.Panel();
            this.toolStripStreams = new System.Windows.Forms.ToolStrip();
            this.toolStripStreamZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolStripStreamZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripZoomGlass = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripStreamIn = new System.Windows.Forms.ToolStripButton();
            this.toolStripStreamOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripStreamDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripFastLeft = new System.Windows.Forms.ToolStripButton();
            this.toolStripFrameLeft = new System.Windows.Forms.ToolStripButton();
            this.toolStripFrameRight = new System.Windows.Forms.ToolStripButton();
            this.toolStripFastRight = new System.Windows.Forms.ToolStripButton();
            this.toolStripResetFrames = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSwitch = new System.Windows.Forms.ToolStripButton();
            this.toolStripAudioMute = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.noiseRemovalCheckBox = new System.Windows.Forms.CheckBox();
            this.noiseRemovalLabel = new System.Windows.Forms.Label();
            this.saturationTextBox = new System.Windows.Forms.TextBox();
            this.saturationLabel = new System.Windows.Forms.Label();
            this.separatorLabel = new System.Windows.Forms.Label();
            this.bitLabel = new System.Windows.Forms.Label();
            this.bitLabel2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.toolStripStreams.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.pictureBox1);
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            this.splitContainer1.Panel1.Controls.Add(this.toolStripMain);
            this.splitContainer1.Panel1.Controls.Add(this.menuStrip1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.FromArgb(32, 48, 64);
            this.splitContainer1.Panel2.Controls.Add(this.panelForStreamInfo);
            this.splitContainer1.Panel2.Controls.Add(this.toolStripStreams);
            this.splitContainer1.Panel2.Controls.Add(this.statusStrip1);
            this.splitContainer1.Size = new System.Drawing.Size(1089, 592);
            this.splitContainer1.SplitterDistance = 396;
            this.splitContainer1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::MovieMaker.Properties.Resources.TELVIREN_LOGO_DIAP_LB;
            this.pictureBox1.Location = new System.Drawing.Point(994, 27);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(89, 31);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 63);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.tabControl);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.BackColor = System.Drawing.Color.FromArgb(32, 48, 64);
            this.splitContainer2.Size = new System.Drawing.Size(1089, 333);
            this.splitContainer2.SplitterDistance = 308;
            this.splitContainer2.TabIndex = 1;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Controls.Add(this.tabPage3);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(308, 333);
            this.tabControl.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.FromArgb(220, 225, 240);
            this.tabPage1.Controls.Add(this.textBoxStreamInfo);
            this.tabPage1.Controls.Add(this.textBoxCurrentStream);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(300, 307);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Info";
            // 
            // textBoxStreamInfo
            // 
            this.textBoxStreamInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxStreamInfo.Location = new System.Drawing.Point(6, 30);
            this.textBoxStreamInfo.Multiline = true;
            this.textBoxStreamInfo.Name = "textBoxStreamInfo";
            this.textBoxStreamInfo.ReadOnly = true;
            this.textBoxStreamInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxStreamInfo.Size = new System.Drawing.Size(286, 272);
            this.textBoxStreamInfo.TabIndex = 2;
            this.textBoxStreamInfo.WordWrap = false;
            // 
            // textBoxCurrentStream
            // 
            this.textBoxCurrentStream.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCurrentStream.Location = new System.Drawing.Point(102, 4);
            this.textBoxCurrentStream.Name = "textBoxCurrentStream";
            this.textBoxCurrentStream.ReadOnly = true;
            this.textBoxCurrentStream.Size = new System.Drawing.Size(196, 20);
            this.textBoxCurrentStream.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Current Stream:";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.FromArgb(220, 225, 240);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(300, 307);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Image";
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.FromArgb(220, 225, 240);
            this.tabPage3.Controls.Add(this.bitLabel2);
            this.tabPage3.Controls.Add(this.bitLabel);
            this.tabPage3.Controls.Add(this.separatorLabel);
            this.tabPage3.Controls.Add(this.saturationTextBox);
            this.tabPage3.Controls.Add(this.saturationLabel);
            this.tabPage3.Controls.Add(this.noiseRemovalCheckBox);
            this.tabPage3.Controls.Add(this.noiseRemovalLabel);
            this.tabPage3.Controls.Add(this.ladybugDecodingOptionsLabel);
            this.tabPage3.Controls.Add(this.sharpeningCheckBox);
            this.tabPage3.Controls.Add(this.sharpeningLabel);
            this.tabPage3.Controls.Add(this.gammaTextBox);
            this.tabPage3.Controls.Add(this.gammaLabel);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(300, 307);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Color";
            // 
            // ladybugDecodingOptionsLabel
            // 
            this.ladybugDecodingOptionsLabel.AutoSize = true;
            this.ladybugDecodingOptionsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ladybugDecodingOptionsLabel.Location = new System.Drawing.Point(8, 13);
            this.ladybugDecodingOptionsLabel.Name = "ladybugDecodingOptionsLabel";
            this.ladybugDecodingOptionsLabel.Size = new System.Drawing.Size(160, 13);
            this.ladybugDecodingOptionsLabel.TabIndex = 6;
            this.ladybugDecodingOptionsLabel.Text = "Ladybug Decoding Options";
            // 
            // sharpeningCheckBox
            // 
            this.sharpeningCheckBox.AutoSize = true;
            this.sharpeningCheckBox.Location = new System.Drawing.Point(100, 169);
            this.sharpeningCheckBox.Name = "sharpeningCheckBox";
            this.sharpeningCheckBox.Size = new System.Drawing.Size(15, 14);
            this.sharpeningCheckBox.TabIndex = 4;
            this.sharpeningCheckBox.UseVisualStyleBackColor = true;
            this.sharpeningCheckBox.CheckedChanged += new System.EventHandler(this.sharpeningCheckBox_CheckedChanged);
            // 
            // sharpeningLabel
            // 
            this.sharpeningLabel.AutoSize = true;
            this.sharpeningLabel.Location = new System.Drawing.Point(8, 169);
            this.sharpeningLabel.Name = "sharpeningLabel";
            this.sharpeningLabel.Size = new System.Drawing.Size(64, 13);
            this.sharpeningLabel.TabIndex = 8;
            this.sharpeningLabel.Text = "Sharpening:";
            // 
            // gammaTextBox
            // 
            this.gammaTextBox.Location = new System.Drawing.Point(100, 48);
            this.gammaTextBox.Name = "gammaTextBox";
            this.gammaTextBox.Size = new System.Drawing.Size(40, 20);
            this.gammaTextBox.TabIndex = 1;
            this.gammaTextBox.Leave += new System.EventHandler(this.gammaTextBox_Leave);
            // 
            // gammaLabel
            // 
            this.gammaLabel.AutoSize = true;
            this.gammaLabel.Location = new System.Drawing.Point(8, 52);
            this.gammaLabel.Name = "gammaLabel";
            this.gammaLabel.Size = new System.Drawing.Size(46, 13);
            this.gammaLabel.TabIndex = 5;
            this.gammaLabel.Text = "Gamma:";
            // 
            // toolStripMain
            // 
            this.toolStripMain.BackColor = System.Drawing.Color.FromArgb(200, 210, 240);
            this.toolStripMain.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripOpenRecording,
            this.toolStripButtonAdd,
            this.toolStripSaveRecording,
            this.toolStripCloseRecording,
            this.toolStripSeparator2,
            this.toolStripFirstFrame,
            this.toolStripFastBack,
            this.toolStripSingleBack,
            this.toolStripPlay,
            this.toolStripSingleForward,
            this.toolStripFastForward,
            this.toolStripLastFrame,
            this.toolStripStop,
            this.toolStripSeparator3,
            this.toolStripViewSphere,
            this.toolStripViewGrid,
            this.toolStripViewSelection,
            this.toolStripViewSingle,
            this.toolStripButtonGPS,
            this.toolStripSeparator5,
            this.toolStripExport,
            this.toolStripSnapshot,
            this.toolStripEquiRect,
            this.toolStripButtonUpdate});
            this.toolStripMain.Location = new System.Drawing.Point(0, 24);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Size = new System.Drawing.Size(1089, 39);
            this.toolStripMain.TabIndex = 0;
            this.toolStripMain.Text = "toolStrip1";
            // 
            // toolStripOpenRecording
            // 
            this.toolStripOpenRecording.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripOpenRecording.Image = ((System.Drawing.Image)(resources.GetObject("toolStripOpenRecording.Image")));
            this.toolStripOpenRecording.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripOpenRecording.Name = "toolStripOpenRecording";
            this.toolStripOpenRecording.Size = new System.Drawing.Size(36, 36);
            this.toolStripOpenRecording.Text = "Open Recording";
            this.toolStripOpenRecording.Click += new System.EventHandler(this.toolStripOpenRecording_Click);
            // 
            // toolStripButtonAdd
            // 
            this.toolStripButtonAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAdd.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAdd.Image")));
            this.toolStripButtonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAdd.Name = "toolStripButtonAdd";
            this.toolStripButtonAdd.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonAdd.Text = "Add Recording(s)";
            this.toolStripButtonAdd.Click += new System.EventHandler(this.toolStripButtonAdd_Click);
            // 
            // toolStripSaveRecording
            // 
            this.toolStripSaveRecording.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSaveRecording.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSaveRecording.Image")));
            this.toolStripSaveRecording.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSaveRecording.Name = "toolStripSaveRecording";
            this.toolStripSaveRecording.Size = new System.Drawing.Size(36, 36);
            this.toolStripSaveRecording.Text = "Save Recording";
            this.toolStripSaveRecording.Click += new System.EventHandler(this.toolStripSaveRecording_Click);
            // 
            // toolStripCloseRecording
            // 
            this.toolStripCloseRecording.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripCloseRecording.Image = ((System.Drawing.Image)(resources.GetObject("toolStripCloseRecording.Image")));
            this.toolStripCloseRecording.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripCloseRecording.Name = "toolStripCloseRecording";
            this.toolStripCloseRecording.Size = new System.Drawing.Size(36, 36);
            this.toolStripCloseRecording.Text = "Close Recording";
            this.toolStripCloseRecording.Click += new System.EventHandler(this.toolStripCloseRecording_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
            // 
            // toolStripFirstFrame
            // 
            this.toolStripFirstFrame.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFirstFrame.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFirstFrame.Image")));
            this.toolStripFirstFrame.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFirstFrame.Name = "toolStripFirstFrame";
            this.toolStripFirstFrame.Size = new System.Drawing.Size(36, 36);
            this.toolStripFirstFrame.Text = "Goto First Frame";
            this.toolStripFirstFrame.Click += new System.EventHandler(this.toolStripFirstFrame_Click);
            // 
            // toolStripFastBack
            // 
            this.toolStripFastBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFastBack.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFastBack.Image")));
            this.toolStripFastBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFastBack.Name = "toolStripFastBack";
            this.toolStripFastBack.Size = new System.Drawing.Size(36, 36);
            this.toolStripFastBack.Text = "10 Frames Back";
            this.toolStripFastBack.Click += new System.EventHandler(this.toolStripFastBack_Click);
            // 
            // toolStripSingleBack
            // 
            this.toolStripSingleBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSingleBack.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSingleBack.Image")));
            this.toolStripSingleBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSingleBack.Name = "toolStripSingleBack";
            this.toolStripSingleBack.Size = new System.Drawing.Size(36, 36);
            this.toolStripSingleBack.Text = "One Frame Back";
            this.toolStripSingleBack.Click += new System.EventHandler(this.toolStripSingleBack_Click);
            // 
            // toolStripPlay
            // 
            this.toolStripPlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripPlay.Image = ((System.Drawing.Image)(resources.GetObject("toolStripPlay.Image")));
            this.toolStripPlay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripPlay.Name = "toolStripPlay";
            this.toolStripPlay.Size = new System.Drawing.Size(36, 36);
            this.toolStripPlay.Text = "Play Recording";
            this.toolStripPlay.Click += new System.EventHandler(this.toolStripPlay_Click);
            // 
            // toolStripSingleForward
            // 
            this.toolStripSingleForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSingleForward.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSingleForward.Image")));
            this.toolStripSingleForward.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSingleForward.Name = "toolStripSingleForward";
            this.toolStripSingleForward.Size = new System.Drawing.Size(36, 36);
            this.toolStripSingleForward.Text = "Single Frame Forward";
            this.toolStripSingleForward.Click += new System.EventHandler(this.toolStripSingleForward_Click);
            // 
            // toolStripFastForward
            // 
            this.toolStripFastForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFastForward.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFastForward.Image")));
            this.toolStripFastForward.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFastForward.Name = "toolStripFastForward";
            this.toolStripFastForward.Size = new System.Drawing.Size(36, 36);
            this.toolStripFastForward.Text = "10 Frames Forward";
            this.toolStripFastForward.Click += new System.EventHandler(this.toolStripFastForward_Click);
            // 
            // toolStripLastFrame
            // 
            this.toolStripLastFrame.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripLastFrame.Image = ((System.Drawing.Image)(resources.GetObject("toolStripLastFrame.Image")));
            this.toolStripLastFrame.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripLastFrame.Name = "toolStripLastFrame";
            this.toolStripLastFrame.Size = new System.Drawing.Size(36, 36);
            this.toolStripLastFrame.Text = "Goto Last Frame";
            this.toolStripLastFrame.Click += new System.EventHandler(this.toolStripLastFrame_Click);
            // 
            // toolStripStop
            // 
            this.toolStripStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripStop.Image = ((System.Drawing.Image)(resources.GetObject("toolStripStop.Image")));
            this.toolStripStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStop.Name = "toolStripStop";
            this.toolStripStop.Size = new System.Drawing.Size(36, 36);
            this.toolStripStop.Text = "Stop Recording";
            this.toolStripStop.Visible = false;
            this.toolStripStop.Click += new System.EventHandler(this.toolStripStop_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 39);
            // 
            // toolStripViewSphere
            // 
            this.toolStripViewSphere.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripViewSphere.Image = ((System.Drawing.Image)(resources.GetObject("toolStripViewSphere.Image")));
            this.toolStripViewSphere.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripViewSphere.Name = "toolStripViewSphere";
            this.toolStripViewSphere.Size = new System.Drawing.Size(36, 36);
            this.toolStripViewSphere.Text = "View cameras in Sphere";
            this.toolStripViewSphere.Click += new System.EventHandler(this.toolStripViewSphere_Click);
            // 
            // toolStripViewGrid
            // 
            this.toolStripViewGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripViewGrid.Image = ((System.Drawing.Image)(resources.GetObject("toolStripViewGrid.Image")));
            this.toolStripViewGrid.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripViewGrid.Name = "toolStripViewGrid";
            this.toolStripViewGrid.Size = new System.Drawing.Size(36, 36);
            this.toolStripViewGrid.Text = "View cameras in Grid";
            this.toolStripViewGrid.Click += new System.EventHandler(this.toolStripViewGrid_Click);
            // 
            // toolStripViewSelection
            // 
            this.toolStripViewSelection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripViewSelection.Image = ((System.Drawing.Image)(resources.GetObject("toolStripViewSelection.Image")));
            this.toolStripViewSelection.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripViewSelection.Name = "toolStripViewSelection";
            this.toolStripViewSelection.Size = new System.Drawing.Size(36, 36);
            this.toolStripViewSelection.Text = "Select a main camera";
            this.toolStripViewSelection.Click += new System.EventHandler(this.toolStripViewSelection_Click);
            // 
            // toolStripViewSingle
            // 
            this.toolStripViewSingle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripViewSingle.Image = ((System.Drawing.Image)(resources.GetObject("toolStripViewSingle.Image")));
            this.toolStripViewSingle.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripViewSingle.Name = "toolStripViewSingle";
            this.toolStripViewSingle.Size = new System.Drawing.Size(36, 36);
            this.toolStripViewSingle.Text = "View a single camera stream";
            this.toolStripViewSingle.Click += new System.EventHandler(this.toolStripViewSingle_Click);
            // 
            // toolStripButtonGPS
            // 
            this.toolStripButtonGPS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonGPS.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonGPS.Image")));
            this.toolStripButtonGPS.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonGPS.Name = "toolStripButtonGPS";
            this.toolStripButtonGPS.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonGPS.Text = "GPS Map";
            this.toolStripButtonGPS.Click += new System.EventHandler(this.toolStripButtonGPS_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 39);
            // 
            // toolStripExport
            // 
            this.toolStripExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripExport.Image = ((System.Drawing.Image)(resources.GetObject("toolStripExport.Image")));
            this.toolStripExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripExport.Name = "toolStripExport";
            this.toolStripExport.Size = new System.Drawing.Size(36, 36);
            this.toolStripExport.Text = "Export Selection";
            this.toolStripExport.Click += new System.EventHandler(this.toolStripExport_Click);
            // 
            // toolStripSnapshot
            // 
            this.toolStripSnapshot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSnapshot.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSnapshot.Image")));
            this.toolStripSnapshot.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSnapshot.Name = "toolStripSnapshot";
            this.toolStripSnapshot.Size = new System.Drawing.Size(36, 36);
            this.toolStripSnapshot.Text = "Take a snapshot";
            this.toolStripSnapshot.Click += new System.EventHandler(this.toolStripSnapshot_Click);
            // 
            // toolStripEquiRect
            // 
            this.toolStripEquiRect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripEquiRect.Image = ((System.Drawing.Image)(resources.GetObject("toolStripEquiRect.Image")));
            this.toolStripEquiRect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripEquiRect.Name = "toolStripEquiRect";
            this.toolStripEquiRect.Size = new System.Drawing.Size(36, 36);
            this.toolStripEquiRect.Text = "Save as Equirectangular Image";
            this.toolStripEquiRect.Click += new System.EventHandler(this.toolStripEquiRect_Click);
            // 
            // toolStripButtonUpdate
            // 
            this.toolStripButtonUpdate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUpdate.Enabled = false;
            this.toolStripButtonUpdate.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonUpdate.Image")));
            this.toolStripButtonUpdate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonUpdate.Name = "toolStripButtonUpdate";
            this.toolStripButtonUpdate.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonUpdate.Text = "Check for update";
            this.toolStripButtonUpdate.Visible = false;
            this.toolStripButtonUpdate.Click += new System.EventHandler(this.toolStripButtonUpdate_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.FromArgb(96, 128, 160);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.playToolStripMenuItem,
            this.editToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.guidedTourToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1089, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.openRecordingsToolStripMenuItem,
            this.addRecordingToolStripMenuItem,
            this.saveRecordingToolStripMenuItem,
            this.toolStripSeparator8,
            this.toolStripLoadView,
            this.createViewToolStripMenuItem,
            this.importDataToolStripMenuItem,
            this.toolStripSeparator1,
            this.closeToolStripMenuItem,
            this.quitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.openToolStripMenuItem.Text = "Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // openRecordingsToolStripMenuItem
            // 
            this.openRecordingsToolStripMenuItem.Name = "openRecordingsToolStripMenuItem";
            this.openRecordingsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.openRecordingsToolStripMenuItem.Text = "Open Recordings...";
            this.openRecordingsToolStripMenuItem.Click += new System.EventHandler(this.openRecordingsToolStripMenuItem_Click_1);
            // 
            // addRecordingToolStripMenuItem
            // 
            this.addRecordingToolStripMenuItem.Name = "addRecordingToolStripMenuItem";
            this.addRecordingToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.addRecordingToolStripMenuItem.Text = "Add Recording(s)...";
            this.addRecordingToolStripMenuItem.Click += new System.EventHandler(this.addRecordingToolStripMenuItem_Click);
            // 
            // saveRecordingToolStripMenuItem
            // 
            this.saveRecordingToolStripMenuItem.Name = "saveRecordingToolStripMenuItem";
            this.saveRecordingToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.saveRecordingToolStripMenuItem.Text = "Save Recording As...";
            this.saveRecordingToolStripMenuItem.Click += new System.EventHandler(this.saveRecordingToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(177, 6);
            // 
            // toolStripLoadView
            // 
            this.toolStripLoadView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripComboBoxView,
            this.toolStripEditBrowseView});
            this.toolStripLoadView.Name = "toolStripLoadView";
            this.toolStripLoadView.Size = new System.Drawing.Size(180, 22);
            this.toolStripLoadView.Text = "Load View";
            // 
            // toolStripComboBoxView
            // 
            this.toolStripComboBoxView.Name = "toolStripComboBoxView";
            this.toolStripComboBoxView.Size = new System.Drawing.Size(121, 23);
            // 
            // toolStripEditBrowseView
            // 
            this.toolStripEditBrowseView.Name = "toolStripEditBrowseView";
            this.toolStripEditBrowseView.Size = new System.Drawing.Size(181, 22);
            this.toolStripEditBrowseView.Text = "Browse View...";
            this.toolStripEditBrowseView.Click += new System.EventHandler(this.toolStripEditBrowseView_Click);
            // 
            // createViewToolStripMenuItem
            // 
            this.createViewToolStripMenuItem.Name = "createViewToolStripMenuItem";
            this.createViewToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.createViewToolStripMenuItem.Text = "Create View...";
            this.createViewToolStripMenuItem.Click += new System.EventHandler(this.createViewToolStripMenuItem_Click);
            // 
            // importDataToolStripMenuItem
            // 
            this.importDataToolStripMenuItem.Name = "importDataToolStripMenuItem";
            this.importDataToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.importDataToolStripMenuItem.Text = "Import Data...";
            this.importDataToolStripMenuItem.Click += new System.EventHandler(this.importDataToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.closeToolStripMenuItem.Text = "Close Recording(s)";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.quitToolStripMenuItem.Text = "Quit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // playToolStripMenuItem
            // 
            this.playToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem1,
            this.pauseToolStripMenuItem,
            this.stopToolStripMenuItem,
            this.toolStripSeparator9,
            this.intervalToolStripMenuItem,
            this.playEveryFrameToolStripMenuItem});
            this.playToolStripMenuItem.Name = "playToolStripMenuItem";
            this.playToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            this.playToolStripMenuItem.Text = "Play";
            // 
            // playToolStripMenuItem1
            // 
            this.playToolStripMenuItem1.Name = "playToolStripMenuItem1";
            this.playToolStripMenuItem1.Size = new System.Drawing.Size(164, 22);
            this.playToolStripMenuItem1.Text = "Play";
            this.playToolStripMenuItem1.Click += new System.EventHandler(this.playToolStripMenuItem1_Click);
            // 
            // pauseToolStripMenuItem
            // 
            this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
            this.pauseToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.pauseToolStripMenuItem.Text = "Pause";
            this.pauseToolStripMenuItem.Click += new System.EventHandler(this.pauseToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.stopToolStripMenuItem.Text = "Stop";
            this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(161, 6);
            // 
            // intervalToolStripMenuItem
            // 
            this.intervalToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTextInterval});
            this.intervalToolStripMenuItem.Name = "intervalToolStripMenuItem";
            this.intervalToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.intervalToolStripMenuItem.Text = "Play with interval";
            // 
            // toolStripTextInterval
            // 
            this.toolStripTextInterval.Name = "toolStripTextInterval";
            this.toolStripTextInterval.Size = new System.Drawing.Size(100, 23);
            this.toolStripTextInterval.Text = "0";
            this.toolStripTextInterval.TextChanged += new System.EventHandler(this.toolStripTextInterval_Click);
            // 
            // playEveryFrameToolStripMenuItem
            // 
            this.playEveryFrameToolStripMenuItem.Name = "playEveryFrameToolStripMenuItem";
            this.playEveryFrameToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.playEveryFrameToolStripMenuItem.Text = "Play every frame";
            this.playEveryFrameToolStripMenuItem.Click += new System.EventHandler(this.playEveryFrameToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inToolStripMenuItem,
            this.outToolStripMenuItem,
            this.deleteInOutToolStripMenuItem,
            this.toolStripSeparator11,
            this.createHuginStitchToolStripMenuItem,
            this.editHuginOutputToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // inToolStripMenuItem
            // 
            this.inToolStripMenuItem.Name = "inToolStripMenuItem";
            this.inToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.inToolStripMenuItem.Text = "In";
            this.inToolStripMenuItem.Click += new System.EventHandler(this.inToolStripMenuItem_Click);
            // 
            // outToolStripMenuItem
            // 
            this.outToolStripMenuItem.Name = "outToolStripMenuItem";
            this.outToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.outToolStripMenuItem.Text = "Out";
            this.outToolStripMenuItem.Click += new System.EventHandler(this.outToolStripMenuItem_Click);
            // 
            // deleteInOutToolStripMenuItem
            // 
            this.deleteInOutToolStripMenuItem.Name = "deleteInOutToolStripMenuItem";
            this.deleteInOutToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.deleteInOutToolStripMenuItem.Text = "Delete In/Out";
            this.deleteInOutToolStripMenuItem.Click += new System.EventHandler(this.deleteInOutToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(174, 6);
            // 
            // createHuginStitchToolStripMenuItem
            // 
            this.createHuginStitchToolStripMenuItem.Name = "createHuginStitchToolStripMenuItem";
            this.createHuginStitchToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.createHuginStitchToolStripMenuItem.Text = "Create Hugin Stitch";
            this.createHuginStitchToolStripMenuItem.Click += new System.EventHandler(this.createHuginStitchToolStripMenuItem_Click);
            // 
            // editHuginOutputToolStripMenuItem
            // 
            this.editHuginOutputToolStripMenuItem.Name = "editHuginOutputToolStripMenuItem";
            this.editHuginOutputToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.editHuginOutputToolStripMenuItem.Text = "Edit Hugin Output";
            this.editHuginOutputToolStripMenuItem.Click += new System.EventHandler(this.editHuginOutputToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportToolStripMenuItem1});
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.exportToolStripMenuItem.Text = "Export";
            // 
            // exportToolStripMenuItem1
            // 
            this.exportToolStripMenuItem1.Name = "exportToolStripMenuItem1";
            this.exportToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.exportToolStripMenuItem1.Text = "Export...";
            this.exportToolStripMenuItem1.Click += new System.EventHandler(this.exportToolStripMenuItem1_Click);
            // 
            // guidedTourToolStripMenuItem
            // 
            this.guidedTourToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addTourToolStripMenuItem,
            this.toolStripSeparator10,
            this.addKeyFrameToolStripMenuItem,
            this.removeKeyFrameToolStripMenuItem});
            this.guidedTourToolStripMenuItem.Name = "guidedTourToolStripMenuItem";
            this.guidedTourToolStripMenuItem.Size = new System.Drawing.Size(83, 20);
            this.guidedTourToolStripMenuItem.Text = "Guided Tour";
            // 
            // addTourToolStripMenuItem
            // 
            this.addTourToolStripMenuItem.Name = "addTourToolStripMenuItem";
            this.addTourToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.addTourToolStripMenuItem.Text = "Add Tour";
            this.addTourToolStripMenuItem.Click += new System.EventHandler(this.addTourToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(172, 6);
            // 
            // addKeyFrameToolStripMenuItem
            // 
            this.addKeyFrameToolStripMenuItem.Name = "addKeyFrameToolStripMenuItem";
            this.addKeyFrameToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.addKeyFrameToolStripMenuItem.Text = "Add Key Frame";
            this.addKeyFrameToolStripMenuItem.Click += new System.EventHandler(this.addKeyFrameToolStripMenuItem_Click);
            // 
            // removeKeyFrameToolStripMenuItem
            // 
            this.removeKeyFrameToolStripMenuItem.Name = "removeKeyFrameToolStripMenuItem";
            this.removeKeyFrameToolStripMenuItem.Size = new System.Drawing.Size(175, 22);
            this.removeKeyFrameToolStripMenuItem.Text = "Remove Key Frame";
            this.removeKeyFrameToolStripMenuItem.Click += new System.EventHandler(this.removeKeyFrameToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.repairStreamToolStripMenuItem,
            this.scriptsToolStripMenuItem1});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // repairStreamToolStripMenuItem
            // 
            this.repairStreamToolStripMenuItem.Name = "repairStreamToolStripMenuItem";
            this.repairStreamToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.repairStreamToolStripMenuItem.Text = "&Repair streams";
            this.repairStreamToolStripMenuItem.Click += new System.EventHandler(this.repairStreamToolStripMenuItem_Click);
            // 
            // scriptsToolStripMenuItem1
            // 
            this.scriptsToolStripMenuItem1.Name = "scriptsToolStripMenuItem1";
            this.scriptsToolStripMenuItem1.Size = new System.Drawing.Size(151, 22);
            this.scriptsToolStripMenuItem1.Text = "Scripts...";
            this.scriptsToolStripMenuItem1.Click += new System.EventHandler(this.scriptsToolStripMenuItem1_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.updateToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.aboutToolStripMenuItem.Text = "About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // updateToolStripMenuItem
            // 
            this.updateToolStripMenuItem.Enabled = false;
            this.updateToolStripMenuItem.Name = "updateToolStripMenuItem";
            this.updateToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.updateToolStripMenuItem.Text = "Update...";
            this.updateToolStripMenuItem.Click += new System.EventHandler(this.updateToolStripMenuItem_Click);
            // 
            // panelForStreamInfo
            // 
            this.panelForStreamInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelForStreamInfo.Location = new System.Drawing.Point(0, 29);
            this.panelForStreamInfo.Name = "panelForStreamInfo";
            this.panelForStreamInfo.Size = new System.Drawing.Size(1089, 138);
            this.panelForStreamInfo.TabIndex = 3;
            // 
            // toolStripStreams
            // 
            this.toolStripStreams.BackColor = System.Drawing.Color.FromArgb(96, 128, 160);
            this.toolStripStreams.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStreamZoomIn,
            this.toolStripStreamZoomOut,
            this.toolStripZoomGlass,
            this.toolStripSeparator4,
            this.toolStripStreamIn,
            this.toolStripStreamOut,
            this.toolStripStreamDelete,
            this.toolStripSeparator6,
            this.toolStripFastLeft,
            this.toolStripFrameLeft,
            this.toolStripFrameRight,
            this.toolStripFastRight,
            this.toolStripResetFrames,
            this.toolStripSeparator7,
            this.toolStripSwitch,
            this.toolStripAudioMute});
            this.toolStripStreams.Location = new System.Drawing.Point(0, 0);
            this.toolStripStreams.Name = "toolStripStreams";
            this.toolStripStreams.Size = new System.Drawing.Size(1089, 25);
            this.toolStripStreams.TabIndex = 0;
            this.toolStripStreams.Text = "toolStrip2";
            // 
            // toolStripStreamZoomIn
            // 
            this.toolStripStreamZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripStreamZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("toolStripStreamZoomIn.Image")));
            this.toolStripStreamZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStreamZoomIn.Name = "toolStripStreamZoomIn";
            this.toolStripStreamZoomIn.Size = new System.Drawing.Size(23, 22);
            this.toolStripStreamZoomIn.Text = "Zoom in Stream";
            this.toolStripStreamZoomIn.Visible = false;
            this.toolStripStreamZoomIn.Click += new System.EventHandler(this.toolStripStreamZoomIn_Click);
            // 
            // toolStripStreamZoomOut
            // 
            this.toolStripStreamZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripStreamZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("toolStripStreamZoomOut.Image")));
            this.toolStripStreamZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStreamZoomOut.Name = "toolStripStreamZoomOut";
            this.toolStripStreamZoomOut.Size = new System.Drawing.Size(23, 22);
            this.toolStripStreamZoomOut.Text = "Zoom out on Stream";
            this.toolStripStreamZoomOut.Visible = false;
            this.toolStripStreamZoomOut.Click += new System.EventHandler(this.toolStripStreamZoomOut_Click);
            // 
            // toolStripZoomGlass
            // 
            this.toolStripZoomGlass.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripZoomGlass.Image = ((System.Drawing.Image)(resources.GetObject("toolStripZoomGlass.Image")));
            this.toolStripZoomGlass.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripZoomGlass.Name = "toolStripZoomGlass";
            this.toolStripZoomGlass.Size = new System.Drawing.Size(23, 22);
            this.toolStripZoomGlass.Text = "Zoom in on stream manually";
            this.toolStripZoomGlass.Visible = false;
            this.toolStripZoomGlass.Click += new System.EventHandler(this.toolStripZoomGlass_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            this.toolStripSeparator4.Visible = false;
            // 
            // toolStripStreamIn
            // 
            this.toolStripStreamIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripStreamIn.Image = ((System.Drawing.Image)(resources.GetObject("toolStripStreamIn.Image")));
            this.toolStripStreamIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStreamIn.Name = "toolStripStreamIn";
            this.toolStripStreamIn.Size = new System.Drawing.Size(23, 22);
            this.toolStripStreamIn.Text = "In";
            this.toolStripStreamIn.Click += new System.EventHandler(this.toolStripStreamIn_Click);
            // 
            // toolStripStreamOut
            // 
            this.toolStripStreamOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripStreamOut.Image = ((System.Drawing.Image)(resources.GetObject("toolStripStreamOut.Image")));
            this.toolStripStreamOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStreamOut.Name = "toolStripStreamOut";
            this.toolStripStreamOut.Size = new System.Drawing.Size(23, 22);
            this.toolStripStreamOut.Text = "Out";
            this.toolStripStreamOut.Click += new System.EventHandler(this.toolStripStreamOut_Click);
            // 
            // toolStripStreamDelete
            // 
            this.toolStripStreamDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripStreamDelete.Image = ((System.Drawing.Image)(resources.GetObject("toolStripStreamDelete.Image")));
            this.toolStripStreamDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripStreamDelete.Name = "toolStripStreamDelete";
            this.toolStripStreamDelete.Size = new System.Drawing.Size(23, 22);
            this.toolStripStreamDelete.Text = "Delete In/Out";
            this.toolStripStreamDelete.Click += new System.EventHandler(this.toolStripStreamDelete_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripFastLeft
            // 
            this.toolStripFastLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFastLeft.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFastLeft.Image")));
            this.toolStripFastLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFastLeft.Name = "toolStripFastLeft";
            this.toolStripFastLeft.Size = new System.Drawing.Size(23, 22);
            this.toolStripFastLeft.Text = "Set Stream to left in large steps";
            this.toolStripFastLeft.Click += new System.EventHandler(this.toolStripFastLeft_Click);
            // 
            // toolStripFrameLeft
            // 
            this.toolStripFrameLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFrameLeft.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFrameLeft.Image")));
            this.toolStripFrameLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFrameLeft.Name = "toolStripFrameLeft";
            this.toolStripFrameLeft.Size = new System.Drawing.Size(23, 22);
            this.toolStripFrameLeft.Text = "Go one frame left";
            this.toolStripFrameLeft.Click += new System.EventHandler(this.toolStripFrameLeft_Click);
            // 
            // toolStripFrameRight
            // 
            this.toolStripFrameRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFrameRight.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFrameRight.Image")));
            this.toolStripFrameRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFrameRight.Name = "toolStripFrameRight";
            this.toolStripFrameRight.Size = new System.Drawing.Size(23, 22);
            this.toolStripFrameRight.Text = "Go one frame right";
            this.toolStripFrameRight.Click += new System.EventHandler(this.toolStripFrameRight_Click);
            // 
            // toolStripFastRight
            // 
            this.toolStripFastRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripFastRight.Image = ((System.Drawing.Image)(resources.GetObject("toolStripFastRight.Image")));
            this.toolStripFastRight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripFastRight.Name = "toolStripFastRight";
            this.toolStripFastRight.Size = new System.Drawing.Size(23, 22);
            this.toolStripFastRight.Text = "Set Stream to right in large steps";
            this.toolStripFastRight.Click += new System.EventHandler(this.toolStripFastRight_Click);
            // 
            // toolStripResetFrames
            // 
            this.toolStripResetFrames.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripResetFrames.Image = ((System.Drawing.Image)(resources.GetObject("toolStripResetFrames.Image")));
            this.toolStripResetFrames.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripResetFrames.Name = "toolStripResetFrames";
            this.toolStripResetFrames.Size = new System.Drawing.Size(23, 22);
            this.toolStripResetFrames.Text = "Reset frame offsets";
            this.toolStripResetFrames.Click += new System.EventHandler(this.toolStripResetFrames_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSwitch
            // 
            this.toolStripSwitch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSwitch.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSwitch.Image")));
            this.toolStripSwitch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSwitch.Name = "toolStripSwitch";
            this.toolStripSwitch.Size = new System.Drawing.Size(23, 22);
            this.toolStripSwitch.Text = "Switch to play mode";
            this.toolStripSwitch.Click += new System.EventHandler(this.toolStripSwitch_Click);
            // 
            // toolStripAudioMute
            // 
            this.toolStripAudioMute.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripAudioMute.Image = ((System.Drawing.Image)(resources.GetObject("toolStripAudioMute.Image")));
            this.toolStripAudioMute.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripAudioMute.Name = "toolStripAudioMute";
            this.toolStripAudioMute.Size = new System.Drawing.Size(23, 22);
            this.toolStripAudioMute.Text = "Audio Mute";
            this.toolStripAudioMute.Click += new System.EventHandler(this.toolStripAudioMute_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.Color.FromArgb(96, 128, 160);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 170);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 15, 0);
            this.statusStrip1.Size = new System.Drawing.Size(1089, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(42, 17);
            this.toolStripStatusLabel.Text = "Ready.";
            // 
            // noiseRemovalCheckBox
            // 
            this.noiseRemovalCheckBox.AutoSize = true;
            this.noiseRemovalCheckBox.Location = new System.Drawing.Point(100, 104);
            this.noiseRemovalCheckBox.Name = "noiseRemovalCheckBox";
            this.noiseRemovalCheckBox.Size = new System.Drawing.Size(15, 14);
            this.noiseRemovalCheckBox.TabIndex = 3;
            this.noiseRemovalCheckBox.UseVisualStyleBackColor = true;
            this.noiseRemovalCheckBox.CheckedChanged += new System.EventHandler(this.noiseRemovalCheckBox_CheckedChanged);
            // 
            // noiseRemovalLabel
            // 
            this.noiseRemovalLabel.AutoSize = true;
            this.noiseRemovalLabel.Location = new System.Drawing.Point(8, 104);
            this.noiseRemovalLabel.Name = "noiseRemovalLabel";
            this.noiseRemovalLabel.Size = new System.Drawing.Size(89, 13);
            this.noiseRemovalLabel.TabIndex = 7;
            this.noiseRemovalLabel.Text = "Noise Reduction:";
            // 
            // saturationTextBox
            // 
            this.saturationTextBox.Location = new System.Drawing.Point(100, 74);
            this.saturationTextBox.Name = "saturationTextBox";
            this.saturationTextBox.Size = new System.Drawing.Size(40, 20);
            this.saturationTextBox.TabIndex = 2;
            this.saturationTextBox.Leave += new System.EventHandler(this.saturationTextBox_Leave);
            // 
            // saturationLabel
            // 
            this.saturationLabel.AutoSize = true;
            this.saturationLabel.Location = new System.Drawing.Point(8, 78);
            this.saturationLabel.Name = "saturationLabel";
            this.saturationLabel.Size = new System.Drawing.Size(58, 13);
            this.saturationLabel.TabIndex = 6;
            this.saturationLabel.Text = "Saturation:";
            // 
            // separatorLabel
            // 
            this.separatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.separatorLabel.Location = new System.Drawing.Point(3, 138);
            this.separatorLabel.Name = "separatorLabel";
            this.separatorLabel.Size = new System.Drawing.Size(296, 2);
            this.separatorLabel.TabIndex = 9;
            // 
            // bitLabel
            // 
            this.bitLabel.AutoSize = true;
            this.bitLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bitLabel.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.bitLabel.Location = new System.Drawing.Point(191, 31);
            this.bitLabel.Name = "bitLabel";
            this.bitLabel.Size = new System.Drawing.Size(38, 15);
            this.bitLabel.TabIndex = 10;
            this.bitLabel.Text = "12BIT";
            // 
            // bitLabel2
            // 
            this.bitLabel2.AutoSize = true;
            this.bitLabel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bitLabel2.ForeColor = System.Drawing.Color.CornflowerBlue;
            this.bitLabel2.Location = new System.Drawing.Point(191, 152);
            this.bitLabel2.Name = "bitLabel2";
            this.bitLabel2.Size = new System.Drawing.Size(28, 15);
            this.bitLabel2.TabIndex = 11;
            this.bitLabel2.Text = "ALL";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(200, 210, 240);
            this.ClientSize = new System.Drawing.Size(1089, 592);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "Telviren Movie Maker";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStripStreams.ResumeLayout(false);
            this.toolStripStreams.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStrip toolStripStreams;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripOpenRecording;
        private System.Windows.Forms.ToolStripButton toolStripSaveRecording;
        private System.Windows.Forms.ToolStripButton toolStripCloseRecording;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripFirstFrame;
        private System.Windows.Forms.ToolStripButton toolStripFastBack;
        private System.Windows.Forms.ToolStripButton toolStripSingleBack;
        private System.Windows.Forms.ToolStripButton toolStripPlay;
        private System.Windows.Forms.ToolStripButton toolStripSingleForward;
        private System.Windows.Forms.ToolStripButton toolStripFastForward;
        private System.Windows.Forms.ToolStripButton toolStripLastFrame;
        private System.Windows.Forms.ToolStripButton toolStripStop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripViewSphere;
        private System.Windows.Forms.ToolStripButton toolStripViewGrid;
        private System.Windows.Forms.ToolStripButton toolStripViewSelection;
        private System.Windows.Forms.ToolStripButton toolStripStreamZoomIn;
        private System.Windows.Forms.ToolStripButton toolStripStreamZoomOut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripStreamIn;
        private System.Windows.Forms.ToolStripButton toolStripStreamOut;
        private System.Windows.Forms.ToolStripButton toolStripStreamDelete;
        private System.Windows.Forms.TextBox textBoxCurrentStream;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripExport;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem inToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem outToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripZoomGlass;
        private System.Windows.Forms.TextBox textBoxStreamInfo;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ToolStripButton toolStripSnapshot;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripButton toolStripViewSingle;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton toolStripSwitch;
        private System.Windows.Forms.ToolStripButton toolStripButtonGPS;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton toolStripAudioMute;
        private System.Windows.Forms.Panel panelForStreamInfo;
        private System.Windows.Forms.ToolStripButton toolStripEquiRect;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem toolStripLoadView;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxView;
        private System.Windows.Forms.ToolStripMenuItem toolStripEditBrowseView;
        private System.Windows.Forms.ToolStripMenuItem deleteInOutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pauseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem intervalToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox toolStripTextInterval;
        private System.Windows.Forms.ToolStripMenuItem addRecordingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonAdd;
        private System.Windows.Forms.ToolStripMenuItem saveRecordingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem repairStreamToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem1;
        private System.Windows.Forms.ToolStripButton toolStripButtonUpdate;
        private System.Windows.Forms.ToolStripMenuItem updateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playEveryFrameToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripFrameLeft;
        private System.Windows.Forms.ToolStripButton toolStripFrameRight;
        private System.Windows.Forms.ToolStripButton toolStripResetFrames;
        private System.Windows.Forms.ToolStripMenuItem guidedTourToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addTourToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem addKeyFrameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeKeyFrameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scriptsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem importDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripFastLeft;
        private System.Windows.Forms.ToolStripButton toolStripFastRight;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem createHuginStitchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editHuginOutputToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openRecordingsToolStripMenuItem;
        private System.Windows.Forms.TextBox gammaTextBox;
        private System.Windows.Forms.Label gammaLabel;
        private System.Windows.Forms.Label sharpeningLabel;
        private System.Windows.Forms.CheckBox sharpeningCheckBox;
        private System.Windows.Forms.Label ladybugDecodingOptionsLabel;
        private System.Windows.Forms.TextBox saturationTextBox;
        private System.Windows.Forms.Label saturationLabel;
        private System.Windows.Forms.CheckBox noiseRemovalCheckBox;
        private System.Windows.Forms.Label noiseRemovalLabel;
        private System.Windows.Forms.Label separatorLabel;
        private System.Windows.Forms.Label bitLabel2;
        private System.Windows.Forms.Label bitLabel;
    }
}
