/*
 * Collects the pixel size of an equirectangular panorama and the PNG file to save it to. The
 * caller shows it as a modal dialog and, after Save, reads getImageSize and fileName. The path is
 * typed in or filled through the browse save dialog, and Save stays disabled while that box is
 * empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MovieMaker
{
    /// <summary>
    /// "Save equirectangular image": the size of the panorama and the file it is saved to (PNG).
    /// </summary>
    public class EquiRectangularForm : Form
    {
        /// <summary>
        /// The ranges cap the panorama at 16384 by 8192 pixels; the defaults 4096 by 2048 keep the
        /// 2:1 ratio of an equirectangular image.
        /// </summary>
        private readonly NumericUpDown _width = new NumericUpDown { Minimum = 16, Maximum = 16384, Value = 4096 };
        private readonly NumericUpDown _height = new NumericUpDown { Minimum = 16, Maximum = 8192, Value = 2048 };
        private readonly TextBox _file = new TextBox();
        private readonly Button _ok = new Button { Text = "Save", DialogResult = DialogResult.OK };

        public EquiRectangularForm()
        {
            Text = "Save equirectangular image";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 140);

            Controls.Add(new Label { Text = "Width", Bounds = new Rectangle(10, 13, 60, 20) });
            _width.SetBounds(75, 10, 90, 23);
            Controls.Add(new Label { Text = "Height", Bounds = new Rectangle(180, 13, 60, 20) });
            _height.SetBounds(245, 10, 90, 23);
            Controls.Add(new Label { Text = "File", Bounds = new Rectangle(10, 48, 60, 20) });
            _file.SetBounds(75, 45, 275, 23);
            var browse = new Button { Text = "...", Bounds = new Rectangle(355, 44, 35, 25) };
            browse.Click += (s, e) => Browse();
            _ok.SetBounds(230, 100, 75, 28);
            _ok.Enabled = false;
            // Save becomes usable only once the path text is non-empty; the text itself is not
            // checked any further.
            _file.TextChanged += (s, e) => _ok.Enabled = _file.Text.Length > 0;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(315, 100, 75, 28) };
            Controls.AddRange(new Control[] { _width, _height, _file, browse, _ok, cancel });
            AcceptButton = _ok;
            CancelButton = cancel;
        }

        public Size getImageSize()
        {
            // The decimal control values convert to whole pixels, within the ranges set on the
            // fields, e.g. 4096 by 2048 by default.
            return new Size((int)_width.Value, (int)_height.Value);
        }

        public string fileName()
        {
            return _file.Text;
        }

        private void Browse()
        {
            // DefaultExt makes the dialog append .png when the user types a name without an
            // extension.
            using (var dialog = new SaveFileDialog { Filter = "PNG image (*.png)|*.png", DefaultExt = "png" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _file.Text = dialog.FileName;
                }
            }
        }
    }
}
