/*
 * Tree node that opens a map form for a frames file, uses image index 2 and has an empty summary.
 */
using System.IO;
using System.Windows.Forms;

namespace PositionFixer.Views.ReportNodes
{
    public class MapNode : TreeNode, IReportNode
    {
    private FileInfo _frames;

        public MapNode(FileInfo frames) : base("Map")
        {
            _frames = frames;
            ImageIndex = 2;
        }

        public void show()
        {
            var form = new map.GenericMap(_frames);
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
