/*
 * Edits a list of map events, each an event name paired with an icon path. UpdateGUI fills the
 * list view from the page's Entries, the Add and Remove buttons change only the list view, and
 * PersistControlValues rebuilds Entries from the rows, so edits reach the page only when that
 * method runs. The nested component is exported through MEF as an ISettingsComponent; it supplies
 * the page and creates editor controls. The entry and collection types can make deep copies of
 * themselves.
 */
namespace Telviren.Recorder.Frontend.Tabs.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Forms;
    using Interfaces;
    using Properties;

    [Serializable]
    public class MapEventEntry {
        #region Properties

        public string EventName { get; set; }

        public string IconPath { get; set; }

        #endregion

        #region Constructors

        public MapEventEntry() {
            // A parameterless construction starts with this icon path; Clone then overwrites it
            // with the source entry's value.
            IconPath = "Resources/calendar_warning.png";
        }

        public MapEventEntry(string eventName, string iconPath) {
            EventName = eventName;
            IconPath  = iconPath;
        }

        internal MapEventEntry Clone() {
            return new MapEventEntry { EventName = EventName, IconPath = IconPath };
        }

        #endregion
    }

    [Serializable]
    public class MapEventEntryCollection : List<MapEventEntry> {
        /// <summary>
        /// Each entry is copied, so changing an entry in the clone leaves the original collection's
        /// entries untouched.
        /// </summary>
        internal MapEventEntryCollection Clone() {
            MapEventEntryCollection collection = new MapEventEntryCollection();
            collection.AddRange(this.Select(x => x.Clone()));
            return collection;
        }
    }

    public class MapEventSettingsComponentControl : UserControl, ISettingsEditor<IMapEventSettingsPage> {
        private System.ComponentModel.IContainer components = null;
        private ListView listView1;
        private Button addButton;
        private Button removeButton;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;

        public MapEventSettingsComponentControl() {
            InitializeComponent();
        }

        #region ISettingsEditor Members

        public Control EditorControl {
            get { return this; }
        }

        public void UpdateGUI(ISettingsPage settings) {
            IMapEventSettingsPage p = (IMapEventSettingsPage)settings;

            listView1.Items.Clear();

            // A null Entries leaves the list empty instead of throwing.
            if (p.Entries != null)
                listView1.Items.AddRange(ItemsFromEntries(p.Entries).ToArray());
        }

        public void PersistControlValues(ISettingsPage settings) {
            IMapEventSettingsPage p = (IMapEventSettingsPage)settings;

            // The page gets a new collection object, so anything still holding the old collection
            // keeps the old contents.
            p.Entries = new MapEventEntryCollection();
            p.Entries.AddRange(EntriesFromItems());
        }

        /// <summary>
        /// Reads subitem 1 (the Icon column) of each row, which relies on every row having been
        /// built by ItemFromEntry.
        /// </summary>
        private IEnumerable<MapEventEntry> EntriesFromItems() {
            foreach (ListViewItem item in listView1.Items)
                yield return new MapEventEntry(item.Text, item.SubItems[1].Text);
        }

        private IEnumerable<ListViewItem> ItemsFromEntries(IEnumerable<MapEventEntry> entries) {
            foreach (MapEventEntry entry in entries)
                yield return ItemFromEntry(entry);
        }

        static ListViewItem ItemFromEntry(MapEventEntry entry) {
            // The constructor text becomes subitem 0, and the collection initializer adds IconPath
            // as subitem 1, matching the Event and Icon columns.
            return new ListViewItem(entry.EventName) { SubItems = { entry.IconPath } };
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent() {
            listView1   = new ListView();
            addButton   = new Button();
            removeButton= new Button();
            columnHeader1= new ColumnHeader();
            columnHeader2= new ColumnHeader();
            SuspendLayout();
            // 
            // listView1
            // 
            listView1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            listView1.Columns.AddRange(new[] { columnHeader1, columnHeader2 });
            listView1.Location = new System.Drawing.Point(3, 3);
            listView1.Name = "listView1";
            listView1.Size = new System.Drawing.Size(343, 368);
            listView1.TabIndex = 0;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = View.Details;
            listView1.SelectedIndexChanged += new System.EventHandler(listView1_SelectedIndexChanged);
            // 
            // addButton
            // 
            addButton.Anchor = (AnchorStyles.Top
                        | AnchorStyles.Right);
            addButton.Location = new System.Drawing.Point(352, 3);
            addButton.Name = "addButton";
            addButton.Size = new System.Drawing.Size(102, 34);
            addButton.TabIndex = 1;
            addButton.Text = "Add";
            addButton.UseVisualStyleBackColor = true;
            addButton.Click += new System.EventHandler(addButton_Click);
            // 
            // removeButton
            // 
            removeButton.Anchor = (AnchorStyles.Top
                        | AnchorStyles.Right);
            removeButton.Enabled = false;
            removeButton.Location = new System.Drawing.Point(352, 43);
            removeButton.Name = "removeButton";
            removeButton.Size = new System.Drawing.Size(102, 34);
            removeButton.TabIndex = 2;
            removeButton.Text = "Remove";
            removeButton.UseVisualStyleBackColor = true;
            removeButton.Click += new System.EventHandler(removeButton_Click);
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Event";
            columnHeader1.Width = 87;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Icon";
            columnHeader2.Width = 271;
            // 
            // MapEventSettingsComponentControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(removeButton);
            Controls.Add(addButton);
            Controls.Add(listView1);
            Name = "MapEventSettingsComponentControl";
            Size = new System.Drawing.Size(457, 374);
            ResumeLayout(false);

        }

        private void addButton_Click(object sender, EventArgs e) {
            NewMapEventEntryForm form = new NewMapEventEntryForm();
            // A cancelled dialog adds no row.
            if (form.ShowDialog(this) != DialogResult.OK)
                return;

            MapEventEntry entry = new MapEventEntry(form.EventType, form.IconPath);
            listView1.Items.Add(ItemFromEntry(entry));
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e) {
            // Remove stays enabled only while at least one row is selected.
            removeButton.Enabled = listView1.SelectedItems.Count > 0;
        }

        private void removeButton_Click(object sender, EventArgs e) {
            // ToList takes a snapshot of the selection first, because removing items changes
            // SelectedItems while it is being enumerated.
            foreach (ListViewItem item in listView1.SelectedItems.Cast<ListViewItem>().ToList())
                listView1.Items.Remove(item);
        }

        [Export(typeof(ISettingsComponent))]
        public class MapEventSettingsComponent : ISettingsComponent<IMapEventSettingsPage> {
            public int Order {
                get { return 0; }
            }

            public string Namespace {
                get { return "Tabs.Map.Events"; }
            }

            public ISettingsPage Page {
                // Returns the shared default instance, so every editor reads from and writes to
                // the same page object.
                get { return MapEventSettings.Default; }
            }

            public ISettingsEditor CreateEditor(IApplication application) {
                // Each call returns a new control, which holds no entries until UpdateGUI is
                // called.
                return new MapEventSettingsComponentControl();
            }
        }
    }
}
