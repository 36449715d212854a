/*
 * Builds a report tree for the recordings and shows text summaries beside it. CreateRecordingNode
 * makes a ReportNode per folder and adds a group for each report type it has. The groups are added
 * through Add, which also sets their icon. The MapNode is added last, and only when frames.xml
 * exists. Selecting a node runs Summary over its subtree; double-clicking a report node calls its
 * show method.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PositionFixer.Views.ReportNodes;

namespace PositionFixer.Views
{
    /// <summary>
    /// The frame-building reports of the recordings: one ReportNode per recording with the
    /// CrossCorr, Frequency, RelativeTimeSeries, SynchronizedMedia and Map nodes below it.
    /// Selecting a node shows the summaries under it, double-clicking a report opens its plot.
    /// </summary>
    public class ReportingView : Form
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Left, Width = 320, HideSelection = false };
        private readonly TextBox _summary = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9) };

        public ReportingView(List<string> recordingFolders)
        {
            Text = "Reports";
            ClientSize = new Size(960, 600);
            // Icons: 0 fine, 1 warning, 2 map.
            _tree.ImageList = new ImageList();
            // Each icon is a filled 10-pixel circle centred in a 16-pixel bitmap.
            foreach (var color in new[] { Color.Green, Color.Red, Color.Blue })
            {
                var bitmap = new Bitmap(16, 16);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.FillEllipse(new SolidBrush(color), 3, 3, 10, 10);
                }
                _tree.ImageList.Images.Add(bitmap);
            }

            foreach (var folder in recordingFolders)
            {
                _tree.Nodes.Add(CreateRecordingNode(new DirectoryInfo(folder)));
            }

            _tree.AfterSelect += (s, e) =>
            {
                // Without this, a selected node would show the tree's selected image instead of
                // its own icon.
                e.Node.SelectedImageIndex = e.Node.ImageIndex;
                _summary.Text = Summary(e.Node);
            };
            // Group nodes are not report nodes, so double-clicking one does nothing.
            _tree.NodeMouseDoubleClick += (s, e) => (e.Node as IReportNode)?.show();
            Controls.Add(_summary);
            // The summary box is added first and docked last, so it fills what the left-docked
            // tree leaves.
            Controls.Add(_tree);
        }

        private static TreeNode CreateRecordingNode(DirectoryInfo dir)
        {
            var node = new ReportNode(dir.FullName, dir);
            if (node.CrossCorr != null)
            {
                // The base stream and each shifted stream get one node: nulls are dropped, and a
                // base that is also a shift key is listed once.
                var streams = new[] { node.CrossCorr.Base }.Concat(node.CrossCorr.Shift.Keys).Where(x => x != null).Distinct();
                Add(node, "CrossCorr", streams.Select(x => (TreeNode)new CrossCorrNode(x, x, node.CrossCorr)));
            }

            if (node.RelTimeSeries != null)
            {
                // Frequency and RelativeTimeSeries both list the same stream keys, each with its
                // own node type.
                Add(node, "Frequency", node.RelTimeSeries.Time.Keys.Select(x => (TreeNode)new FrequencyNode(x, x, node.RelTimeSeries)));
                Add(node, "RelativeTimeSeries", node.RelTimeSeries.Time.Keys.Select(x => (TreeNode)new RelativeTimeSeriesNode(x, x, node.RelTimeSeries)));
            }

            if (node.SynchronizedMedia != null)
            {
                Add(node, "SynchronizedMedia", node.SynchronizedMedia.Combinations.Select(x => (TreeNode)new SynchronizedMediaNode(x, x, node.SynchronizedMedia)));
            }

            var frames = new FileInfo(Path.Combine(dir.FullName, "frames.xml"));
            if (frames.Exists)
            {
                node.Nodes.Add(new MapNode(frames));
            }
            return node;
        }

        private static void Add(TreeNode parent, string name, IEnumerable<TreeNode> children)
        {
            var group = new TreeNode(name);
            group.Nodes.AddRange(children.ToArray());
            // A group gets the warning icon when any child has index 1, else the fine one, never
            // the map icon.
            group.ImageIndex = group.Nodes.Cast<TreeNode>().Any(x => x.ImageIndex == 1) ? 1 : 0;
            parent.Nodes.Add(group);
        }

        private static string Summary(TreeNode node)
        {
            var sb = new StringBuilder();
            // Depth-first: each IReportNode adds its text and summary, and other nodes add only
            // their children's output.
            var report = node as IReportNode;
            if (report != null)
            {
                sb.AppendLine(node.Text);
                sb.AppendLine(report.summary);
            }
            foreach (TreeNode child in node.Nodes)
            {
                sb.Append(Summary(child));
            }
            return sb.ToString();
        }
    }
}
