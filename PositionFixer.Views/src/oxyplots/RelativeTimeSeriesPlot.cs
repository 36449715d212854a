/*
 * Charts raw (Item1, Item2) pairs from a RelativeTimeReport as OxyPlot line series. The series for
 * the chosen key is added first and the one for report.Base second, both into one PlotModel. A
 * docked PlotView is created only after both series exist. Key presses on the control itself or on
 * the view are re-raised through UserKeyDown, so a hosting form can handle them.
 */
namespace PositionFixer.Views.oxyplots
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using global::Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
    using OxyPlot;
    using OxyPlot.Series;
    using OxyPlot.WindowsForms;
    public partial class RelativeTimeSeriesPlot : UserControl
    {
        public event KeyEventHandler UserKeyDown;

        private PlotModel _plotModel = new PlotModel { Title = "Relative Time-Series" };

        public RelativeTimeSeriesPlot()
        {
            this.InitializeComponent();
            this.KeyDown += this.OnUser_KeyDown;
        }

        private void OnUser_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.UserKeyDown != null)
                this.UserKeyDown(this, e);
        }

        private void AddSeries(string key, RelativeTimeReport report)
        {
            var data =
                from x in report.Time
                where x.Key == key
                select x;

            // Every entry whose Key matches becomes its own series, and every series carries the
            // same title, key.
            foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<System.Tuple<int, double>>> item in data)
            {
                var series = new LineSeries
                {
                    MarkerSize = 2,
                    MarkerStroke = OxyColors.OrangeRed,
                    MarkerType = MarkerType.Circle,
                    Title = key,
                };

                var set = item.Value;
                // An empty list still adds a series, just one with no points.
                for (int i = 0; i != set.Count(); ++i)
                {
                    series.Points.Add(new DataPoint(set[i].Item1, set[i].Item2));
                }

                this._plotModel.Series.Add(series);
            }
            
        }

        public RelativeTimeSeriesPlot(RelativeTimeReport report, string key) : this()
        {
            this.AddSeries(key, report);

            // When key equals report.Base, this adds a second, identical series.
            this.AddSeries(report.Base, report);
            

            PlotView view = new PlotView();
            this.Controls.Add(view);
            // Controls[0] is the view, since nothing else is added to this control.
            this.Controls[0].Dock = DockStyle.Fill;
            
            view.Model = this._plotModel;
            view.KeyDown += this.OnUser_KeyDown;
            
        }
    }
}
