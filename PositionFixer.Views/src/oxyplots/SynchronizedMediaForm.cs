/*
 * Form that hosts a SynchronizedMediaPlot docked to fill it. It reacts to the plot's forwarded key
 * presses: Space maximizes the window and Escape closes it.
 */
namespace PositionFixer.Views.oxyplots
{
    using System.Windows.Forms;
    using global::Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
    public partial class SynchronizedMediaForm : Form
    {
        public SynchronizedMediaForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Other keys pass through without effect.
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

         
        public SynchronizedMediaForm(SynchronizedMediaReport rep, string key) : this()
        {
            SynchronizedMediaPlot plot = new SynchronizedMediaPlot(rep, key);

            this.Controls.Add(plot);
            // The plot is the only child control, so it sits at index 0.
            this.Controls[0].Dock = DockStyle.Fill;

            plot.UserKeyDown += this.OnUserKeyEvent;

        }

    }
}
