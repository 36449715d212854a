/*
 * Tree node that checks the sample rate of a stream, and of the report's base stream, in a
 * relative time report. InspectFrequencies turns consecutive timestamps into one frequency per
 * interval. GenerateSummary then flags every frequency above 60 and writes either a removal
 * command or a short notice per stream. The constructor must collect frequencies before building
 * the summary, since the summary reads them, and it sets the warning icon from the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;
using PositionFixer.Views.oxyplots;

namespace PositionFixer.Views.ReportNodes
{
    class FrequencyNode : TreeNode, IReportNode
    {
        public string Stream { get; set; }
        public RelativeTimeReport CC { get; set; }
        /// <summary>
        /// Maps a stream key to its frequencies, one per gap between neighbouring timestamps, so
        /// each list is one shorter than the stream's entries.
        /// </summary>
        private Dictionary<string, List<double>> _frequencies = new Dictionary<string, List<double>>();
        private bool _violations = false;
        private string _summary; 

        public FrequencyNode(string name, string stream, RelativeTimeReport cc) : base(name)
        {
            this.Stream = stream;
            this.CC = cc;
            _summary = "";
            InspectFrequencies(stream);
            // cc must not be null. The base stream is inspected once when it is the stream.
            if (stream != cc.Base)
            {
                InspectFrequencies(cc.Base);
            }
            GenerateSummary();
            ImageIndex = _violations ? 1 : 0;
        }

        private void GenerateSummary()
        {
            StringBuilder sb = new StringBuilder("");
            foreach(var item in _frequencies)
            {
                // Pairs each frequency with its position so the violating positions can be written
                // out.
                var violations = item.Value.Select((x, i) => new KeyValuePair<double, int>(x, i))
                    .Where(x => x.Key > 60).ToList();
                sb.Append("In ");
                sb.Append(item.Key);
                sb.Append(" there where ");
                sb.Append(violations.Count);
                sb.AppendLine(" frequencies that had a frequency higher than 60 fps.");
                if (violations.Any())
                {
                    // If there are extensive violations of the 60 FPS there is no reason to add entries. 
                    // instead open the freq-curve and make adaptions.
                    _violations = true;
                    // Fewer than 10 violations are written as a command line; 10 or more only get
                    // a notice.
                    if (violations.Count < 10)
                    {
                        sb.AppendLine("append the following line to remove the high frequencies.");
                        sb.Append("sequence-remove-entry ");
                        sb.Append(item.Key);
                        foreach (var v in violations)
                        {
                            sb.Append(" ");
                            // Frequency i comes from timestamps i and i+1, so i+1 names the later
                            // entry of the pair; e.g. a violation at index 4 writes 5.
                            sb.Append(v.Value + 1);
                        }
                        sb.AppendLine("");
                    }
                    else
                    {
                        sb.AppendLine("There have been to many Frequency violations.");
                    }
                }
            }
            _summary = sb.ToString();
        }

        private void InspectFrequencies(string key)
        {
            var list = new List<double>();
            var filtered = CC.Time.Where(x => x.Key == key);
            // A key without exactly one match still gets an empty list, which leads to a summary
            // with zero violations.
            if (filtered.Count() == 1)
            {
                var reference = filtered.ElementAt(0).Value;
                for (int i = 1; i < reference.Count; ++i)
                {
                    // e.g. Item2 values 1000 and 1040 give a difference of 0.04 and a frequency of
                    // 25.
                    var diff = (reference[i].Item2 - reference[i - 1].Item2) / 1000;
                    // A zero or negative step gets frequency 100, which is above the 60 limit and
                    // so always counts as a violation.
                    var freq = diff <= 0 ? 100 : 1 / diff;
                    list.Add(freq);
                }
            }
            // Add throws on a repeated key, which the constructor avoids by skipping the base
            // stream when it is already the inspected stream.
            _frequencies.Add(key, list);
        }

        public void show()
        {
            var form = new FrequencyForm(this.CC, this.Stream);
            form.Show();
        }

        public string summary
        {
            get
            {
                return _summary;
            }
        }

        private class FreqViolations
        {
            public double freq { get; set; }
            public int index { get; set; }
        }
    }
}
