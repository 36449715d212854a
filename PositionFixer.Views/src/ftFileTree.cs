/*
 * Tree nodes for a file browser, each labelled with its entry's name and holding the FileInfo or
 * DirectoryInfo it was built from.
 */
using System.IO;
using System.Windows.Forms;

namespace PositionFixer.Views
{
    class FTFileNode : TreeNode
    {
        public FileInfo File { get; set; }

        /// <summary>
        /// The extension test is case-sensitive, so data.DAT gets image 1, not 2.
        /// </summary>
        public FTFileNode(FileInfo fi) : base(fi.Name)
        {
            // .dat and .idx files get image 2 and all other files image 1; directory nodes use 0.
            if (fi.Extension.Equals(".dat") || fi.Extension.Equals(".idx"))
                this.ImageIndex = 2;
            else
                this.ImageIndex = 1;
            File = fi;
        }
    }

    class FTDirectoryNode : TreeNode
    {
        public DirectoryInfo Directory { get; set; }

        /// <summary>
        /// The node text holds only the bare name, so the full path is available only through
        /// Directory.
        /// </summary>
        public FTDirectoryNode(DirectoryInfo di) : base(di.Name)
        {
            this.ImageIndex = 0;
            Directory = di;
        }

    }  
}
