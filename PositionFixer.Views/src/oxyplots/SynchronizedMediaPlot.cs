/*
 * Plots, for each entry in a SynchronizedMediaReport's Times, the ulong list stored under one
 * shared key. Each entry gives one line series titled with the entry's own key, with x as the
 * position in the list. An entry that lacks the key, or any other failure while building its
 * series, is skipped silently. The chart title gets the key appended, and key presses are
 * re-raised through UserKeyDown.
 */
namespace PositionFixer.Views.oxyplots
{
    using System.Linq;
    using System.Windows.Forms;
    using global::Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
    using OxyPlot;
    using OxyPlot.Series;
    using OxyPlot.WindowsForms;
    public partial class SynchronizedMediaPlot : UserControl
    {
        public event KeyEventHandler UserKeyDown;

        private PlotModel _plotModel = new PlotModel { Title = "Time-Series" };

        public SynchronizedMediaPlot()
        {
            this.InitializeComponent();
            this.KeyDown += this.OnUser_KeyDown;
        }

        private void OnUser_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.UserKeyDown != null)
                this.UserKeyDown(this, e);
        }

        private void AddSeries(string label, string key, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<ulong>> times)
        {
            try
            {
                // A missing key throws here, and the catch below discards that exception, so the
                // entry contributes no series.
                this.AddSeries(label, times[key]);
            }
            catch (System.Exception)
            {
            }
            
        }

        private void AddSeries(string key, System.Collections.Generic.List<ulong> values)
        {
            var series = new LineSeries
            {
                MarkerSize = 2,
                MarkerStroke = OxyColors.OrangeRed,
                MarkerType = MarkerType.Circle,
                Title = key,
            };

            for (int i = 0; i != values.Count(); ++i)
            {
                // X is the index, not a time. Y converts the ulong to double, so values above 2^53
                // lose precision.
                series.Points.Add(new DataPoint(i, values[i]));
            }

            this._plotModel.Series.Add(series);
        }

        public SynchronizedMediaPlot(SynchronizedMediaReport report, string key) : this()
        {
            foreach (var item in report.Times)
            {
                this.AddSeries(item.Key, key, item.Value);
            }


            PlotView view = new PlotView();
            this.Controls.Add(view);
            this.Controls[0].Dock = DockStyle.Fill;
            
            view.Model = this._plotModel;
            view.KeyDown += this.OnUser_KeyDown;
            // The key is appended with no separator, so the key "A" gives the title
            // "Time-SeriesA".
            this._plotModel.Title += key;
        }
    }
}
