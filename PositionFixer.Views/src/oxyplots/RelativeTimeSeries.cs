/*
 * Form that hosts a RelativeTimeSeriesPlot filling its client area. It listens to the plot's
 * forwarded key presses: Space maximizes the window and Escape closes it.
 */
namespace PositionFixer.Views.oxyplots
{
    using System.Windows.Forms;
    using global::Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
    public partial class RelativeTimeSeries : Form
    {
        public RelativeTimeSeries()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Keys other than Space and Escape are ignored.
        /// </summary>
        private void OnUserKeyEvent(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Space:
                    this.WindowState = FormWindowState.Maximized;
                    this.Invalidate();
                    break;

                case Keys.Escape: this.Close(); break;
                
            }
        }

        public RelativeTimeSeries(RelativeTimeReport rep, string stream) : this()
        {
            RelativeTimeSeriesPlot plot = new RelativeTimeSeriesPlot(rep, stream);

            this.Controls.Add(plot);
            // Controls[0] is the plot, because it is the only control added to the form.
            this.Controls[0].Dock = DockStyle.Fill;

            plot.UserKeyDown += this.OnUserKeyEvent;

        }

    }
}
