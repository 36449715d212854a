/*
 * Builds a form of editors from export parameter descriptors and reports what the user entered.
 * InitializeLayout clears earlier controls and values. For each descriptor it adds a right-aligned
 * label and an editor chosen by the parameter type, stacking the rows from top to bottom. Each
 * editor is data-bound to its own BindingValue holder, which is updated as the property changes
 * and stored under the parameter name. ParameterValues copies the current holder values into a new
 * dictionary keyed by those names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telviren.Interfaces;

namespace MovieMaker.Controls
{
    internal class ExportParametersControl : UserControl
    {
        /// <summary>
        /// Mutable holder that gives each editor a bindable Value property, so the current value
        /// can be read without keeping a reference to the control.
        /// </summary>
        private class BindingValue
        {
            public object Value { get; set; }
        }

        /// <summary>
        /// Holds one entry per parameter name. A repeated name replaces the earlier entry, while
        /// both controls stay on the form.
        /// </summary>
        private readonly Dictionary<string, BindingValue> _values = new Dictionary<string, BindingValue>();

        public ExportParametersControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Builds a new dictionary on each read, so later edits do not change a result already
        /// taken.
        /// </summary>
        public IDictionary<string, object> ParameterValues { get { return _values.ToDictionary(x => x.Key, x => x.Value.Value); } }
        
        public void InitializeLayout(IEnumerable<IExportMethodParameterDescriptor> parameters)
        {
            int row = 0;
            int top = 0;
            // Clearing both collections keeps ParameterValues in step with the editors shown after
            // a repeated call.
            Controls.Clear();
            _values.Clear();

            foreach (var parameter in parameters)
            {
                var label = new Label
                {
                    Text = parameter.Name,
                    TextAlign = ContentAlignment.MiddleRight
                };
                label.Left = 0;
                // Each row starts below the previous one: 30 pixels for most rows and 120 pixels
                // for the multi-file box.
                label.Top = top;
                label.Width = 100;
                Controls.Add(label);

                // A type without a case gets only its label, adds no entry to the values and still
                // takes a 30 pixel row.
                switch (parameter.Type)
                {
                    case ExportMethodParameterType.Bool:
                        AddCheckboxControl(parameter, row, label.Width, label.Top);
                        break;
                    case ExportMethodParameterType.File:
                        AddFileBrowseControl(parameter, row, label.Width, label.Top, 30);
                        break;
                    case ExportMethodParameterType.Files:
                        AddFilesBrowseControl(parameter, row, label.Width, label.Top, 120);
                        break;
                    case ExportMethodParameterType.TimeSpan:
                        AddTimeSpanControl(parameter, row, label.Width, label.Top);
                        break;
                    case ExportMethodParameterType.Text:
                        AddTextControl(parameter, row, label.Width, label.Top);
                        break;
                }

                // Example: Bool, Files and Text parameters in that order get tops of 0, 30 and
                // 150.
                top += parameter.Type == ExportMethodParameterType.Files ? 120 : 30;
                row++;
            }
        }

        /// <summary>
        /// Each editor sits 5 pixels to the right of the 100 pixel label. The checkbox starts
        /// unchecked, with false as its value.
        /// </summary>
        private Control AddCheckboxControl(IExportMethodParameterDescriptor parameter, int row, int left, int top)
        {
            var control = new CheckBox
            {
                Top = top,
                Left = left + 5
            };
            Controls.Add(control);
            
            var val = new BindingValue{ Value = false };
            control.DataBindings.Add("Checked", val, "Value", true, DataSourceUpdateMode.OnPropertyChanged);

            _values[parameter.Name] = val;

            return control;
        }

        /// <summary>
        /// A text box and a 40 pixel column for the browse button share a table panel that
        /// stretches from the editor's left edge to the control's right edge. At the designer width
        /// of 470, the panel is 365 wide and the box is 315.
        /// </summary>
        private void AddFileBrowseControl(IExportMethodParameterDescriptor parameter, int row, int left, int top, int height)
        {
            var layoutPanel = new TableLayoutPanel();
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            layoutPanel.Left = left + 5;
            layoutPanel.Top = top;
            layoutPanel.Height = height;
            layoutPanel.Width = Width - layoutPanel.Left;

            var textBox = new TextBox
            {
                Width = layoutPanel.Width - 50,
                Margin = new Padding(0, 2, 0, 0)
            };


            layoutPanel.Controls.Add(textBox, 0, 0);

            // The value starts as null until text is typed or a file is picked.
            var val = new BindingValue();
            textBox.DataBindings.Add("Text", val, "Value", true, DataSourceUpdateMode.OnPropertyChanged);

            _values[parameter.Name] = val;

            var button = new Button
            {
                Text = "...",
                AutoSize = true,
                Size = new Size(30, 20),
                Margin = new Padding(0, -5, 0, 0),
                UseVisualStyleBackColor = true
            };
            // Picking a file writes to the text box, and the binding then pushes the text into the
            // holder.
            button.Click += (sender, args) => ShowBrowseForFileDialog(textBox);
            layoutPanel.Controls.Add(button, 1, 0);

            Controls.Add(layoutPanel);
        }

        /// <summary>
        /// Same layout as the single-file editor, but 120 pixels tall. The text box is multiline
        /// and 70 pixels high, and it scrolls vertically without wrapping.
        /// </summary>
        private void AddFilesBrowseControl(IExportMethodParameterDescriptor parameter, int row, int left, int top, int height)
        {
            var layoutPanel = new TableLayoutPanel();
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            layoutPanel.Left = left + 5;
            layoutPanel.Top = top;
            layoutPanel.Height = height;
            layoutPanel.Width = Width - layoutPanel.Left;

            var textBox = new TextBox
            {
                Width = layoutPanel.Width - 50,
                Margin = new Padding(0, 2, 0, 0),
                Multiline = true,
                WordWrap = false,
                Height = layoutPanel.Height - 50,
                ScrollBars = ScrollBars.Vertical
            };
            layoutPanel.Controls.Add(textBox, 0, 0);
            
            var val = new BindingValue();
            textBox.DataBindings.Add("Text", val, "Value", true, DataSourceUpdateMode.OnPropertyChanged);

            _values[parameter.Name] = val;

            var button = new Button
            {
                Text = "...",
                AutoSize = true,
                Size = new Size(30, 20),
                Margin = new Padding(0, -5, 0, 0),
                UseVisualStyleBackColor = true
            };
            // The chosen files are joined one per line, so the value becomes a newline-separated
            // list of paths.
            button.Click += (sender, args) => ShowBrowseForFilesDialog(textBox);
            layoutPanel.Controls.Add(button, 1, 0);

            Controls.Add(layoutPanel);
        }

        /// <summary>
        /// Starts with an empty string, so an untouched text field reports an empty string rather
        /// than null.
        /// </summary>
        private Control AddTextControl(IExportMethodParameterDescriptor parameter, int row, int left, int top)
        {
            var control = new TextBox
            {
                Width = 100,
                Top = top,
                Left = left + 5
            };
            Controls.Add(control);

            var val = new BindingValue { Value = string.Empty };
            control.DataBindings.Add("Text", val, "Value", true, DataSourceUpdateMode.OnPropertyChanged);

            _values[parameter.Name] = val;

            return control;
        }

        /// <summary>
        /// Allows the whole decimal range with two decimal places and starts at 16.0.
        /// </summary>
        private Control AddTimeSpanControl(IExportMethodParameterDescriptor parameter, int row, int left, int top)
        {
            var control = new NumericUpDown
            {
                Width = 100,
                Top = top,
                Left = left + 5,
                Maximum = decimal.MaxValue,
                Minimum = decimal.MinValue,
                DecimalPlaces = 2
            };
            Controls.Add(control);

            var val = new BindingValue { Value = 16.0m };
            control.DataBindings.Add("Value", val, "Value", true, DataSourceUpdateMode.OnPropertyChanged);

            _values[parameter.Name] = val;

            return control;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ExportParametersControl
            // 
            this.Name = "ExportParametersControl";
            this.Size = new System.Drawing.Size(470, 150);
            this.ResumeLayout(false);
        }

        private void ShowBrowseForFileDialog(TextBox textBox)
        {
            // If the dialog is cancelled, the text box and the value stay unchanged.
            var openFileDialog = new OpenFileDialog { Filter = "All files|*.*" };
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                textBox.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// As with the single-file dialog, a cancel leaves the current list as it is.
        /// </summary>
        private void ShowBrowseForFilesDialog(TextBox textBox)
        {
            var openFileDialog = new OpenFileDialog { Filter = "All files|*.*", Multiselect = true};
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                textBox.Text = string.Join(Environment.NewLine, openFileDialog.FileNames);
            }
        }
    }
}
