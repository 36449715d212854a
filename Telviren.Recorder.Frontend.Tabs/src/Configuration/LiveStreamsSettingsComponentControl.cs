/*
 * Shows and edits the live-stream tab settings in a WinForms user control. UpdateGUI copies values
 * from an ILiveStreamsSettingsPage into check boxes, a path box and two combo boxes, and
 * PersistControlValues writes them back to the same kind of page. The constructor binds both combo
 * boxes after InitializeComponent creates them, and this has to happen before UpdateGUI can select
 * items in them. The nested component is exported through MEF, exposes the shared default page and
 * builds a new editor each time one is requested.
 */
namespace Telviren.Recorder.Frontend.Tabs.Configuration
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows.Forms;
    using Interfaces;
    using Interfaces.Configuration;
    using Properties;
    using SDK.Interfaces;

    public class LiveStreamsSettingsComponentControl : UserControl, ISettingsEditor<ILiveStreamsSettingsPage> {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox enableSensitivityEditingCheckBox;
        private System.Windows.Forms.Label label1;
        private Telviren.Recorder.Frontend.Core.Controls.PathTextBox hsfPathTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox renderModeComboBox;
        private System.Windows.Forms.CheckBox displayStatisticsCheckBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox fullScreenScreensComboBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox fullScreenAtStartupCheckBox;

        public LiveStreamsSettingsComponentControl() {
            InitializeComponent();

            // Binding the enum values makes each item a boxed RenderMode, so the unboxing cast in
            // PersistControlValues matches the item type.
            renderModeComboBox.DataSource = Enum.GetValues(typeof(RenderMode));

            // The screen list is read once, when the control is built; screens attached later are
            // not offered until a new editor is created.
            fullScreenScreensComboBox.DataSource = Screen.AllScreens;
        }

        private void ProcessUIDependencies() { }

        #region ISettingsEditor Members

        /// <summary>
        /// The host places this same instance on screen, so the control it shows is the one whose
        /// values UpdateGUI and PersistControlValues read and write.
        /// </summary>
        public Control EditorControl {
            get { return this; }
        }

        /// <summary>
        /// The caller must pass the live streams page; any other page type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public void UpdateGUI(ISettingsPage settings) {
            ILiveStreamsSettingsPage p = (ILiveStreamsSettingsPage)settings;

            enableSensitivityEditingCheckBox.Checked = p.TabsLiveStreamsEnableSensitivityEditing;
            hsfPathTextBox.SelectedPath = p.TabsLiveStreamsHsfPath;
            // The page value is boxed here and matched by equality against the boxed enum items
            // bound in the constructor.
            renderModeComboBox.SelectedItem = p.TabsLiveStreamsRenderMode;
            displayStatisticsCheckBox.Checked = p.TabsLiveStreamsDisplayStatistics;
            fullScreenAtStartupCheckBox.Checked = p.TabsLiveStreamsFullScreenStartup;
            // This selects an entry only when the page returns an object equal to one of the
            // Screen instances bound in the constructor; persisting stores the screen's position
            // rather than the screen itself.
            fullScreenScreensComboBox.SelectedItem = p.TabsLiveStreamsFullScreenScreen;

            ProcessUIDependencies();
        }

        /// <summary>
        /// Mirrors UpdateGUI field by field, with the same cast rule for the page type.
        /// </summary>
        public void PersistControlValues(ISettingsPage settings) {
            ILiveStreamsSettingsPage p = (ILiveStreamsSettingsPage)settings;

            p.TabsLiveStreamsEnableSensitivityEditing = enableSensitivityEditingCheckBox.Checked;
            p.TabsLiveStreamsHsfPath = hsfPathTextBox.SelectedPath;
            // The combo box is a bound DropDownList, so an item is normally selected; a null
            // SelectedItem would make this unboxing throw.
            p.TabsLiveStreamsRenderMode = (RenderMode)renderModeComboBox.SelectedItem;
            p.TabsLiveStreamsDisplayStatistics = displayStatisticsCheckBox.Checked;
            p.TabsLiveStreamsFullScreenStartup = fullScreenAtStartupCheckBox.Checked;
            // Only the chosen screen's top-left corner is stored, for example (1920, 0) for a
            // screen to the right of a 1920-pixel-wide primary screen.
            p.TabsLiveStreamsFullScreenScreenPosition = ((Screen)fullScreenScreensComboBox.SelectedItem).Bounds.Location;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The designer container is released first, and then the base class disposes the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Creates the child controls, so it must run before the constructor touches either combo
        /// box. Suspending and resuming layout batches all the position and anchor changes into one
        /// layout pass.
        /// </summary>
        private void InitializeComponent() {
            this.enableSensitivityEditingCheckBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.hsfPathTextBox = new Telviren.Recorder.Frontend.Core.Controls.PathTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.renderModeComboBox = new System.Windows.Forms.ComboBox();
            this.displayStatisticsCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fullScreenAtStartupCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.fullScreenScreensComboBox = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // enableSensitivityEditingCheckBox
            // 
            this.enableSensitivityEditingCheckBox.AutoSize = true;
            this.enableSensitivityEditingCheckBox.Location = new System.Drawing.Point(6, 86);
            this.enableSensitivityEditingCheckBox.Name = "enableSensitivityEditingCheckBox";
            this.enableSensitivityEditingCheckBox.Size = new System.Drawing.Size(141, 17);
            this.enableSensitivityEditingCheckBox.TabIndex = 0;
            this.enableSensitivityEditingCheckBox.Text = "Enable sensitivity editing";
            this.enableSensitivityEditingCheckBox.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "HSF path:";
            // 
            // hsfPathTextBox
            // 
            this.hsfPathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.hsfPathTextBox.Filter = "HSF files (*.hsf)|*.hsf";
            this.hsfPathTextBox.Location = new System.Drawing.Point(105, 3);
            this.hsfPathTextBox.MaximumSize = new System.Drawing.Size(999999, 31);
            this.hsfPathTextBox.Name = "hsfPathTextBox";
            this.hsfPathTextBox.SelectedPath = "";
            this.hsfPathTextBox.Size = new System.Drawing.Size(345, 31);
            this.hsfPathTextBox.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Initial render mode:";
            // 
            // renderModeComboBox
            // 
            this.renderModeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.renderModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.renderModeComboBox.FormattingEnabled = true;
            this.renderModeComboBox.Location = new System.Drawing.Point(105, 36);
            this.renderModeComboBox.Name = "renderModeComboBox";
            this.renderModeComboBox.Size = new System.Drawing.Size(345, 21);
            this.renderModeComboBox.TabIndex = 5;
            // 
            // displayStatisticsCheckBox
            // 
            this.displayStatisticsCheckBox.AutoSize = true;
            this.displayStatisticsCheckBox.Location = new System.Drawing.Point(6, 63);
            this.displayStatisticsCheckBox.Name = "displayStatisticsCheckBox";
            this.displayStatisticsCheckBox.Size = new System.Drawing.Size(103, 17);
            this.displayStatisticsCheckBox.TabIndex = 6;
            this.displayStatisticsCheckBox.Text = "Display statistics";
            this.displayStatisticsCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.groupBox1.Controls.Add(this.fullScreenScreensComboBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.fullScreenAtStartupCheckBox);
            this.groupBox1.Location = new System.Drawing.Point(6, 109);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(444, 70);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Full screen";
            // 
            // fullScreenAtStartupCheckBox
            // 
            this.fullScreenAtStartupCheckBox.AutoSize = true;
            this.fullScreenAtStartupCheckBox.Location = new System.Drawing.Point(9, 44);
            this.fullScreenAtStartupCheckBox.Name = "fullScreenAtStartupCheckBox";
            this.fullScreenAtStartupCheckBox.Size = new System.Drawing.Size(124, 17);
            this.fullScreenAtStartupCheckBox.TabIndex = 8;
            this.fullScreenAtStartupCheckBox.Text = "Full screen at startup";
            this.fullScreenAtStartupCheckBox.UseVisualStyleBackColor = true;
            this.fullScreenAtStartupCheckBox.CheckedChanged += new System.EventHandler(this.fullScreenAtStartupCheckBox_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(137, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Screen to go full screen on:";
            // 
            // fullScreenScreensComboBox
            // 
            this.fullScreenScreensComboBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.fullScreenScreensComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fullScreenScreensComboBox.FormattingEnabled = true;
            this.fullScreenScreensComboBox.Location = new System.Drawing.Point(149, 17);
            this.fullScreenScreensComboBox.Name = "fullScreenScreensComboBox";
            this.fullScreenScreensComboBox.Size = new System.Drawing.Size(289, 21);
            this.fullScreenScreensComboBox.TabIndex = 8;
            // 
            // LiveStreamsSettingsComponentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.displayStatisticsCheckBox);
            this.Controls.Add(this.renderModeComboBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.hsfPathTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.enableSensitivityEditingCheckBox);
            this.Name = "LiveStreamsSettingsComponentControl";
            this.Size = new System.Drawing.Size(453, 188);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// This is wired in InitializeComponent, so toggling the startup check box re-runs the
        /// dependency step that UpdateGUI also ends with.
        /// </summary>
        private void fullScreenAtStartupCheckBox_CheckedChanged(object sender, EventArgs e) {
            ProcessUIDependencies();
        }

        /// <summary>
        /// Exported through MEF as ISettingsComponent; Namespace is a dotted key and Page supplies
        /// the shared default settings instance this editor reads and writes.
        /// </summary>
        [Export(typeof(ISettingsComponent))]
        public class LiveStreamsSettingsComponent : ISettingsComponent<ILiveStreamsSettingsPage> {
            public int Order {
                get { return 0; }
            }

            public string Namespace {
                get { return "Tabs.Live streams"; }
            }

            public ISettingsPage Page {
                // The editor reads from and writes to this one shared default instance, so
                // persisted values are visible to every other user of it.
                get { return LiveStreamsSettings.Default; }
            }

            public ISettingsEditor CreateEditor(IApplication application) {
                // Each call returns a separate control whose lists are bound in its constructor;
                // it shows no saved values until UpdateGUI is called on it.
                return new LiveStreamsSettingsComponentControl();
            }
        }
    }
}
