/*
 * Tree node pairing a relative time report with one stream. show opens a RelativeTimeSeries plot
 * for them, the node always uses image index 0 and its summary is empty.
 */
using System.Windows.Forms;
using Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
using PositionFixer.Views.oxyplots;

namespace PositionFixer.Views.ReportNodes
{
    class RelativeTimeSeriesNode : TreeNode, IReportNode
    {
        public string Stream { get; set; }
        public RelativeTimeReport CC { get; set; }

        public RelativeTimeSeriesNode(string name, string stream, RelativeTimeReport cc) : base(name) {
            ImageIndex = 0;
            this.Stream = stream;
            this.CC = cc;
        }

        public void show()
        {
            var form = new RelativeTimeSeries(this.CC, this.Stream);
            form.Show();
        }

        public string summary
        {
            get
            {
                return "";
            }
        }
    }
}
