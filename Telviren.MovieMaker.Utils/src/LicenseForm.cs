using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Telviren.MovieMaker.Utils
{
    /// <summary>
    /// Tells why no valid license was found and shows this computer's machine key. Choosing a
    /// license file copies it into the license folder and closes with Retry, so that the check
    /// runs again.
    /// </summary>
    public class LicenseForm : Form
    {
        public LicenseForm(string message)
        {
            Text = "MovieMaker license";
            ClientSize = new Size(480, 220);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;

            var messageLabel = new Label { Text = message, Location = new Point(12, 12), Size = new Size(456, 100) };
            var keyLabel = new Label { Text = "Machine key:", Location = new Point(12, 120), AutoSize = true };
            var keyTextBox = new TextBox { Text = LicenseReader.MachineKey, ReadOnly = true, Location = new Point(12, 140), Size = new Size(456, 20) };
            var loadButton = new Button { Text = "Load license file...", Location = new Point(236, 180), Size = new Size(140, 26) };
            var closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(388, 180), Size = new Size(80, 26) };
            loadButton.Click += loadButton_Click;
            CancelButton = closeButton;
            Controls.AddRange(new Control[] { messageLabel, keyLabel, keyTextBox, loadButton, closeButton });
        }

        /// <summary>
        /// Path of the license file that the user chose, copied into the license folder.
        /// </summary>
        public string NewLicenseFilePath { get; private set; }

        private void loadButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "License files (*.lic)|*.lic|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                Directory.CreateDirectory(License.LicenseDirectory);
                NewLicenseFilePath = Path.Combine(License.LicenseDirectory, Path.ChangeExtension(Path.GetFileName(dialog.FileName), ".lic"));
                if (!Path.GetFullPath(dialog.FileName).Equals(Path.GetFullPath(NewLicenseFilePath), StringComparison.OrdinalIgnoreCase))
                {
                    File.Copy(dialog.FileName, NewLicenseFilePath, true);
                }
                DialogResult = DialogResult.Retry;
            }
        }
    }
}
