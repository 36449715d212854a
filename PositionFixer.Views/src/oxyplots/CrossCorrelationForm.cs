namespace PositionFixer.Views.oxyplots
{
    using System.Windows.Forms;
    using global::Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
    using OxyPlot;
    using OxyPlot.Series;
    using OxyPlot.WindowsForms;

    /// <summary>
    /// The cross-correlation error of one stream against the base stream at each shift, with its
    /// best shift in the title, and the shift series. Escape closes.
    /// </summary>
    public class CrossCorrelationForm : Form
    {
        public CrossCorrelationForm(CrossCorrelationReport report, string stream)
        {
            this.ClientSize = new System.Drawing.Size(1045, 716);
            this.Text = "Cross-Correlation " + stream;
            var model = new PlotModel { Title = "Cross-Correlation " + stream + " against " + report.Base };
            int shift;
            // Only a stream with an entry in Shift gets its shift in the title.
            if (report.Shift.TryGetValue(stream, out shift))
            {
                model.Title += ", shift " + shift;
            }

            System.Collections.Generic.List<double> error;
            if (report.Error.TryGetValue(stream, out error))
            {
                var series = new LineSeries { Title = "error", MarkerSize = 2, MarkerType = MarkerType.Circle, MarkerStroke = OxyColors.OrangeRed };
                // The x value is the index into the error list, not a shift value.
                for (int i = 0; i != error.Count; ++i)
                {
                    series.Points.Add(new DataPoint(i, error[i]));
                }
                model.Series.Add(series);
            }

            var shifts = new LineSeries { Title = "shift series" };
            // Plotted on the same axes as the error, again by index.
            for (int i = 0; i != report.ShiftSeries.Count; ++i)
            {
                shifts.Points.Add(new DataPoint(i, report.ShiftSeries[i]));
            }
            model.Series.Add(shifts);

            var view = new PlotView { Dock = DockStyle.Fill, Model = model };
            // Listens on the plot view, which holds the focus.
            view.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) this.Close(); };
            this.Controls.Add(view);
        }
    }
}
