/*
 * Shows and edits the layout preferences: button size, initial window state, startup screen,
 * button-bar visibility and a startup layout file. It also offers Load and Save layout buttons,
 * which act at once through the application. The nested exported component gives the settings host
 * the shared page and a way to build this editor. The host fills the controls with UpdateGUI and
 * writes them back with PersistControlValues. The startup screen is kept on the page as a point
 * and is read back through NearPoint.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Application.Properties;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using Telviren.Recorder.Frontend.Core.Controls;
using Telviren.Recorder.Frontend.Core.Utilities;

namespace Telviren.Recorder.Frontend.Application.Configuration
{
    /// <summary>
    /// Editor for the layout page. UpdateGUI copies the page into the controls, and only
    /// PersistControlValues writes them back, so edits stay local until then.
    /// </summary>
    public class LayoutSettingsComponentControl : UserControl, ISettingsEditor<ILayoutSettingsPage>, ISettingsEditorButtonProvider
    {
        /// <summary>
        /// Used only by the load and save button handlers, which hand the chosen file path to the
        /// application.
        /// </summary>
        private readonly IApplication _application;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private NumericUpDown buttonWidthNumericUpDown;
        private NumericUpDown buttonHeightNumericUpDown;
        private Label label2;
        private Label label3;
        private ComboBox windowStateComboBox;
        private ComboBox startupScreenComboBox;
        private Label label4;
        private Label label5;
        private CheckBox showButtonBarCheckBox;
        private Label label6;
        private PathTextBox startupLayoutPathTextBox;

        /// <summary>
        /// Returns this same instance, so the host embeds the editor itself rather than a wrapper.
        /// </summary>
        public Control EditorControl { get { return this; } }

        public LayoutSettingsComponentControl(IApplication application)
        {
            InitializeComponent();
            this._application = application;
            // The items are boxed WindowState values, which is why PersistControlValues can unbox
            // SelectedItem directly.
            windowStateComboBox.DataSource = Enum.GetValues(typeof (WindowState));
            // The screen list is read once, at construction, so a monitor connected later appears
            // only in an editor created after that.
            startupScreenComboBox.DataSource = Screen.AllScreens;
        }

        public void UpdateGUI(ISettingsPage page)
        {
            var layoutSettings = (ILayoutSettingsPage)page;
            // These setters throw ArgumentOutOfRangeException if a stored size lies outside
            // 0..250, the range both spinners get in InitializeComponent.
            buttonHeightNumericUpDown.Value = layoutSettings.LayoutButtonHeight;
            buttonWidthNumericUpDown.Value = layoutSettings.LayoutButtonWidth;
            // Boxed enum values compare equal by value, so the stored state selects the matching
            // item from the list.
            windowStateComboBox.SelectedItem = layoutSettings.LayoutInitialWindowState;
            startupScreenComboBox.SelectedItem = layoutSettings.LayoutInitialScreenPosition.NearPoint();
            showButtonBarCheckBox.Checked = layoutSettings.ShowButtonBar;
            startupLayoutPathTextBox.SelectedPath = layoutSettings.InitialLayoutConfigurationPath;
        }

        public void PersistControlValues(ISettingsPage page)
        {
            var layoutSettings = (ILayoutSettingsPage)page;
            // The spinners show no decimal places, so the cast keeps whole values. Typed values
            // need not be multiples of the increment of 5, e.g. 37 is stored as 37.
            layoutSettings.LayoutButtonHeight = (int)buttonHeightNumericUpDown.Value;
            layoutSettings.LayoutButtonWidth = (int)buttonWidthNumericUpDown.Value;
            layoutSettings.LayoutInitialWindowState = (WindowState)windowStateComboBox.SelectedItem;
            // Only the chosen screen's top-left corner is stored, e.g. (1920, 0) for a monitor to
            // the right of a 1920-wide primary. A screen must be selected here.
            layoutSettings.LayoutInitialScreenPosition = ((Screen)startupScreenComboBox.SelectedItem).Bounds.Location;
            layoutSettings.ShowButtonBar = showButtonBarCheckBox.Checked;
            layoutSettings.InitialLayoutConfigurationPath = startupLayoutPathTextBox.SelectedPath;
        }

        /// <summary>
        /// Reached only from the button made by GetButtons. Cancelling the dialog does nothing, and
        /// the filter lists only .xml files.
        /// </summary>
        void saveLayoutButton_Click(object sender, EventArgs e)
        {
            var saveFileDialog = new SaveFileDialog { Filter = "XML files (*.xml)|*.xml" };
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _application.SaveLayout(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Loads the chosen file straight away through the application, independent of
        /// PersistControlValues.
        /// </summary>
        void loadLayoutButton_Click(object sender, EventArgs e)
        {
            var loadFileDialog = new OpenFileDialog { Filter = "XML files (*.xml)|*.xml" };
            if (loadFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _application.LoadLayout(loadFileDialog.FileName);
            }
        }

        /// <summary>
        /// This is an iterator, so each enumeration creates a new pair of buttons with their own
        /// click handlers.
        /// </summary>
        public IEnumerable<Button> GetButtons()
        {
            var loadButton = new Button { Text = "Load layout" };
            loadButton.Click += loadLayoutButton_Click;
            var saveButton = new Button { Text = "Save layout" };
            saveButton.Click += saveLayoutButton_Click;
            yield return loadButton;
            yield return saveButton;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a two-column grid with labels on the left and editors on the right, one row per
        /// setting. Both combo boxes use DropDownList, so the user cannot type text, and
        /// SelectedItem is always a list item or null.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.label5 = new Label();
            this.startupScreenComboBox = new ComboBox();
            this.label3 = new Label();
            this.buttonHeightNumericUpDown = new NumericUpDown();
            this.label2 = new Label();
            this.label1 = new Label();
            this.buttonWidthNumericUpDown = new NumericUpDown();
            this.windowStateComboBox = new ComboBox();
            this.label4 = new Label();
            this.showButtonBarCheckBox = new CheckBox();
            this.label6 = new Label();
            this.startupLayoutPathTextBox = new PathTextBox();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonHeightNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonWidthNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 23.46723F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 76.53277F));
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.startupScreenComboBox, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.buttonHeightNumericUpDown, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonWidthNumericUpDown, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.windowStateComboBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.showButtonBarCheckBox, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.startupLayoutPathTextBox, 1, 5);
            this.tableLayoutPanel1.Location = new Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(467, 161);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = DockStyle.Fill;
            this.label5.Location = new Point(3, 106);
            this.label5.Name = "label5";
            this.label5.Size = new Size(103, 20);
            this.label5.TabIndex = 8;
            this.label5.Text = "Show button bar:";
            this.label5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // startupScreenComboBox
            // 
            this.startupScreenComboBox.Dock = DockStyle.Fill;
            this.startupScreenComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.startupScreenComboBox.FormattingEnabled = true;
            this.startupScreenComboBox.Location = new Point(112, 82);
            this.startupScreenComboBox.Name = "startupScreenComboBox";
            this.startupScreenComboBox.Size = new Size(352, 21);
            this.startupScreenComboBox.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = DockStyle.Fill;
            this.label3.Location = new Point(3, 52);
            this.label3.Name = "label3";
            this.label3.Size = new Size(103, 27);
            this.label3.TabIndex = 5;
            this.label3.Text = "Initial window state:";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // buttonHeightNumericUpDown
            // 
            this.buttonHeightNumericUpDown.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            this.buttonHeightNumericUpDown.Location = new Point(112, 29);
            this.buttonHeightNumericUpDown.Maximum = new decimal(new int[] { 250, 0, 0, 0 });
            this.buttonHeightNumericUpDown.Name = "buttonHeightNumericUpDown";
            this.buttonHeightNumericUpDown.Size = new Size(54, 20);
            this.buttonHeightNumericUpDown.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = DockStyle.Fill;
            this.label2.Location = new Point(3, 26);
            this.label2.Name = "label2";
            this.label2.Size = new Size(103, 26);
            this.label2.TabIndex = 2;
            this.label2.Text = "Button height:";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = DockStyle.Fill;
            this.label1.Location = new Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(103, 26);
            this.label1.TabIndex = 0;
            this.label1.Text = "Button width:";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // buttonWidthNumericUpDown
            // 
            this.buttonWidthNumericUpDown.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            this.buttonWidthNumericUpDown.Location = new Point(112, 3);
            this.buttonWidthNumericUpDown.Maximum = new decimal(new int[] { 250, 0, 0, 0 });
            this.buttonWidthNumericUpDown.Name = "buttonWidthNumericUpDown";
            this.buttonWidthNumericUpDown.Size = new Size(54, 20);
            this.buttonWidthNumericUpDown.TabIndex = 1;
            // 
            // windowStateComboBox
            // 
            this.windowStateComboBox.Dock = DockStyle.Fill;
            this.windowStateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.windowStateComboBox.FormattingEnabled = true;
            this.windowStateComboBox.Location = new Point(112, 55);
            this.windowStateComboBox.Name = "windowStateComboBox";
            this.windowStateComboBox.Size = new Size(352, 21);
            this.windowStateComboBox.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = DockStyle.Fill;
            this.label4.Location = new Point(3, 79);
            this.label4.Name = "label4";
            this.label4.Size = new Size(103, 27);
            this.label4.TabIndex = 7;
            this.label4.Text = "Startup screen:";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // showButtonBarCheckBox
            // 
            this.showButtonBarCheckBox.AutoSize = true;
            this.showButtonBarCheckBox.Location = new Point(112, 109);
            this.showButtonBarCheckBox.Name = "showButtonBarCheckBox";
            this.showButtonBarCheckBox.Size = new Size(15, 14);
            this.showButtonBarCheckBox.TabIndex = 9;
            this.showButtonBarCheckBox.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Dock = DockStyle.Fill;
            this.label6.Location = new Point(3, 126);
            this.label6.Name = "label6";
            this.label6.Size = new Size(103, 35);
            this.label6.TabIndex = 10;
            this.label6.Text = "Startup layout:";
            this.label6.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // startupLayoutPathTextBox
            // 
            this.startupLayoutPathTextBox.Filter = null;
            this.startupLayoutPathTextBox.Location = new Point(112, 129);
            this.startupLayoutPathTextBox.MaximumSize = new Size(999999, 31);
            this.startupLayoutPathTextBox.Mode = PathTextBox.DialogMode.OpenFile;
            this.startupLayoutPathTextBox.Name = "startupLayoutPathTextBox";
            this.startupLayoutPathTextBox.SelectedPath = "";
            this.startupLayoutPathTextBox.Size = new Size(352, 29);
            this.startupLayoutPathTextBox.TabIndex = 11;
            // 
            // LayoutSettingsComponentControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "LayoutSettingsComponentControl";
            this.Size = new Size(473, 171);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonHeightNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonWidthNumericUpDown)).EndInit();
            this.ResumeLayout(false);
        }
    

        /// <summary>
        /// Exported to MEF as the settings component for "General.Layout". Edits go to the shared
        /// Settings.Default instance.
        /// </summary>
        [Export(typeof(ISettingsComponent))]
        public class LayoutSettingsComponent : ISettingsComponent<ILayoutSettingsPage>
        {
            public int Order
            {
                get { return 0; }
            }

            public string Namespace
            {
                get { return "General.Layout"; }
            }

            public ISettingsPage Page
            {
                // Each editor created from this component edits this same object, so every editor
                // reads and writes one shared instance.
                get { return Settings.Default; }
            }

            public ISettingsEditor CreateEditor(IApplication application)
            {
                // A new editor is built on each call, and its controls stay empty until the host
                // calls UpdateGUI.
                return new LayoutSettingsComponentControl(application);
            }
        }
    }
}
