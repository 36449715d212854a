/*
 * Tree node for one key of a synchronized media report. show opens a form for the report and key.
 * summary builds a table on first access and caches it. For each signal, the table lists the
 * entries under this key with their count, first and last value and the difference between them.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
using PositionFixer.Views.oxyplots;

namespace PositionFixer.Views.ReportNodes
{
    class SynchronizedMediaNode : TreeNode, IReportNode
    {
        private string _summary;
        public string Key { get; set; }
        public SynchronizedMediaReport SRM { get; set; }

        public SynchronizedMediaNode(string name, string key, SynchronizedMediaReport srm) : base(name)
        {
            this.ImageIndex = 0;
            this.Key = key;
            this.SRM = srm;
        }

        public void show()
        {
            var form = new SynchronizedMediaForm(this.SRM, this.Key);
            form.Show();
        }

        public string summary
        {
            get
            {
                // _summary stays null until first read, so the table reflects the report at that
                // moment and is not rebuilt afterwards.
                if (_summary == null)
                {
                    BuildSummary();
                }
                return _summary;
            }
        }

        private void BuildSummary()
        {
            var sb = new StringBuilder("\n");
            sb.AppendLine("Synchronized-Media-Report: " + Key);
            sb.AppendLine("Signal    Entries    First    Last    Difference");
            foreach (var item in SRM.Times)
            {
                var times = item.Value[this.Key];
                sb.Append(item.Key + "   ");
                sb.Append(times.Count);
                // first
                if (times.Count > 0)
                {
                    sb.Append("   " + times.First().ToString());
                    sb.Append("   " + times.Last());
                    // e.g. a first value of 10 and a last value of 12.5 give 2.5.
                    sb.Append("   " + (times.Last() - times[0]));
                }
                else
                {
                    // Empty lists keep the column layout, with X in place of first, last and
                    // difference.
                    sb.Append("     X     X     X");
                }
                sb.AppendLine("");
            }
            sb.AppendLine("");
            _summary = sb.ToString();
        }
    }
}
