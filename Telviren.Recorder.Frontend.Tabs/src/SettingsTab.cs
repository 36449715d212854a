/*
 * Lets the user set the recording name and pick a recording directory for each recording location
 * reported by the recorder client. A refresh tags a component-instance request with a fresh Guid,
 * asks each returned instance for its property values, and groups instances that share a
 * RecordingLocationId under one toggle-style radio button. Checking a button lists the root
 * directories and walks the tree down toward that location, one asynchronous directory listing per
 * level, through OnListDirectoryContentsCompleted, FindBestMatchingNode and ExpandNode. Tree
 * selection and name edits recompute HasPendingChanges. CommitPendingChanges raises
 * NewRecordingLocationSelected and sends the new name to the client. Client callbacks that touch
 * controls re-post themselves to the UI thread with BeginInvoke before doing any work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Core;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.SDK.Recorder.Interfaces.Enumerations;
using Telviren.SDK.Recorder.Interfaces;
using Telviren.SDK.Recorder.Networking.EventArgs;
using Telviren.SDK.Recorder.Interfaces.EventArgs;

namespace Telviren.Recorder.Frontend.Tabs
{
    public class SettingsTab : UserControlView, IView
    {
        private SettingsTabPresenter _presenter;
        /// <summary>
        /// Token of the latest refresh round; each RefreshRecordingLocations replaces it, and
        /// replies whose Guid user state differs are dropped as belonging to an earlier round.
        /// </summary>
        private Guid _listRecordingComponentsRequestId;
        /// <summary>
        /// Raised by CommitPendingRecordingLocationChange with the checked button's component names
        /// and the selected directory's full path.
        /// </summary>
        public event EventHandler<NewRecordingLocationSelectedEventArgs> NewRecordingLocationSelected;
        /// <summary>
        /// Raised when a new-folder node's label edit ends with a non-empty name; the path is the
        /// parent folder's path combined with that name.
        /// </summary>
        public event EventHandler<CreateDirectoryEventArgs> CreateDirectory;
        /// <summary>
        /// Raised from the tree's context menu after the user confirms deletion.
        /// </summary>
        public event EventHandler<DeletePathEventArgs> DeletePathClick;
        /// <summary>
        /// Raised only when the HasPendingChanges value actually flips.
        /// </summary>
        public event EventHandler HasPendingChangesChanged;
        private bool _hasPendingChanges;

        private IContainer components = null;
        private GroupBox recordingLocationsPanel;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox groupBox2;
        private TreeView treeView1;
        private ImageList imageList1;
        private TableLayoutPanel tableLayoutPanel2;
        private FlowLayoutPanel flowLayoutPanel1;
        private GroupBox groupBox1;
        private TextBox recordingNameTextBox;
        private Label label1;

        public bool HasPendingChanges
        {
            get
            {
                return _hasPendingChanges;
            }
            private set
            {
                // Equality guard so that assigning the same value again raises no event.
                if (value != _hasPendingChanges)
                {
                    _hasPendingChanges = value;
                    if (HasPendingChangesChanged != null)
                    {
                        HasPendingChangesChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string RecordingName
        {
            get
            {
                return this.Get(x => x.recordingNameTextBox.Text);
            }
            set
            {
                // Control.Invoke runs the assignment synchronously on the UI thread, so the setter
                // can be called from any thread.
                Invoke(new Action(() => { this.recordingNameTextBox.Text = value; }));
            }
        }

        /// <summary>
        /// Holds the list reference it is given, so names added to that list later still show
        /// through ComponentNames.
        /// </summary>
        public class NewRecordingLocationSelectedEventArgs : EventArgs
        {
            public NewRecordingLocationSelectedEventArgs(List<string> componentNames, string path)
            {
                ComponentNames = componentNames;
                NewPath = path;
            }

            public IEnumerable<string> ComponentNames { get; private set; }
            public string NewPath { get; set; }
        }

        public SettingsTab()
        {
            InitializeComponent();
            // Hooked here so that expanding a folder still holding its placeholder child triggers
            // a lazy listing of its subfolders.
            treeView1.AfterExpand += treeView1_AfterExpand;
            Dock = DockStyle.Fill;
        }

        public SettingsTab(IApplication application, SettingsButtonBar buttonBar) : this()
        {
            // this() has already built the controls, so client events that arrive after these
            // subscriptions always find the tree and panel in place.
            Presenter = _presenter = new SettingsTabPresenter(this, application, buttonBar);
            this.Presenter.Application.RecorderClient.ListDirectoryContentsCompleted += OnListDirectoryContentsCompleted;
            this.Presenter.Application.RecorderClient.ListComponentInstancesCompleted += OnListComponentInstancedCompleted;
            this.Presenter.Application.RecorderClient.GetComponentPropertyValuesCompleted += OnGetComponentPropertyValuesCompleted;
        }

        private void OnGetComponentPropertyValuesCompleted(object sender, IGetComponentPropertyValuesCompletedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, IGetComponentPropertyValuesCompletedEventArgs>(OnGetComponentPropertyValuesCompleted), sender, e);
                return;
            }

            // Only Guid user states are screened; a reply with any other user state is processed
            // as current.
            if (e.UserState is Guid && (Guid)e.UserState != _listRecordingComponentsRequestId)
            {
                return;
            }

            // Only the first value of each property is used, and an entry counts only if its list
            // is non-empty and begins with a non-null value.
            List<object> recordingLocationIds = e.PropertyValues.FirstOrDefault(x => x.Key == "RecordingLocationId" && x.Value.Count > 0 && x.Value[0] != null).Value;
            List<object> recordingLocations = e.PropertyValues.FirstOrDefault(x => x.Key == "RecordingLocation" && x.Value.Count > 0 && x.Value[0] != null).Value;
            if (recordingLocationIds != null && recordingLocations != null && recordingLocationIds[0] != null && recordingLocations[0] != null)
            {
                var radioButton = GetOrCreateRadioButtonForRecordingLocation(recordingLocationIds[0].ToString(), recordingLocations[0].ToString());
                if (radioButton != null)
                {
                    radioButton.ComponentNames.Add(e.ComponentName);
                    // The label is rebuilt after every addition, so two components sharing a
                    // location read, for example, "D:\Rec (A, B)".
                    radioButton.Text = radioButton.ToString();
                }
            }
        }

        /// <summary>
        /// Buttons are keyed by RecordingLocationId, so components reporting the same id share one
        /// button. The first button created is checked and the panel stays hidden, since there is
        /// nothing to choose. A second button makes the panel visible.
        /// </summary>
        private RecordingLocationRadioButton GetOrCreateRadioButtonForRecordingLocation(string key, string path)
        {
            var existingButtons = flowLayoutPanel1.Controls.OfType<RecordingLocationRadioButton>().ToList();
            var radioButton = existingButtons.FirstOrDefault(x => x.RecordingLocationId == key);
            if (radioButton == null)
            {
                radioButton = new RecordingLocationRadioButton(key) { CurrentPath = path, Appearance = Appearance.Button, AutoSize = true, Padding = new Padding(10) };
                // Subscribed before the first button is checked below, so that check already loads
                // the tree for that location.
                radioButton.CheckedChanged += OnRecordingLocationCheckedChanged;
                flowLayoutPanel1.Controls.Add(radioButton);

                if (flowLayoutPanel1.Controls.OfType<RecordingLocationRadioButton>().Count() == 1)
                {
                    radioButton.Checked = true;
                    recordingLocationsPanel.Visible = false;
                }
                else
                {
                    recordingLocationsPanel.Visible = true;
                }
            }

            return radioButton;
        }

        private void OnRecordingLocationCheckedChanged(object sender, EventArgs e)
        {
            var radioButton = sender as RecordingLocationRadioButton;
            // CheckedChanged also fires on the button being unchecked; only the newly checked one
            // reloads the tree.
            if (radioButton != null && radioButton.Checked)
            {
                this.treeView1.Nodes.Clear();
                var path = radioButton.CurrentPath;
                // An empty path with a null ParentNode asks for the root entries; TargetPath makes
                // the completion handler keep expanding toward this location.
                Presenter.Application.RecorderClient.ListDirectoryContentsAsync("", new ListDirectoryUserState() { TargetPath = path, ParentNode = null });
            }
        }

        /// <summary>
        /// Each button stands for one recording location; ComponentNames collects every component
        /// reported against it.
        /// </summary>
        private class RecordingLocationRadioButton : RadioButton
        {
            public string RecordingLocationId { get; set; }
            public string CurrentPath { get; set; }

            public List<string> ComponentNames { get; private set; }

            public RecordingLocationRadioButton(string recordingLocationId)
            {
                this.RecordingLocationId = recordingLocationId;
                this.ComponentNames = new List<string>();
            }

            public override string ToString()
            {
                // Path comes first: CurrentPath "D:\Rec" with components ["A", "B"] formats as
                // "D:\Rec (A, B)".
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{1} ({0})", string.Join(", ", this.ComponentNames), this.CurrentPath);
            }
        }

        /// <summary>
        /// Touches no controls, so it needs no UI-thread hop; each instance gets a property request
        /// tagged with the current round's Guid.
        /// </summary>
        private void OnListComponentInstancedCompleted(object sender, IListComponentInstancesCompletedEventArgs e)
        {
            if (e.UserState is Guid && (Guid)e.UserState != _listRecordingComponentsRequestId)
            {
                return;
            }

            if (e.Result == null)
            {
                return;
            }

            foreach (var instance in e.Result)
            {
                Presenter.Application.RecorderClient.GetComponentPropertyValuesAsync(instance.Name, _listRecordingComponentsRequestId);
            }
        }


        /// <summary>
        /// The first population of the tab happens here, once the control is loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RefreshRecordingLocations();
        }

        public void DeleteNodeForPath(string path)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(DeleteNodeForPath), path);
                return;
            }

            // Gives the deepest loaded node on the way to the path. If the path itself is not
            // loaded, that is an ancestor, whose path differs, so nothing is removed.
            var node = FindBestMatchingNode(path);
            if (node.FullPath.Equals(path, StringComparison.OrdinalIgnoreCase))
            {
                node.Remove();
            }
        }

        public void RefreshRecordingLocations()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(RefreshRecordingLocations));
                return;
            }
            
            // Both views are rebuilt from scratch, and buttons reappear as property replies
            // arrive.
            this.treeView1.Nodes.Clear();
            this.flowLayoutPanel1.Controls.Clear();

            // The new id is stored before the request goes out, so its reply passes the stale
            // check.
            _listRecordingComponentsRequestId = Guid.NewGuid();
            Presenter.Application.RecorderClient.ListComponentInstancesAsync(_listRecordingComponentsRequestId);
        }

        /// <summary>
        /// Adds the listed subfolders under the node named in the user state, or at root level.
        /// With a TargetPath it continues the walk. Example for target C:\Rec\Day1: the root
        /// listing adds C:\ and expands it; the C:\ listing adds Rec and expands it; the Rec
        /// listing adds Day1 and expands it; Day1's listing matches the target, so Day1 is selected
        /// and any callback runs.
        /// </summary>
        private void OnListDirectoryContentsCompleted(object sender, IListDirectoryContentsCompletedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<object, IListDirectoryContentsCompletedEventArgs>(OnListDirectoryContentsCompleted), sender, e);
                return;
            }

            var userState = e.UserState as ListDirectoryUserState;
            if (userState == null)
            {
                return;
            }

            var parent = userState != null ? userState.ParentNode : null;
            var parentItems = parent != null ? parent.Nodes : treeView1.Nodes;
            var items = GenerateItems(parent, e.Entries);

            // A folder with no subfolders keeps no children, so it loses its expand marker.
            if (parent != null && items.Count == 0)
            {
                parent.Nodes.Clear();
            }

            foreach (var item in items)
            {
                parentItems.Add(item);
            }

            FileSystemTreeViewNode toSelect;

            if (userState != null && userState.TargetPath != null)
            {
                if (ComparePaths(userState.TargetPath, e.Path))
                {
                    SelectNode(parent);
                    if (userState.Callback != null)
                    {
                        userState.Callback();
                    }
                }
                else if ((toSelect = FindBestMatchingNode(userState.TargetPath)) != null)
                {
                    // The target lies under the parent but none of the new children leads to it,
                    // so the walk stops at the parent.
                    if (toSelect == parent)
                    {
                        SelectNode(parent);
                    }
                    else
                    {
                        ExpandNode(toSelect, userState.TargetPath);
                    }
                }
            }
        }

        /// <summary>
        /// Expands every ancestor so the node is visible. If the node itself still holds the
        /// placeholder, expanding it starts a listing of its children through
        /// treeView1_AfterExpand. A null node is tolerated.
        /// </summary>
        private void SelectNode(TreeNode node)
        {
            for (TreeNode n = node; n != null; n = n.Parent)
            {
                n.Expand();
            }

            if (node != null)
            {
                // Setting SelectedNode also raises AfterSelect, which records
                // SelectedRecordingLocation.
                treeView1.SelectedNode = node;
                DeterminePendingChanges();
                treeView1.Focus();
            }
        }

        /// <summary>
        /// Starts from false and ORs each check in; short-circuiting skips the name check once a
        /// location change is found.
        /// </summary>
        public void DeterminePendingChanges()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(DeterminePendingChanges));
                return;
            }

            HasPendingChanges = false;
            HasPendingChanges = HasPendingChanges || HasPendingRecordingLocationChange();
            HasPendingChanges = HasPendingChanges || HasPendingRecordingNameChange();
        }

        /// <summary>
        /// Both the client's name and the box must be non-empty, so clearing the box never counts
        /// as a change.
        /// </summary>
        private bool HasPendingRecordingNameChange()
        {
            return
                !string.IsNullOrEmpty(Presenter.Application.RecorderClient.RecordingName) &&
                !string.IsNullOrEmpty(this.recordingNameTextBox.Text) &&
                this.recordingNameTextBox.Text != Presenter.Application.RecorderClient.RecordingName;
        }

        /// <summary>
        /// A CreateDirectoryNode or a plain tree node is not a FileSystemTreeViewNode, so selecting
        /// one never counts as a location change.
        /// </summary>
        private bool HasPendingRecordingLocationChange()
        {
            var node = SelectedRecordingLocation as FileSystemTreeViewNode;
            return node != null && !ComparePaths(node.FullPath, CurrentRecordingLocationPath);
        }

        /// <summary>
        /// Null when no button is checked; ComparePaths then treats any selected directory as
        /// differing.
        /// </summary>
        private string CurrentRecordingLocationPath
        {
            get
            {
                var button = this.flowLayoutPanel1.Controls.OfType<RecordingLocationRadioButton>().FirstOrDefault(x => x.Checked);
                if (button == null)
                {
                    return null;
                }

                return button.CurrentPath;
            }
        }

        private TreeNode SelectedRecordingLocation { get; set; }

        /// <summary>
        /// Descends depth-first and returns the deepest loaded node whose path is the target or one
        /// of its ancestors, or null if no root node matches. With C:\ and Rec loaded, target
        /// C:\Rec\Day1 returns Rec. Only the first matching sibling at each level is followed.
        /// </summary>
        private FileSystemTreeViewNode FindBestMatchingNode(string targetPath)
        {
            return this.FindBestMatchingNode(treeView1.Nodes, targetPath);
        }

        private FileSystemTreeViewNode FindBestMatchingNode(TreeNodeCollection nodes, string targetPath)
        {
            foreach (FileSystemTreeViewNode node in nodes.OfType<FileSystemTreeViewNode>())
            {
                // DirectoryInfo turns relative paths into absolute ones, so both sides are
                // compared as full paths; the comparison is case-insensitive.
                var nodePath = new DirectoryInfo(node.FullPath.ToUpperInvariant());
                var absoluteTargetPath = new DirectoryInfo(targetPath);

                if (IsParentOf(nodePath, absoluteTargetPath))
                {
                    return FindBestMatchingNode(node.Nodes, targetPath) ?? node;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks up the child's Parent chain, so a directory also counts as its own parent.
        /// </summary>
        private bool IsParentOf(DirectoryInfo parent, DirectoryInfo child)
        {
            for (var current = child; current != null; current = current.Parent)
            {
                if (current.FullName.Equals(parent.FullName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Null equals only null. Otherwise slashes are unified and trailing separators dropped, so
        /// "c:/rec/" and "C:\Rec" compare equal.
        /// </summary>
        private bool ComparePaths(string first, string second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }

            string a = first.ToUpperInvariant().Replace('/', '\\').TrimEnd('\\');
            string b = second.ToUpperInvariant().Replace('/', '\\').TrimEnd('\\');
            
            return a.Equals(b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Skips file entries. Each folder node gets its full path, and the image index is the
        /// entry type's enum value minus one, used as an index into imageList1.
        /// </summary>
        private List<TreeNode> GenerateItems(FileSystemTreeViewNode parent, IEnumerable<IFileSystemEntry> entries)
        {
            // Root entries get an empty prefix, so their full path is the entry name itself.
            string prefix = parent != null ? parent.FullPath : "";

            List<TreeNode> items = new List<TreeNode>();
            foreach (var entry in entries)
            {
                if (entry.Type == FileSystemEntryType.File)
                {
                    continue;
                }

                string fullPath;
                try
                {
                    fullPath = Path.Combine(prefix, entry.Name);
                }
                catch (ArgumentException)
                {
                    // Path.Combine throws ArgumentException for characters it rejects; the entry
                    // is skipped after a message and the rest are still added.
                    MessageBox.Show(string.Format("Could not combine paths \"{0}\" and \"{1}\"", prefix, entry.Name));
                    continue;
                }

                FileSystemTreeViewNode newNode = new FileSystemTreeViewNode(fullPath, entry)
                    {
                        Text = entry.Name,
                        ImageIndex = (int)entry.Type - 1,
                        SelectedImageIndex = (int)entry.Type - 1
                    };

                // The placeholder gives the folder an expand marker before its contents are known;
                // AfterExpand replaces it.
                newNode.Nodes.Add(new DummyTreeNode());

                items.Add(newNode);
            }
            return items;
        }

        void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            FileSystemTreeViewNode folder = e.Node as FileSystemTreeViewNode;
            // Only a node whose single child is the placeholder is listed; already-loaded folders
            // just expand.
            if (folder != null && folder.Nodes.Count == 1 && folder.Nodes[0] is DummyTreeNode)
            {
                ExpandNode(folder, null);
            }
        }

        /// <summary>
        /// Drops the current children, including the placeholder, before requesting a listing. The
        /// completion handler repopulates the node, and the callback runs only if the listed path
        /// equals targetPath.
        /// </summary>
        private void ExpandNode(FileSystemTreeViewNode node, string targetPath, Action callback)
        {
            node.Nodes.Clear();
            var userState = new ListDirectoryUserState()
            {
                ParentNode = node,
                TargetPath = targetPath,
                Callback = callback
            };
            Presenter.Application.RecorderClient.ListDirectoryContentsAsync(node.FullPath, userState);
        }

        private void ExpandNode(FileSystemTreeViewNode node, string targetPath)
        {
            this.ExpandNode(node, targetPath, null);
        }

        /// <summary>
        /// Carried through each listing request so the completion handler knows where to attach the
        /// results and whether to continue a walk.
        /// </summary>
        private class ListDirectoryUserState
        {
            public string TargetPath { get; set; }
            public FileSystemTreeViewNode ParentNode { get; set; }
            public Action Callback { get; set; }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            CommitPendingChanges();
        }

        /// <summary>
        /// Commits both parts, then recomputes the flag against the updated state.
        /// </summary>
        public void CommitPendingChanges()
        {
            CommitPendingRecordingLocationChange();
            CommitPendingRecordingNameChange();
            DeterminePendingChanges();
        }

        void CommitPendingRecordingLocationChange()
        {
            if (!HasPendingRecordingLocationChange())
            {
                return;
            }

            var button = this.flowLayoutPanel1.Controls.OfType<RecordingLocationRadioButton>().FirstOrDefault(x => x.Checked);

            // A checked button, a tree selection and a subscriber are all required; otherwise
            // nothing is raised.
            if (button != null && treeView1.SelectedNode != null && NewRecordingLocationSelected != null)
            {
                var node = SelectedRecordingLocation as FileSystemTreeViewNode;
                if (node != null)
                {
                    NewRecordingLocationSelected(this, new NewRecordingLocationSelectedEventArgs(button.ComponentNames, node.FullPath));
                }
            }
        }

        void CommitPendingRecordingNameChange()
        {
            if (!HasPendingRecordingNameChange())
            {
                return;
            }

            // Sent only when the box differs from the client's non-empty name.
            Presenter.Application.RecorderClient.SetRecordingNameAsync(recordingNameTextBox.Text);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            ShowCreateNewFolderInterface();
        }

        /// <summary>
        /// A collapsed folder with children is first reloaded with its own path as target. The
        /// callback re-enters this method once that listing completes and matches, and by then the
        /// node is expanded. It then adds an editable placeholder and opens its label for editing.
        /// </summary>
        public void ShowCreateNewFolderInterface()
        {
            FileSystemTreeViewNode node;
            if ((node = treeView1.SelectedNode as FileSystemTreeViewNode) != null)
            {
                if (!node.IsExpanded && node.Nodes.Count > 0)
                {
                    ExpandNode(node, node.FullPath, delegate()
                    {
                        ShowCreateNewFolderInterface();
                    });
                    return;
                }

                var createDirectoryNode = new CreateDirectoryNode()
                {
                    ImageIndex = 1,
                    SelectedImageIndex = 1,
                };

                node.Nodes.Add(createDirectoryNode);
                node.Expand();
                createDirectoryNode.BeginEdit();
            }
        }

        private void treeView1_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // The tree has LabelEdit enabled, so this handler is what limits editing to new-folder
            // placeholders.
            if (!(e.Node is CreateDirectoryNode))
            {
                e.CancelEdit = true;
            }
        }

        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            CreateDirectoryNode node = e.Node as CreateDirectoryNode;
            if (node != null)
            {
                // The placeholder is not a FileSystemTreeViewNode, so this selection counts as no
                // pending location change.
                SelectedRecordingLocation = node;
                // The label is null when the user cancels the edit, so no directory is requested
                // then.
                if (!string.IsNullOrEmpty(e.Label))
                {
                    var parent = node.Parent as FileSystemTreeViewNode;
                    if (parent != null && CreateDirectory != null)
                    {
                        string path = System.IO.Path.Combine(parent.FullPath, e.Label);
                        CreateDirectory(this, new CreateDirectoryEventArgs(path));
                    }
                }

                // The placeholder is removed in every case.
                node.Remove();
            }
        }

        private class CreateDirectoryNode : TreeNode
        {
            public CreateDirectoryNode()
                : base()
            {
            }
        }

        private class DummyTreeNode : TreeNode
        {
            public DummyTreeNode()
                : base()
            {
            }
        }

        /// <summary>
        /// Expands the deepest loaded node on the way to the path; the listing completion handler
        /// carries the walk further.
        /// </summary>
        internal void SelectDirectory(string path)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(SelectDirectory), path);
                return;
            }

            var bestMatch = FindBestMatchingNode(path);
            ExpandNode(bestMatch, path);
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SelectedRecordingLocation = e.Node;
            DeterminePendingChanges();
        }

        /// <summary>
        /// Its FullPath hides TreeNode.FullPath, so code that types a node as
        /// FileSystemTreeViewNode reads the stored filesystem path, not the tree's label path.
        /// </summary>
        private class FileSystemTreeViewNode : TreeNode
        {
            public string FullPath { get; set; }
            public IFileSystemEntry Entry { get; set; }

            public FileSystemTreeViewNode(string fullPath, IFileSystemEntry entry)
            {
                FullPath = fullPath;
                Entry = entry;
            }
        }

        public class DeletePathEventArgs : EventArgs
        {
            public string Path { get; set; }

            public DeletePathEventArgs()
            {
            }
        }

        public class CreateDirectoryEventArgs : EventArgs
        {
            public string Path { get; set; }

            public CreateDirectoryEventArgs(string path)
            {
                Path = path;
            }
        }

        private void recordingNameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits only the name, leaving any location change pending.
            if (e.KeyCode == Keys.Enter && HasPendingRecordingNameChange())
            {
                CommitPendingRecordingNameChange();
            }
        }

        private void recordingNameTextBox_TextChanged(object sender, EventArgs e)
        {
            DeterminePendingChanges();
        }

        private void treeView1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                FileSystemTreeViewNode node;
                // The menu is built for the node under the pointer and offers Delete for it.
                if ((node = treeView1.GetNodeAt(e.Location.X, e.Location.Y) as FileSystemTreeViewNode) != null)
                {
                    var contextMenu = new ContextMenu();
                    var deleteItem = new MenuItem("Delete", (s, a) => OnContextDeleteClicked(node));
                    var renameItem = new MenuItem("Rename", (s, a) => OnContextRenameClicked(node));
                    contextMenu.MenuItems.Add(deleteItem);

                    contextMenu.Show(treeView1, e.Location);
                }
            }
        }

        private void OnContextDeleteClicked(FileSystemTreeViewNode node)
        {
            const string messageTemplate = @"Delete {0}?";
            // Only after a Yes answer is DeletePathClick raised. The tree is not changed here;
            // DeleteNodeForPath is the method that removes a node.
            if (MessageBox.Show(string.Format(messageTemplate, node.FullPath), "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                DeletePathClick(this, new DeletePathEventArgs { Path = node.FullPath });
            }
        }

        private void OnContextRenameClicked(FileSystemTreeViewNode node)
        {
        }

        private void deleteItem_Click(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The components container owns imageList1, so disposing it releases the tree's icons.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out three rows: the name group, the recording-location buttons (hidden until a
        /// second location appears) and the directory tree, which fills the remaining height. The
        /// tree's edit, select and mouse handlers are wired here, and its icons are loaded from
        /// resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SettingsTab));
            this.recordingLocationsPanel = new GroupBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.groupBox2 = new GroupBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.treeView1 = new TreeView();
            this.imageList1 = new ImageList(this.components);
            this.groupBox1 = new GroupBox();
            this.recordingNameTextBox = new TextBox();
            this.label1 = new Label();
            this.recordingLocationsPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // recordingLocationsPanel
            //
            this.recordingLocationsPanel.Controls.Add(this.flowLayoutPanel1);
            this.recordingLocationsPanel.Dock = DockStyle.Fill;
            this.recordingLocationsPanel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.recordingLocationsPanel.Location = new Point(3, 88);
            this.recordingLocationsPanel.Name = "recordingLocationsPanel";
            this.recordingLocationsPanel.Size = new Size(826, 94);
            this.recordingLocationsPanel.TabIndex = 0;
            this.recordingLocationsPanel.TabStop = false;
            this.recordingLocationsPanel.Text = "Recording locations";
            //
            // flowLayoutPanel1
            //
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.flowLayoutPanel1.Location = new Point(3, 22);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(820, 69);
            this.flowLayoutPanel1.TabIndex = 0;
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.recordingLocationsPanel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(832, 494);
            this.tableLayoutPanel1.TabIndex = 1;
            //
            // groupBox2
            //
            this.groupBox2.AutoSize = true;
            this.groupBox2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBox2.Controls.Add(this.tableLayoutPanel2);
            this.groupBox2.Dock = DockStyle.Fill;
            this.groupBox2.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox2.Location = new Point(3, 188);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(826, 303);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Path";
            //
            // tableLayoutPanel2
            //
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.treeView1, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(3, 22);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new Size(820, 278);
            this.tableLayoutPanel2.TabIndex = 4;
            //
            // treeView1
            //
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.FullRowSelect = true;
            this.treeView1.HideSelection = false;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.LabelEdit = true;
            this.treeView1.Location = new Point(3, 3);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.ShowLines = false;
            this.treeView1.Size = new Size(814, 272);
            this.treeView1.TabIndex = 0;
            this.treeView1.BeforeLabelEdit += new NodeLabelEditEventHandler(this.treeView1_BeforeLabelEdit);
            this.treeView1.AfterLabelEdit += new NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseUp += new MouseEventHandler(this.treeView1_MouseUp);
            //
            // imageList1
            //
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "hard_drive.png");
            this.imageList1.Images.SetKeyName(1, "folder.png");
            this.imageList1.Images.SetKeyName(2, "document_plain.png");
            //
            // groupBox1
            //
            this.groupBox1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.groupBox1.AutoSize = true;
            this.groupBox1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.groupBox1.Controls.Add(this.recordingNameTextBox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.groupBox1.Location = new Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(826, 79);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Recording settings";
            //
            // recordingNameTextBox
            //
            this.recordingNameTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.recordingNameTextBox.Location = new Point(146, 28);
            this.recordingNameTextBox.Name = "recordingNameTextBox";
            this.recordingNameTextBox.Size = new Size(674, 26);
            this.recordingNameTextBox.TabIndex = 1;
            this.recordingNameTextBox.TextChanged += new EventHandler(this.recordingNameTextBox_TextChanged);
            this.recordingNameTextBox.KeyDown += new KeyEventHandler(this.recordingNameTextBox_KeyDown);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 31);
            this.label1.Name = "label1";
            this.label1.Size = new Size(130, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Recording name:";
            //
            // SettingsTab
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SettingsTab";
            this.Size = new Size(832, 494);
            this.recordingLocationsPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
