/*
 * A fixed-size dialog: subclasses fill a two-column table of label and field rows through
 * AddField. Below the table sits a bar with OK and Cancel, which close the dialog with their
 * DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// A small dialog of labelled fields with OK and Cancel, the base of the map tab's dialogs.
    /// </summary>
    public class PropertiesDialog : Form
    {
        private readonly TableLayoutPanel _fields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };

        public PropertiesDialog(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 160);
            // The label column is as wide as its widest label, and the field column takes the
            // rest.
            _fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            // With right-to-left flow, Cancel is added first and sits at the right edge, with OK
            // to its left.
            buttons.Controls.AddRange(new Control[] { cancelButton, okButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // The fill table is added before the bottom bar because docking lays out the
            // last-added control first. The bar keeps its 36 pixels and the table fills the rest.
            Controls.Add(_fields);
            Controls.Add(buttons);
        }

        protected void AddField(string label, Control control)
        {
            // Anchored on both sides, each field stretches across its cell.
            control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _fields.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            _fields.Controls.Add(control);
        }
    }
}
