namespace PositionFixer.Views.oxyplots
{
    using System.Windows.Forms;
    using global::Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;

    /// <summary>
    /// The frequency plot of one stream beside the base stream. Space maximizes, Escape closes.
    /// </summary>
    public class FrequencyForm : Form
    {
        public FrequencyForm(RelativeTimeReport rep, string stream)
        {
            this.ClientSize = new System.Drawing.Size(1045, 716);
            this.Text = "Frequency " + stream;
            var plot = new FrequencyPlot(rep, stream);
            this.Controls.Add(plot);
            // Controls[0] is the plot just added, the form's only control.
            this.Controls[0].Dock = DockStyle.Fill;
            // Keys are taken from the plot, which has the focus, rather than from the form.
            plot.UserKeyDown += this.OnUserKeyEvent;
        }

        private void OnUserKeyEvent(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Space:
                    // Space only maximizes; it never restores the window.
                    this.WindowState = FormWindowState.Maximized;
                    this.Invalidate();
                    break;

                case Keys.Escape: this.Close(); break;
            }
        }
    }
}
