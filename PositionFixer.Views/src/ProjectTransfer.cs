/*
 * Connects the local recordings to a project server through a model and a web client. The model
 * owns the map and both trees. The client runs queries whose answers come back through
 * OnTaskCompleted, where the task id decides whether the answer builds the folder tree or goes to
 * the model as recorded frames. Showing frames and uploading both check first that the model has a
 * current folder, so a folder has to be accepted before either. Each upload builds its own
 * transport from the server address and that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.WindowsForms;
using PositionFixer.Views.myproject;
using PositionFixer.Views.myproject.entitities;
using Settings = PositionFixer.Views.Properties.Settings;

namespace PositionFixer.Views
{
    /// <summary>
    /// Uploads recordings to a folder of the project server: the project's folders in a tree (one
    /// that can store recordings is chosen by clicking it), shapefile polygons and the recorded
    /// frames of the chosen folder on a map, and the local recordings that have a frames.xml,
    /// whose checked ones are uploaded over WebDAV below the chosen folder.
    /// </summary>
    public class ProjectTransfer : Form
    {
        /// <summary>
        /// Feature type name sent in the WFS request for recorded frames.
        /// </summary>
        private const string FramesTypeName = "project:frames";

        private readonly GMapControl _map = new GMapControl { Dock = DockStyle.Fill };
        private readonly TreeView _projectTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, Enabled = false };
        private readonly TreeView _uploadTree = new TreeView { Dock = DockStyle.Fill };
        private readonly Label _status = new Label { Dock = DockStyle.Bottom, Height = 20 };
        private readonly DirectoryInfo _recordingDirectory;

        public ProjectTransfer(List<string> recordingFolders, DirectoryInfo recordingDirectory)
        {
            Text = "My Project";
            ClientSize = new System.Drawing.Size(1000, 650);
            _recordingDirectory = recordingDirectory;
            Model = new MyProjectModel(_map, _projectTree, _uploadTree) { RecordingFolders = recordingFolders };
            Client = new ProjectWebClient { Url = Settings.Default.ProjectServerUrl.TrimEnd('/') };
            Client.OnTaskCompleted += Client_OnTaskCompleted;

            var left = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            left.Panel1.Controls.Add(_projectTree);
            left.Panel2.Controls.Add(_uploadTree);
            var split = new SplitContainer { Dock = DockStyle.Fill };
            // The splitter position is set when the form loads, once the container has its final
            // size.
            Load += (s, e) => split.SplitterDistance = 320;
            split.Panel1.Controls.Add(left);
            split.Panel2.Controls.Add(_map);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            AddButton(buttons, "Load project", (s, e) => LoadProject());
            AddButton(buttons, "Add shapefile...", (s, e) => AddShapefile());
            AddButton(buttons, "Recorded frames", (s, e) => ShowRecordedFrames());
            // The status shows the accepted folder's relative path, or nothing when the model has
            // no current folder.
            AddButton(buttons, "Accept folder", (s, e) => { Model.Accept(); _status.Text = "Folder: " + Model.CurrentDirectory?.RelativePath; });
            AddButton(buttons, "Upload", (s, e) => Upload());

            // The filling split is added first and the docked bar and status after, so these get
            // their strips and the split takes the rest.
            Controls.Add(split);
            Controls.Add(buttons);
            Controls.Add(_status);
            Model.Populate();
        }

        private MyProjectModel Model { get; set; }

        private ProjectWebClient Client { get; set; }

        private static void AddButton(FlowLayoutPanel panel, string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            panel.Controls.Add(button);
        }

        private void Client_OnTaskCompleted(object sender, myproject.entitities.TaskStatus status)
        {
            // Answers that TaskTransform.Transform rejects are dropped without a message.
            if (!TaskTransform.Transform(status))
            {
                return;
            }
            // Directory listings rebuild the project tree; frame answers pass their tag to the
            // model without a cast.
            if (status.Id == TaskId.DIRECTORIES)
            {
                Model.CreateTree((Listing)status.Tag);
            }
            else if (status.Id == TaskId.FRAMES)
            {
                Model.RecordedFrames(status.Tag);
            }
        }

        private void LoadProject()
        {
            _status.Text = "Project of " + Client.Url;
            Client.Query(TaskId.DIRECTORIES);
        }

        private void AddShapefile()
        {
            using (var dlg = new OpenFileDialog { Filter = "Shapefiles (*.shp)|*.shp" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Model.AppendData(new FileInfo(dlg.FileName));
                }
            }
        }

        /// <summary>
        /// The frames recorded in the chosen folder, within the clicked polygon, all polygons or
        /// the map's view.
        /// </summary>
        private void ShowRecordedFrames()
        {
            if (Model.CurrentDirectory == null)
            {
                _status.Text = "Choose a project folder first";
                return;
            }
            // The query area falls back in order: the clicked polygon's box, then the box of all
            // polygons, then the visible map area; each step relies on the one before giving null.
            var box = (Model.SelectedPolygon != null ? Model.GetRectOfPolygon(Model.SelectedPolygon) : null)
                      ?? Model.GetRectOfAllPolygons(null) ?? _map.ViewArea;
            Client.Query(Client.WFSRequestFrames(FramesTypeName, box, Model.CurrentDirectory), TaskId.FRAMES);
        }

        /// <summary>
        /// Uploads the checked recordings' frames.xml below the chosen folder, keeping their paths
        /// relative to the recordings folder.
        /// </summary>
        private void Upload()
        {
            // Only checked top-level nodes count, and each node's text is taken as a recording
            // folder path.
            var recordings = _uploadTree.Nodes.Cast<TreeNode>().Where(x => x.Checked).Select(x => new DirectoryInfo(x.Text)).ToList();
            if (Model.CurrentDirectory == null || !recordings.Any())
            {
                _status.Text = "Choose a project folder and check the recordings to upload";
                return;
            }
            var server = new Uri(Client.Url);
            // Backslashes become slashes and exactly one trailing slash is kept, so a\b\ becomes
            // a/b/.
            var destination = Model.CurrentDirectory.RelativePath.Replace('\\', '/').TrimEnd('/') + "/";
            // The transport gets the server's host and port and the Windows user name. The
            // recordings folder goes in without a trailing separator, as the base of the relative
            // paths that are kept.
            var transport = new DataTransport(server.Authority, Environment.UserName, "", _recordingDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar), destination);
            transport.Transport(recordings);
            // The count is of the checked recordings, set once Transport returns.
            _status.Text = recordings.Count + " recordings uploaded to " + destination;
        }
    }
}
