/*
 * Builds a tree node for one recording directory by loading up to three JSON reports from its
 * reports subfolder and picking an icon from them. Each report file is read only if it exists, and
 * the loaded reports stay on the node's properties for later use. A warning score grows from large
 * cross-correlation shifts and from mismatched entry counts in the synchronized media report. At
 * the end that score becomes image index 0 or 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telviren.SDK.Data.FileFormat.Reporting.Multiplexing;

namespace PositionFixer.Views
{
    class ReportNode : TreeNode
    {
        /// <summary>
        /// _base is the directory passed in, and _reports is its reports subfolder, from which
        /// every report path is built.
        /// </summary>
        DirectoryInfo
            _reports,
            _base;

        public CrossCorrelationReport CrossCorr { get; set; }
        public RelativeTimeReport RelTimeSeries { get; set; }
        public SynchronizedMediaReport SynchronizedMedia { get; set; }

        public DirectoryInfo Directory
        {
            get
            {
                return _base;
            }
        }

        public ReportNode(string key, DirectoryInfo dir) : base(key) 
        {
            var warning = 0;
            this.ImageIndex = 0;
            _base = dir;
            _reports = new DirectoryInfo(Path.Combine(_base.FullName, @"reports"));
            var file = new FileInfo(Path.Combine(_reports.FullName, @"crosscorrelation.json"));
            if (file.Exists)
            {
                this.CrossCorr = CrossCorrelationReport.Deserialize(file);
                if (CrossCorr != null)
                {
                    // Any shift whose absolute value is above 3 sets warning to 1; e.g. shifts 2
                    // and -4 give 1.
                    warning = CrossCorr.Shift.Select(x => Math.Abs(x.Value)).Any(x => x > 3) ? 1 : 0;
                }
            }
            file = new FileInfo(Path.Combine(_reports.FullName, @"relativetimeseries.json"));
            if (file.Exists)
            {
                RelTimeSeries = RelativeTimeReport.Deserialize(file);
            }
            file = new FileInfo(Path.Combine(_reports.FullName, @"synchronizedmedia.json"));
            if (file.Exists)
            {
                SynchronizedMedia = SynchronizedMediaReport.Deserialize(file);
                if (SynchronizedMedia != null && SynchronizedMedia.Times != null){
                    var times = SynchronizedMedia.Times;
                    // With a single media entry there is nothing to compare against, so the check
                    // is skipped.
                    if (times.Count > 1){
                        try
                        {
                            // The entry count of the first signal of the first media is the
                            // reference, and each signal anywhere with a different count adds one
                            // to warning.
                            var count = times.First().Value.First().Value.Count;
                            foreach (var media in times)
                            {
                                foreach (var sig in media.Value)
                                {
                                    if (sig.Value.Count != count)
                                        warning++;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        // Any exception while comparing, such as First on an empty collection,
                        // forces the warning state.
                        warning = 2;
                        }
                    }
                }
            }
            // Counting mismatches can push warning above 1, so every such value maps to icon 1.
            if (warning > 1)
            {
                ImageIndex = 1;
            }
            else
            {
                ImageIndex = warning;
            }
        }
    }
}
