/*
 * Edits map settings in a WinForms control. The constructor fills the provider list from
 * GMap.NET's provider fields plus the MBTiles identifier, UpdateGUI copies an IMapSettingsPage
 * into the controls, and PersistControlValues copies them back. All three zoom boxes share
 * OnZoomValueChanged, which rewrites their bounds after each change so that minimum stays below
 * maximum and initial zoom lies between them. The nested MapSettingsComponent is exported through
 * MEF as an ISettingsComponent, files its settings under "Tabs.Map", returns MapSettings.Default
 * as its page and builds a new editor on each request.
 */
namespace Telviren.Recorder.Frontend.Tabs.Configuration
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using GMap.NET.MapProviders;

    using Telviren.Recorder.Frontend.Core.Controls;
    using Telviren.Recorder.Frontend.Interfaces;
    using Telviren.Recorder.Frontend.Tabs.Properties;

    /// <summary>
    /// Provides a visualization for a map settings component
    /// </summary>
    public class MapSettingsComponentControl : UserControl, ISettingsEditor<IMapSettingsPage>
    {
        public MapSettingsComponentControl()
        {
            // InitializeComponent creates every control and wires the zoom handlers, so it has to
            // run before mapProviderComboBox is used below.
            InitializeComponent();

            // Provider names are the public static fields of GMapProviders whose type is a
            // GMapProvider, so the list follows the GMap.NET library, and the field name is the
            // string saved to TabsMapProvider.
            var mapProviders = typeof(GMapProviders)
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(x => typeof(GMapProvider).IsAssignableFrom(x.FieldType))
                .Select(x => x.Name)
                .ToList();

            // The MBTiles provider is not a field of GMapProviders, so its identifier is appended
            // to keep it selectable in the same list.
            mapProviders.Add(MBTilesMapProvider.Identifier());

            // With the DropDownList style set in InitializeComponent, the user can pick only names
            // from this list and cannot type a free value.
            this.mapProviderComboBox.DataSource = mapProviders;
        }


        public Control EditorControl
        {
            // The host shows this instance itself, so the editor and its control are one object.
            get { return this; }
        }

        public void UpdateGUI(ISettingsPage settings)
        {
            // A page that is not an IMapSettingsPage makes this cast throw InvalidCastException
            // before any control changes.
            var mapSettings = (IMapSettingsPage)settings;

            // NumericUpDown throws ArgumentOutOfRangeException when Value is outside
            // Minimum..Maximum, and each zoom assignment raises OnZoomValueChanged, which narrows
            // the other zoom ranges, so the order of these assignments decides which stored values
            // are accepted.
            this.maxZoomNumericUpDown.Value = mapSettings.TabsMapMaxZoom;
            this.iconPathTextBox.SelectedPath = mapSettings.TabsMapIcon;
            this.iconRotationNumericUpDown.Value = (decimal)(double)mapSettings.TabsMapIconRotation;
            this.initialZoomNumericUpDown.Value = mapSettings.TabsMapInitialZoom;
            this.minZoomNumericUpDown.Value = mapSettings.TabsMapMinZoom;
            this.offlineModeCheckBox.Checked = mapSettings.TabsMapOfflineMode;
            // The stored string is matched against the names built in the constructor, meaning a
            // GMapProviders field name or the MBTiles identifier.
            this.mapProviderComboBox.SelectedItem = mapSettings.TabsMapProvider;

            this.gpsDirectoryTextBox.SelectedPath = mapSettings.ServicesMapsGpsDirectory;
            this.shapeDirectoryTextBox.SelectedPath = mapSettings.ServicesMapsShapeDirectory;
            this.mbTilesTextBox.SelectedPath = mapSettings.ServicesMapsMbTilesFile;
        }

        public void PersistControlValues(ISettingsPage settings)
        {
            // Same cast as in UpdateGUI, so a mismatched page throws before any setting is
            // written.
            var mapSettings = (IMapSettingsPage)settings;

            // Casting decimal to int truncates the fraction the one-decimal zoom boxes allow, so
            // 12.7 is stored as 12.
            mapSettings.TabsMapMaxZoom = (int)maxZoomNumericUpDown.Value;
            mapSettings.TabsMapIcon = iconPathTextBox.SelectedPath;
            mapSettings.TabsMapIconRotation = (double)(double)iconRotationNumericUpDown.Value;
            mapSettings.TabsMapInitialZoom = (int)initialZoomNumericUpDown.Value;
            // Minimum and maximum are truncated separately, so 3.5 and 4.4 are stored as 3 and 4.
            mapSettings.TabsMapMinZoom = (int)minZoomNumericUpDown.Value;
            mapSettings.TabsMapOfflineMode = offlineModeCheckBox.Checked;
            // The list holds only strings, so the cast yields null when nothing is selected.
            mapSettings.TabsMapProvider = (string)this.mapProviderComboBox.SelectedItem;

            mapSettings.ServicesMapsGpsDirectory = gpsDirectoryTextBox.SelectedPath;
            mapSettings.ServicesMapsShapeDirectory = shapeDirectoryTextBox.SelectedPath;
            mapSettings.ServicesMapsMbTilesFile = mbTilesTextBox.SelectedPath;
        }

        /// <summary>
        /// Keeps minimum zoom at least 1 below maximum and initial zoom within minimum..maximum.
        /// With minimum 3 and maximum 18, maximum may not go below 4, minimum may not exceed 17,
        /// and initial zoom stays in 3..18.
        /// </summary>
        private void OnZoomValueChanged(object sender, System.EventArgs e)
        {
            // Setting a bound can pull that box's Value into range, which raises ValueChanged and
            // runs this handler again until the bounds settle.
            this.maxZoomNumericUpDown.Minimum = this.minZoomNumericUpDown.Value + 1;
            this.minZoomNumericUpDown.Maximum = this.maxZoomNumericUpDown.Value - 1;

            // Initial zoom only follows the other two boxes. Its own value never moves the minimum
            // or maximum bounds.
            this.initialZoomNumericUpDown.Minimum = this.minZoomNumericUpDown.Value;
            this.initialZoomNumericUpDown.Maximum = this.maxZoomNumericUpDown.Value;
        }

        protected override void Dispose(bool disposing)
        {
            // Passing disposing as false releases nothing here and only calls the base
            // implementation.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit and EndInit around the numeric boxes let their Minimum, Maximum and Value be
        /// set in any order without range checks in between.
        /// </summary>
        private void InitializeComponent()
        {
            this.mapProviderComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.iconPathTextBox = new Telviren.Recorder.Frontend.Core.Controls.PathTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.iconRotationNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.maxZoomLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.minZoomNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.maxZoomNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.initialZoomNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.offlineModeCheckBox = new System.Windows.Forms.CheckBox();
            this.gpsDirectoryTextBox = new Telviren.Recorder.Frontend.Core.Controls.PathTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.shapeFileLabel = new System.Windows.Forms.Label();
            this.shapeDirectoryTextBox = new Telviren.Recorder.Frontend.Core.Controls.PathTextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.mbTilesTextBox = new Telviren.Recorder.Frontend.Core.Controls.PathTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.iconRotationNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.minZoomNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxZoomNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.initialZoomNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // mapProviderComboBox
            // 
            this.mapProviderComboBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.mapProviderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mapProviderComboBox.FormattingEnabled = true;
            this.mapProviderComboBox.Location = new System.Drawing.Point(129, 6);
            this.mapProviderComboBox.Name = "mapProviderComboBox";
            this.mapProviderComboBox.Size = new System.Drawing.Size(406, 21);
            this.mapProviderComboBox.TabIndex = 12;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Map provider:";
            // 
            // iconPathTextBox
            // 
            this.iconPathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.iconPathTextBox.Filter = "Image files|*.bmp;*.jpeg;*.jpg;*.png;*.gif";
            this.iconPathTextBox.Location = new System.Drawing.Point(129, 54);
            this.iconPathTextBox.MaximumSize = new System.Drawing.Size(999999, 31);
            this.iconPathTextBox.Mode = Telviren.Recorder.Frontend.Core.Controls.PathTextBox.DialogMode.Open;
            this.iconPathTextBox.Name = "iconPathTextBox";
            this.iconPathTextBox.SelectedPath = "";
            this.iconPathTextBox.Size = new System.Drawing.Size(406, 31);
            this.iconPathTextBox.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Vehicle icon:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 87);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Icon rotation:";
            // 
            // iconRotationNumericUpDown
            // 
            this.iconRotationNumericUpDown.DecimalPlaces = 1;
            this.iconRotationNumericUpDown.Location = new System.Drawing.Point(129, 85);
            this.iconRotationNumericUpDown.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.iconRotationNumericUpDown.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.iconRotationNumericUpDown.Name = "iconRotationNumericUpDown";
            this.iconRotationNumericUpDown.Size = new System.Drawing.Size(49, 20);
            this.iconRotationNumericUpDown.TabIndex = 17;
            // 
            // maxZoomLabel
            // 
            this.maxZoomLabel.AutoSize = true;
            this.maxZoomLabel.Location = new System.Drawing.Point(3, 155);
            this.maxZoomLabel.Name = "maxZoomLabel";
            this.maxZoomLabel.Size = new System.Drawing.Size(82, 13);
            this.maxZoomLabel.TabIndex = 18;
            this.maxZoomLabel.Text = "Maximum zoom:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 125);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(79, 13);
            this.label3.TabIndex = 19;
            this.label3.Text = "Minimum zoom:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 186);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(62, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "Initial zoom:";
            // 
            // minZoomNumericUpDown
            // 
            this.minZoomNumericUpDown.DecimalPlaces = 1;
            this.minZoomNumericUpDown.Location = new System.Drawing.Point(129, 123);
            this.minZoomNumericUpDown.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.minZoomNumericUpDown.Name = "minZoomNumericUpDown";
            this.minZoomNumericUpDown.Size = new System.Drawing.Size(49, 20);
            this.minZoomNumericUpDown.TabIndex = 21;
            this.minZoomNumericUpDown.ValueChanged += new System.EventHandler(this.OnZoomValueChanged);
            // 
            // maxZoomNumericUpDown
            // 
            this.maxZoomNumericUpDown.DecimalPlaces = 1;
            this.maxZoomNumericUpDown.Location = new System.Drawing.Point(129, 153);
            this.maxZoomNumericUpDown.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.maxZoomNumericUpDown.Name = "maxZoomNumericUpDown";
            this.maxZoomNumericUpDown.Size = new System.Drawing.Size(49, 20);
            this.maxZoomNumericUpDown.TabIndex = 22;
            this.maxZoomNumericUpDown.ValueChanged += new System.EventHandler(this.OnZoomValueChanged);
            // 
            // initialZoomNumericUpDown
            // 
            this.initialZoomNumericUpDown.DecimalPlaces = 1;
            this.initialZoomNumericUpDown.Location = new System.Drawing.Point(129, 184);
            this.initialZoomNumericUpDown.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.initialZoomNumericUpDown.Name = "initialZoomNumericUpDown";
            this.initialZoomNumericUpDown.Size = new System.Drawing.Size(49, 20);
            this.initialZoomNumericUpDown.TabIndex = 23;
            this.initialZoomNumericUpDown.ValueChanged += new System.EventHandler(this.OnZoomValueChanged);
            // 
            // offlineModeCheckBox
            // 
            this.offlineModeCheckBox.AutoSize = true;
            this.offlineModeCheckBox.Location = new System.Drawing.Point(129, 33);
            this.offlineModeCheckBox.Name = "offlineModeCheckBox";
            this.offlineModeCheckBox.Size = new System.Drawing.Size(85, 17);
            this.offlineModeCheckBox.TabIndex = 24;
            this.offlineModeCheckBox.Text = "Offline mode";
            this.offlineModeCheckBox.UseVisualStyleBackColor = true;
            // 
            // gpsDirectoryTextBox
            // 
            this.gpsDirectoryTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.gpsDirectoryTextBox.Filter = "Shape files (*.shp)|*.shp";
            this.gpsDirectoryTextBox.Location = new System.Drawing.Point(129, 218);
            this.gpsDirectoryTextBox.MaximumSize = new System.Drawing.Size(999999, 31);
            this.gpsDirectoryTextBox.Mode = Telviren.Recorder.Frontend.Core.Controls.PathTextBox.DialogMode.OpenFolder;
            this.gpsDirectoryTextBox.Name = "gpsDirectoryTextBox";
            this.gpsDirectoryTextBox.SelectedPath = "";
            this.gpsDirectoryTextBox.Size = new System.Drawing.Size(406, 31);
            this.gpsDirectoryTextBox.TabIndex = 25;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 226);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(120, 13);
            this.label6.TabIndex = 26;
            this.label6.Text = "Directory with GPS files:";
            // 
            // shapeFileLabel
            // 
            this.shapeFileLabel.AutoSize = true;
            this.shapeFileLabel.Location = new System.Drawing.Point(3, 263);
            this.shapeFileLabel.Name = "shapeFileLabel";
            this.shapeFileLabel.Size = new System.Drawing.Size(129, 13);
            this.shapeFileLabel.TabIndex = 28;
            this.shapeFileLabel.Text = "Directory with Shape files:";
            // 
            // shapeDirectoryTextBox
            // 
            this.shapeDirectoryTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.shapeDirectoryTextBox.Filter = "HSF files (*.hsf)|*.hsf";
            this.shapeDirectoryTextBox.Location = new System.Drawing.Point(129, 255);
            this.shapeDirectoryTextBox.MaximumSize = new System.Drawing.Size(999999, 31);
            this.shapeDirectoryTextBox.Mode = Telviren.Recorder.Frontend.Core.Controls.PathTextBox.DialogMode.OpenFolder;
            this.shapeDirectoryTextBox.Name = "shapeDirectoryTextBox";
            this.shapeDirectoryTextBox.SelectedPath = "";
            this.shapeDirectoryTextBox.Size = new System.Drawing.Size(406, 31);
            this.shapeDirectoryTextBox.TabIndex = 27;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 299);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(85, 13);
            this.label7.TabIndex = 30;
            this.label7.Text = "MBTilesMap file:";
            // 
            // mbTilesTextBox
            // 
            this.mbTilesTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.mbTilesTextBox.Filter = "MBTiles files (*.mbtiles)|*.mbtiles";
            this.mbTilesTextBox.Location = new System.Drawing.Point(129, 292);
            this.mbTilesTextBox.MaximumSize = new System.Drawing.Size(999999, 31);
            this.mbTilesTextBox.Mode = Telviren.Recorder.Frontend.Core.Controls.PathTextBox.DialogMode.Open;
            this.mbTilesTextBox.Name = "mbTilesTextBox";
            this.mbTilesTextBox.SelectedPath = "";
            this.mbTilesTextBox.Size = new System.Drawing.Size(406, 31);
            this.mbTilesTextBox.TabIndex = 29;
            // 
            // MapSettingsComponentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label7);
            this.Controls.Add(this.mbTilesTextBox);
            this.Controls.Add(this.shapeFileLabel);
            this.Controls.Add(this.shapeDirectoryTextBox);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.gpsDirectoryTextBox);
            this.Controls.Add(this.offlineModeCheckBox);
            this.Controls.Add(this.initialZoomNumericUpDown);
            this.Controls.Add(this.maxZoomNumericUpDown);
            this.Controls.Add(this.minZoomNumericUpDown);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.maxZoomLabel);
            this.Controls.Add(this.iconRotationNumericUpDown);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.mapProviderComboBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.iconPathTextBox);
            this.Controls.Add(this.label1);
            this.Name = "MapSettingsComponentControl";
            this.Size = new System.Drawing.Size(538, 338);
            ((System.ComponentModel.ISupportInitialize)(this.iconRotationNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.minZoomNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxZoomNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.initialZoomNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private System.Windows.Forms.ComboBox mapProviderComboBox;
        private System.Windows.Forms.Label label2;
        private PathTextBox iconPathTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown iconRotationNumericUpDown;
        private System.Windows.Forms.Label maxZoomLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// minZoomNumericUpDown, maxZoomNumericUpDown and initialZoomNumericUpDown all raise
        /// OnZoomValueChanged, so a change in any one of them resets the bounds of all three.
        /// </summary>
        private System.Windows.Forms.NumericUpDown minZoomNumericUpDown;
        private System.Windows.Forms.NumericUpDown maxZoomNumericUpDown;
        private System.Windows.Forms.NumericUpDown initialZoomNumericUpDown;
        private System.Windows.Forms.CheckBox offlineModeCheckBox;
        private PathTextBox gpsDirectoryTextBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label shapeFileLabel;
        private PathTextBox shapeDirectoryTextBox;
        private System.Windows.Forms.Label label7;
        private PathTextBox mbTilesTextBox;

        /// <summary>
        /// Provides the map settings component
        /// </summary>
        [Export(typeof(ISettingsComponent))]
        public class MapSettingsComponent : ISettingsComponent<IMapSettingsPage>
        {
            /// <inheritdoc />
            public int Order
            {
                get { return 0; }
            }

            /// <inheritdoc />
            public string Namespace
            {
                get { return "Tabs.Map"; }
            }

            /// <inheritdoc />
            public ISettingsPage Page
            {
                // Editors do not read this property. They receive the page as the argument to
                // UpdateGUI and PersistControlValues.
                get { return MapSettings.Default; }
            }

            /// <inheritdoc />
            public ISettingsEditor CreateEditor(IApplication application)
            {
                // A new editor is created on each call, so no control state is shared between
                // editors.
                return new MapSettingsComponentControl();
            }
        }
    }
}
