/*
 * Charts, for one RelativeTimeReport, how fast entries arrive. The lists stored under the chosen
 * key and under report.Base each become one line series in a single shared PlotModel. Each point
 * is the reciprocal of the gap between successive Item2 values, after that gap is divided by 1000.
 * Key presses on the control or on its docked PlotView are re-raised through UserKeyDown.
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
    public partial class FrequencyPlot : UserControl
    {
        public event KeyEventHandler UserKeyDown;

        private PlotModel _plotModel = new PlotModel { Title = "Frequency Plot" };

        /// <summary>
        /// Collects every rate computed, across all series, in the order they were added.
        /// </summary>
        private System.Collections.Generic.List<double> _frequencies = new System.Collections.Generic.List<double>();
        public FrequencyPlot()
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
                // Starts at 1 because each rate needs the previous entry, so a list with fewer
                // than two entries yields an empty series.
                for (int i = 1; i < set.Count(); ++i)
                {
                    // For example, Item2 values 40 then 60 give a gap of 0.02 and a rate of 50. A
                    // zero or negative gap is plotted as 100 instead.
                    var deltaTime = (set[i].Item2 - set[i-1].Item2) / (1000);
                    var freq = (deltaTime <= 0) ? 100 : 1 / deltaTime;

                    this._frequencies.Add(freq);

                    series.Points.Add(new DataPoint(set[i].Item1, freq));
                }

                this._plotModel.Series.Add(series);
            }
            
        }

        public FrequencyPlot(RelativeTimeReport report, string key) : this()
        {
            this.AddSeries(key, report);

            // If key equals report.Base, this adds the same data a second time as a duplicate
            // series.
            this.AddSeries(report.Base, report);


            PlotView view = new PlotView();
            this.Controls.Add(view);
            this.Controls[0].Dock = DockStyle.Fill;
            
            view.Model = this._plotModel;
            // The PlotView usually holds focus, so its key presses are forwarded as well.
            view.KeyDown += this.OnUser_KeyDown;
            
        }
    }
}
