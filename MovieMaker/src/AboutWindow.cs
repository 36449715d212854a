/*
 * Builds a fixed-size About dialog entirely in code: a bold name label, a version label and an OK
 * button that closes it.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace MovieMaker
{
    /// <summary>
    /// Help → About and the logo: the program's name and version.
    /// </summary>
    public class AboutWindow : Form
    {
        public AboutWindow()
        {
            Text = "About MovieMaker";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 130);
            var name = new Label
            {
                Text = "Telviren MovieMaker",
                Font = new Font(Font.FontFamily, 14f, FontStyle.Bold),
                Bounds = new Rectangle(10, 10, 300, 30)
            };
            // The version shown is the one stamped on the running assembly, so it follows the
            // build without being edited here.
            var version = new Label
            {
                Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version,
                Bounds = new Rectangle(10, 45, 300, 20)
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(235, 92, 75, 28) };
            Controls.AddRange(new Control[] { name, version, ok });
            // One button serves as both accept and cancel button, so Enter and Esc each close the
            // dialog with OK.
            AcceptButton = CancelButton = ok;
        }
    }
}
