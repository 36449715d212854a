/*
 * Tree node for one stream of a cross-correlation report. It picks a warning icon when that
 * stream's shift is above 3 in absolute value and builds a text summary up front. show opens a
 * plot form for the report and stream.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
using PositionFixer.Views.oxyplots;

namespace PositionFixer.Views.ReportNodes
{
    class CrossCorrNode : TreeNode, IReportNode
    {
        public string Stream { get; set; }
        public CrossCorrelationReport CC { get; set; }
        private string _summary = "";

        public CrossCorrNode(string name, string stream, CrossCorrelationReport cc) : base(name) {
            this.Stream = stream;
            this.CC = cc;
            // If the stream has no entry in Shift, the icon index keeps its default.
            if (cc != null && cc.Shift != null && cc.Shift.ContainsKey(stream))
            {
                ImageIndex = Math.Abs(cc.Shift[stream]) > 3 ? 1 : 0;
            }

            if (cc != null && cc.Shift != null)
            {
                var sb = new StringBuilder();
                // Filtering by key yields the stream's single shift or nothing, so the shift line
                // is written only when present; e.g. Shift {"cam": -5} with stream cam gives
                // "shift cam by -5".
                var list = cc.Shift.Where(x => x.Key == Stream).ToList();
                // if this is the base stream mentioned a line break
                if (cc.Base != null && cc.Base.Equals(stream))
                {
                    sb.AppendLine("Shift Confidence " + cc.MeanSquaredError_LinBeginEnd);
                    sb.AppendLine("");
                }
                if (list.Count() == 1)
                {
                    sb.Append("shift " + list[0].Key + " by " + list[0].Value);
                }
                sb.AppendLine("");
                _summary = sb.ToString();
            }
        }

        public void show()
        {
            var form = new CrossCorrelationForm(this.CC, this.Stream);
            form.Show();
        }

        public string summary
        {
            get
            {
                return _summary;
            }
        }
    }
}
