/*
 * Shows every folder and file below the recording folders as a checkable tree and copies the
 * checked part elsewhere. The constructor finds the common root, then builds one subtree per
 * recording with CreateNode. Copy runs CreateJob, whose Collect walks the whole tree to fill a Job
 * rooted at that folder, and hands the Job the chosen target. The folder list needs at least one
 * entry, since the root search starts from the first folder's parent.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PositionFixer.Views
{
    /// <summary>
    /// The recordings' files and folders as a tree with check boxes. Copy asks for a target
    /// folder and copies the checked ones below it, keeping their paths relative to the folder
    /// that holds the recordings.
    /// </summary>
    public class FileTransfer : Form
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true };
        private readonly DirectoryInfo _root;

        public FileTransfer(List<string> recordingFolders)
        {
            Text = "File Transfer";
            ClientSize = new System.Drawing.Size(500, 600);
            // Images are added in this order, giving folder index 0, text 1 and accept 2.
            _tree.ImageList = new ImageList();
            _tree.ImageList.Images.Add(Resource1.folder);
            _tree.ImageList.Images.Add(Resource1.text);
            _tree.ImageList.Images.Add(Resource1.accept);
            // The deepest folder that holds every recording.
            var parents = recordingFolders.Select(x => new DirectoryInfo(x).Parent.FullName).ToList();
            var root = parents[0];
            // Appending one separator keeps C:\rec from counting as the parent of C:\rec2, and
            // trimming first keeps a drive root from getting two. Example: parents C:\rec\a and
            // C:\rec\b start the root at C:\rec\a, which fails for the second parent, so it moves
            // up to C:\rec and stops.
            while (parents.Any(x => x != root && !x.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)))
            {
                root = Path.GetDirectoryName(root);
            }
            _root = new DirectoryInfo(root);

            foreach (var folder in recordingFolders)
            {
                _tree.Nodes.Add(CreateNode(new DirectoryInfo(folder)));
            }
            // Setting a child's Checked raises AfterCheck again for that child, so a check or
            // uncheck runs down the whole subtree.
            _tree.AfterCheck += (s, e) =>
            {
                foreach (TreeNode child in e.Node.Nodes)
                {
                    child.Checked = e.Node.Checked;
                }
            };

            var copy = new Button { Text = "Copy to...", Dock = DockStyle.Bottom };
            copy.Click += (s, e) => CopyTo();
            // The filling tree is added before the docked button, so the button takes its strip
            // first and the tree fills the rest.
            Controls.Add(_tree);
            Controls.Add(copy);
        }

        private static TreeNode CreateNode(DirectoryInfo dir)
        {
            var node = new FTDirectoryNode(dir);
            // The whole folder tree is read at once, subfolders listed before files.
            node.Nodes.AddRange(dir.GetDirectories().Select(x => CreateNode(x)).ToArray());
            node.Nodes.AddRange(dir.GetFiles().Select(x => (TreeNode)new FTFileNode(x)).ToArray());
            return node;
        }

        /// <summary>
        /// The job of the checked folders and files.
        /// </summary>
        private Job CreateJob()
        {
            var job = new Job(_root);
            Collect(_tree.Nodes, job);
            return job;
        }

        private static void Collect(TreeNodeCollection nodes, Job job)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Checked && node is FTDirectoryNode)
                {
                    job.Directories.Add(((FTDirectoryNode)node).Directory);
                }
                if (node.Checked && node is FTFileNode)
                {
                    // A file's folder comes along, so that it exists in the target.
                    var file = ((FTFileNode)node).File;
                    job.Files.Add(file);
                    if (!job.Directories.Any(x => x.FullName == file.DirectoryName))
                    {
                        job.Directories.Add(file.Directory);
                    }
                }
                // Every node is visited, checked or not, so a checked file below an unchecked
                // folder is still collected.
                Collect(node.Nodes, job);
            }
        }

        private void CopyTo()
        {
            using (var dlg = new FolderBrowserDialog())
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The job is built only after a target is chosen, from the check boxes as they
                    // are then; the message counts the collected files.
                    var job = CreateJob();
                    job.Process(new DirectoryInfo(dlg.SelectedPath));
                    MessageBox.Show(this, job.Files.Count + " files copied to " + dlg.SelectedPath, Text);
                }
            }
        }
    }
}
