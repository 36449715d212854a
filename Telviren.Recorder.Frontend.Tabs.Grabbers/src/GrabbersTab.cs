/*
 * Lets the user pick grabbers from a checked list and edit their shared settings, one editor per
 * setting. Check changes are copied into _checked and published as CheckedGrabbersChanged.
 * UpdatePropertyValues rebuilds every editor and clears the dirty values. Each later edit then
 * stores a PropertyValue under the setting's name, and Apply only raises ApplyClicked, for a
 * listener to read DirtyValues and CheckedGrabbers. The lock on _dirtyValues also guards _checked,
 * because both are read through copies from outside the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Networking.EventArgs;

namespace Telviren.Recorder.Frontend.Tabs.Grabbers
{
    /// <summary>
    /// The grabbers to check on the left, the settings they share on the right: an edited field
    /// becomes a dirty value that Apply writes to every checked grabber; a command setting is a
    /// button.
    /// </summary>
    public class GrabbersTab : UserControlView, IView
    {
        /// <summary>
        /// The presenter receives its own read-only copy of the checked grabbers, built in
        /// OnCheckedChanged.
        /// </summary>
        public class CheckedGrabbersChangedEventArgs : EventArgs
        {
            public ReadOnlyCollection<GrabberInstance> CheckedGrabbers { get; private set; }

            public CheckedGrabbersChangedEventArgs(ReadOnlyCollection<GrabberInstance> checkedGrabbers)
            {
                CheckedGrabbers = checkedGrabbers;
            }
        }

        private readonly CheckedListBox _grabbers = new CheckedListBox { Dock = DockStyle.Left, Width = 250, CheckOnClick = true, IntegralHeight = false };
        private readonly TableLayoutPanel _properties = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        /// <summary>
        /// Keyed by setting name, so a second edit of the same setting replaces the first. Locking
        /// this dictionary also guards _checked.
        /// </summary>
        private readonly Dictionary<string, PropertyValue> _dirtyValues = new Dictionary<string, PropertyValue>();
        /// <summary>
        /// The list is replaced whole and never changed in place, so a copy taken under the lock is
        /// always a complete list.
        /// </summary>
        private List<GrabberInstance> _checked = new List<GrabberInstance>();

        public event EventHandler<CheckedGrabbersChangedEventArgs> CheckedGrabbersChanged;
        public event EventHandler ApplyClicked;
        public event EventHandler<CommandPropertyExecutedEventArgs> CommandPropertyExecuted;

        public GrabbersTab()
        {
            var right = new Panel { Dock = DockStyle.Fill };
            var apply = new Button { Text = "Apply", Dock = DockStyle.Bottom, Height = 40 };
            // Apply writes nothing itself; whoever handles ApplyClicked reads DirtyValues and
            // CheckedGrabbers.
            apply.Click += (s, e) => ApplyClicked?.Invoke(this, EventArgs.Empty);
            // The name column sizes to its widest label, and the editor column takes the rest of
            // the width.
            _properties.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _properties.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            right.Controls.Add(_properties);
            right.Controls.Add(apply);
            Controls.Add(right);
            Controls.Add(_grabbers);

            // ItemCheck is raised before the check state changes, so the list is read once the
            // change has landed.
            _grabbers.ItemCheck += (s, e) => BeginInvoke(new Action(OnCheckedChanged));
        }

        public GrabbersTab(IApplication application, GrabbersTabButtonBar buttonBar)
            : this()
        {
            Presenter = new GrabbersTabPresenter(this, application, buttonBar);
        }

        public IEnumerable<GrabberInstance> CheckedGrabbers
        {
            // A copy is returned under the lock, so callers on other threads can enumerate it
            // while checks change.
            get { lock (_dirtyValues) return _checked.ToList(); }
        }

        internal IEnumerable<KeyValuePair<string, PropertyValue>> DirtyValues
        {
            get { lock (_dirtyValues) return _dirtyValues.ToList(); }
        }

        private void OnCheckedChanged()
        {
            lock (_dirtyValues)
            {
                _checked = _grabbers.CheckedItems.Cast<GrabberInstance>().ToList();
            }
            CheckedGrabbersChanged?.Invoke(this, new CheckedGrabbersChangedEventArgs(CheckedGrabbers.ToList().AsReadOnly()));
        }

        internal void UpdateGrabbersList(IEnumerable<GrabberInstance> grabbers)
        {
            var list = grabbers.ToList();
            Invoke(() =>
            {
                // Checks survive a refresh by name: a grabber is checked again when any grabber
                // checked before had the same name, and names that have gone drop out.
                var checkedNames = CheckedGrabbers.Select(x => x.Name).ToList();
                _grabbers.Items.Clear();
                foreach (var grabber in list)
                {
                    _grabbers.Items.Add(grabber, checkedNames.Contains(grabber.Name));
                }
                // Called directly so that _checked and listeners match the rebuilt list, whatever
                // events the item adds raised.
                OnCheckedChanged();
            });
        }

        internal void UpdatePropertyValues(Dictionary<IProperty, PropertyValue> values)
        {
            Invoke(() =>
            {
                // Edits made in the editors about to be removed are dropped, so Apply only sends
                // values entered after this refresh.
                lock (_dirtyValues) _dirtyValues.Clear();
                _properties.SuspendLayout();
                _properties.Controls.Clear();
                _properties.RowStyles.Clear();
                // One row per setting plus a final filler row.
                _properties.RowCount = values.Count + 1;
                // The filler's 100% style goes in first, and each setting's AutoSize style is
                // inserted before it at index row. For two settings the styles end as AutoSize,
                // AutoSize, Percent, so the settings rows stay packed at the top and the filler
                // takes any spare height.
                _properties.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
                int row = 0;
                // Sorting by name gives a fixed row order, whatever order the dictionary holds.
                foreach (var pair in values.OrderBy(x => x.Key.Name))
                {
                    _properties.Controls.Add(new Label { Text = pair.Key.Name, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
                    _properties.Controls.Add(CreateEditor(pair.Key, pair.Value), 1, row);
                    _properties.RowStyles.Insert(row, new RowStyle(SizeType.AutoSize));
                    row++;
                }
                _properties.ResumeLayout();
            });
        }

        private Control CreateEditor(IProperty property, PropertyValue value)
        {
            switch (property.ValueType)
            {
                // A command setting only raises CommandPropertyExecuted with its property and
                // never becomes a dirty value.
                case "COMMAND":
                    var button = new Button { Text = property.Name, AutoSize = true };
                    button.Click += (s, e) => CommandPropertyExecuted?.Invoke(this, new CommandPropertyExecutedEventArgs(property));
                    return button;
                case "BOOLEAN":
                    // The box allows a third state only when the incoming value is indeterminate,
                    // so the user can return to it, which records an empty PropertyValue. Only a
                    // boxed true checks the box, and anything else leaves it unchecked.
                    var check = new CheckBox { ThreeState = value.Indeterminate, AutoSize = true };
                    check.CheckState = value.Indeterminate ? CheckState.Indeterminate : (Equals(value.Value, true) ? CheckState.Checked : CheckState.Unchecked);
                    // The state is set before this handler is attached, so building the editor
                    // does not mark the setting dirty.
                    check.CheckStateChanged += (s, e) => SetDirty(property.Name, check.CheckState == CheckState.Indeterminate ? new PropertyValue() : new PropertyValue(check.Checked));
                    return check;
                default:
                    // Invariant culture here and in Parse means a double such as 1.5 is shown as
                    // "1.5" and reads back unchanged.
                    var text = new TextBox { Dock = DockStyle.Fill, Text = value.Indeterminate ? "" : Convert.ToString(value.Value, CultureInfo.InvariantCulture) };
                    // Every keystroke re-parses the whole text, and text that does not parse is
                    // still stored, as an indeterminate value.
                    text.TextChanged += (s, e) => SetDirty(property.Name, Parse(property.ValueType, text.Text));
                    return text;
            }
        }

        private void SetDirty(string name, PropertyValue value)
        {
            lock (_dirtyValues) _dirtyValues[name] = value;
        }

        /// <summary>Text that does not read as the setting's type stays indeterminate.</summary>
        private static PropertyValue Parse(string valueType, string text)
        {
            switch (valueType)
            {
                // "12" gives 12, but "12.5" or "" fails and stays indeterminate. For DOUBLE, "1e3"
                // gives 1000, and any other type keeps the raw text, even when empty.
                case "INTEGER":
                    int i;
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? new PropertyValue(i) : new PropertyValue();
                case "DOUBLE":
                    double d;
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? new PropertyValue(d) : new PropertyValue();
                default:
                    return new PropertyValue(text);
            }
        }
    }
}
