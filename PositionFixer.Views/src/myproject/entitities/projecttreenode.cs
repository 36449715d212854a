/*
 * A tree node that carries the DirectoryQuery it stands for and picks its icon by whether
 * recordings can be stored in it.
 */
using Newtonsoft.Json;
using System.Windows.Forms;

namespace PositionFixer.Views.myproject.entitities
{
    public class ProjectTreeNode : TreeNode
    {
        private bool _canStoreRecordings;
        public bool CanStoreRecordings
        {
            get
            {
                return _canStoreRecordings;
            }
            set
            {
                _canStoreRecordings = value;
                // The setter keeps Image and ImageIndex in step. The enum's numeric value is used
                // as the index into the owning TreeView's image list.
                Image = _canStoreRecordings ? ImageType.Directory : ImageType.HdDirectory;
                ImageIndex = (int)Image;
            }
        }

        /// <summary>
        /// attached listing
        /// </summary>
        public DirectoryQuery Directory { get; set; }

        /// <summary>
        /// Gets current type of image
        /// </summary>
        public ImageType Image { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="p"></param>
        public ProjectTreeNode(string p)
        {
            Text = p;
            this.Name = p;
            // Going through the setter gives a new node the HdDirectory icon and a matching
            // ImageIndex.
            this.CanStoreRecordings = false;
        }
    }
}
