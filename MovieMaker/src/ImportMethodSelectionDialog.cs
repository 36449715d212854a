/*
 * Shows the given import methods in a list by their Name and lets the user pick one; after OK,
 * SelectedMethod returns the chosen object itself.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Telviren.Interfaces;

namespace MovieMaker
{
    /// <summary>
    /// File → Import Data…: lists the import plug-ins' methods by name; OK returns the chosen one.
    /// </summary>
    public class ImportMethodSelectionDialog : Form
    {
        private readonly ListBox _methods = new ListBox();
        private readonly Button _ok = new Button();
        private readonly Button _cancel = new Button();

        public ImportMethodSelectionDialog(List<IImportMethod> methods)
        {
            Text = "Import Data";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(320, 240);

            _methods.SetBounds(10, 10, 300, 180);
            _methods.DisplayMember = "Name";
            foreach (var method in methods)
            {
                _methods.Items.Add(method);
            }
            // Preselecting the first entry means OK returns a method without a click; with an
            // empty list nothing is selected and SelectedMethod is null.
            if (methods.Count > 0)
            {
                _methods.SelectedIndex = 0;
            }
            // Setting DialogResult on a modal form closes it, so a double-click on an entry acts
            // like OK; a double-click with nothing selected does nothing.
            _methods.DoubleClick += (s, e) => { if (SelectedMethod != null) DialogResult = DialogResult.OK; };

            _ok.Text = "OK";
            _ok.SetBounds(154, 200, 75, 28);
            _ok.DialogResult = DialogResult.OK;
            _cancel.Text = "Cancel";
            _cancel.SetBounds(235, 200, 75, 28);
            _cancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { _methods, _ok, _cancel });
            AcceptButton = _ok;
            CancelButton = _cancel;
        }

        public IImportMethod SelectedMethod
        {
            // Null when nothing is selected.
            get { return _methods.SelectedItem as IImportMethod; }
        }
    }
}
