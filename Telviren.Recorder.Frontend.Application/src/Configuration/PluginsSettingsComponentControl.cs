/*
 * Lets the user pick which tabs to load, with one checkbox per imported tab factory, labelled by
 * its header. The checked headers are stored as a string collection on the plugins page. MEF gives
 * the exported component every ITabFactory, and the component passes that same sequence to each
 * editor it creates. UpdateGUI rebuilds the list and sets its checks from the page.
 * PersistControlValues writes back only the checked headers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Interfaces.Configuration;
using Telviren.Recorder.Frontend.Application.Properties;

namespace Telviren.Recorder.Frontend.Application.Configuration
{
    public class PluginsSettingsComponentControl : UserControl, ISettingsEditor<IPluginsSettingsPage>
    {
        /// <summary>
        /// Enumerated again on each UpdateGUI, so the list reflects the factories present at that
        /// moment.
        /// </summary>
        private readonly IEnumerable<ITabFactory> _tabsFactories;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private CheckedListBox tabsListBox;

        public Control EditorControl { get { return this; } }

        [ImportingConstructor]
        public PluginsSettingsComponentControl(IEnumerable<ITabFactory> tabsFactories)
        {
            InitializeComponent();
            this._tabsFactories = tabsFactories;
        }

        public void UpdateGUI(ISettingsPage page)
        {
            // The list is rebuilt from the factory headers on every call, so all items start
            // unchecked. With a null TabsToLoad, every item gets checked.
            SetupTabitems();
            var pluginsSettings = (IPluginsSettingsPage)page;

            if (pluginsSettings.TabsToLoad != null)
            {
                for (int i = 0; i < tabsListBox.Items.Count; i++)
                {
                    // Matching uses exact, case-sensitive header text, and items with duplicate
                    // headers end up checked or unchecked together.
                    var isChecked = pluginsSettings.TabsToLoad.Contains((string)tabsListBox.Items[i]);
                    tabsListBox.SetItemChecked(i, isChecked);
                }
            }
            else
            {
                for (int i = 0; i < tabsListBox.Items.Count; i++)
                {
                    tabsListBox.SetItemChecked(i, true);
                }
            }
        }

        private void SetupTabitems()
        {
            tabsListBox.Items.Clear();
            // Items keep the factory enumeration order. Factories with the same header give
            // separate items with equal text.
            foreach (var item in _tabsFactories.Select(x => x.Header).ToList())
            {
                tabsListBox.Items.Add(item);
            }
        }

        /// <summary>
        /// Example: headers A, B and C with B unchecked save as {A, C}. Unchecking everything saves
        /// an empty collection, not null, so the next UpdateGUI shows every tab unchecked instead
        /// of every tab checked.
        /// </summary>
        public void PersistControlValues(ISettingsPage page)
        {
            var pluginsSettings = (IPluginsSettingsPage)page;
            // The collection is replaced, not merged, so saved names of tabs whose factory is not
            // currently loaded are dropped.
            pluginsSettings.TabsToLoad = new StringCollection();
            // CheckedItems follows list order, so the saved names keep the factory order, not the
            // order the user clicked them.
            pluginsSettings.TabsToLoad.AddRange(tabsListBox.CheckedItems.Cast<string>().ToArray());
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
        /// CheckOnClick is set, so a single click toggles an item's check without selecting it
        /// first.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.tabsListBox = new CheckedListBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.tabsListBox);
            this.groupBox1.Location = new Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(5);
            this.groupBox1.Size = new Size(341, 279);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Tabs";
            // 
            // tabsListBox
            // 
            this.tabsListBox.CheckOnClick = true;
            this.tabsListBox.Dock = DockStyle.Fill;
            this.tabsListBox.FormattingEnabled = true;
            this.tabsListBox.Location = new Point(5, 18);
            this.tabsListBox.Name = "tabsListBox";
            this.tabsListBox.Size = new Size(331, 256);
            this.tabsListBox.TabIndex = 0;
            // 
            // PluginsSettingsComponentControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "PluginsSettingsComponentControl";
            this.Size = new Size(347, 285);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        [Export(typeof(ISettingsComponent))]
        public class PluginsSettingsComponent : ISettingsComponent<IPluginsSettingsPage>
        {
            private readonly IEnumerable<ITabFactory> _tabsFactories;

            public int Order
            {
                get { return 0; }
            }

            public string Namespace
            {
                get { return "Plugins"; }
            }

            public ISettingsPage Page
            {
                // Returns the shared page instance, so editors read and write the same object.
                get { return Plugins.Default; }
            }

            public ISettingsEditor CreateEditor(IApplication application)
            {
                // The editor is constructed directly and shares the factory list imported into
                // this component.
                return new PluginsSettingsComponentControl(_tabsFactories);
            }

            /// <summary>
            /// ImportMany collects every exported ITabFactory. With no exports the sequence is
            /// empty and the editor lists no tabs.
            /// </summary>
            [ImportingConstructor]
            public PluginsSettingsComponent([ImportMany(typeof (ITabFactory))] IEnumerable<ITabFactory> tabsFactories)
            {
                this._tabsFactories = tabsFactories;
            }
        }
    }
}
