/*
 * Shows shapefile polygons, a server directory tree and recorded point markers on a map control,
 * and tracks which tree folder is chosen to hold recordings. The constructor wires up the map and
 * both tree views, and it creates the travel-path overlay and a red square marker bitmap.
 * AppendData loads each .shp file into its own overlay, cycles the polygon fill colors, adds the
 * overlay to the map and zooms to it through GetRectOfAllPolygons. CreateTree builds nested nodes
 * from the listing's backslash-separated relative paths and moves onto the UI thread when needed.
 * Selecting a leaf sets CurrentDirectory, and Accept then disables the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.WindowsForms;
using GeoJSON.Net.Feature;
using GMap.NET;
using GMap.NET.MapProviders;
using System.Drawing;
using DotSpatial.Data;
using PositionFixer.Views.myproject.entitities;
using GeoJSON.Net.Geometry;
using GMap.NET.WindowsForms.Markers;
using System.IO;

namespace PositionFixer.Views.myproject
{
    public class MyProjectModel
    {
        /// <summary>
        /// Index into COLORS for the next polygon fill. It is kept across all loaded shapefiles, so
        /// the colors keep cycling from one file to the next.
        /// </summary>
        private int _colorCount = 0;

        private GMapControl _gMapControl;
        private GMapOverlay _travelpath;

        private TreeView _treeView;
        private TreeView _treeUpload;

        public GMapPolygon SelectedPolygon { get; set; }
        /// <summary>
        /// Shapefile overlays keyed by full file path. Dictionary.Add throws on a duplicate key, so
        /// loading the same path again throws, and AppendData's catch absorbs it.
        /// </summary>
        private Dictionary<string, GMapOverlay> _overlays = new Dictionary<string, GMapOverlay>();
        readonly List<Color> COLORS = new List<Color>() { Color.Green, Color.Red, Color.Blue, Color.Orange };
        readonly int SMALL_STROKE = 1;
        readonly int BIG_STROKE = 3;

        /// <summary>
        /// Set only when a tree node whose CanStoreRecordings is true is selected; it stays null
        /// until then.
        /// </summary>
        private DirectoryQuery _currentDirectory;
        public DirectoryQuery CurrentDirectory
        {
            get
            {
                return _currentDirectory;
            }
        }

        private Bitmap _marker;

        public MyProjectModel(GMapControl gMapControl, TreeView treeview, TreeView upload)
        {
            _treeView = treeview;
            // The order of these images fixes the indices that ImageType values are cast to in
            // _treeView_AfterSelect.
            _treeView.ImageList = new ImageList();
            _treeView.ImageList.Images.Add(Resource1.folder);
            _treeView.ImageList.Images.Add(Resource1.text);
            _treeView.ImageList.Images.Add(Resource1.accept);
            _treeView.AfterSelect += new TreeViewEventHandler(_treeView_AfterSelect);

            _gMapControl = gMapControl;
            _gMapControl.MinZoom = 0;
            _gMapControl.MaxZoom = 24;
            _gMapControl.Position = new PointLatLng(48.8589507, 2.2775175);
            _gMapControl.Zoom = 10;
            _gMapControl.MapProvider = BingMapProvider.Instance;
            _gMapControl.OnPolygonClick += new PolygonClick(_gMapControl_OnPolygonClick);

            // The map fetches tiles from the server only and does not read the local tile cache.
            GMaps.Instance.Mode = AccessMode.ServerOnly;
            // A 10x10 solid red bitmap used as the icon for every marker that RecordedFrames adds.
            _marker = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(_marker))
            using (SolidBrush BGBrush = new SolidBrush(Color.FromArgb(255, 0, 0)))
            {
                g.FillRectangle(BGBrush, 0, 0, 10, 10);
            }

            // Holds the point markers added by RecordedFrames.
            _travelpath = new GMapOverlay("travelpath");
            _gMapControl.Overlays.Add(_travelpath);

            _treeUpload = upload;
            _treeUpload.CheckBoxes = true;
        }

        /// <summary>
        /// Only nodes flagged CanStoreRecordings, which are the path ends from the listing, become
        /// the current directory; every other node just gets its selected icon synced.
        /// </summary>
        void _treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode treenode = e.Node;
            if (treenode is ProjectTreeNode)
            {
                ProjectTreeNode node = (ProjectTreeNode)treenode;
                if (node.CanStoreRecordings)
                {
                    // Walks the whole tree from the root before the chosen node is marked.
                    ResetNode((ProjectTreeNode)_treeView.Nodes[0]);
                    node.ImageIndex = (int)ImageType.ACCEPT;
                    _currentDirectory = node.Directory;
                }
            }

            // Copies the icon so the selected node shows its own image instead of the default
            // selected image.
            treenode.SelectedImageIndex = e.Node.ImageIndex;

            _treeView.Invalidate();
        }

        /// <summary>
        /// Resets every polygon in every overlay to the thin stroke, then thickens the clicked one
        /// and records it as SelectedPolygon.
        /// </summary>
        void _gMapControl_OnPolygonClick(GMapPolygon item, MouseEventArgs e)
        {
            foreach (var overlay in _gMapControl.Overlays)
            {
                foreach (var polygon in overlay.Polygons)
                {
                    polygon.Stroke.Width = SMALL_STROKE;
                }
            }
            item.Stroke.Width = BIG_STROKE;
            SelectedPolygon = item;
        }

        internal void AppendData(FileInfo fileInfo)
        {
            try
            {
                // The string comparison is exact and case-sensitive, so only ".shp" is loaded. Any
                // exception from loading is caught below and not reported.
                if (fileInfo.Extension.Equals(".shp"))
                {
                    AppendDataFromShape(fileInfo);

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The overlay must be in _gMapControl.Overlays before zooming, because
        /// GetRectOfAllPolygons scans only the map's overlays by Id.
        /// </summary>
        private void CollectionChanged(GMapOverlay overlay)
        {
            _gMapControl.Overlays.Add(overlay);
            _gMapControl.Refresh();

            ZoomAndCenterPolygons(overlay.Id);
        }

        private void AppendDataFromShape(FileInfo fileInfo)
        {
            var project = Shapefile.OpenFile(fileInfo.FullName);
            // Reprojects to WGS84 so coordinates are degrees; PointLatLng then takes Y as latitude
            // and X as longitude.
            project.Reproject(DotSpatial.Projections.KnownCoordinateSystems.Geographic.World.WGS1984);

            // The overlay Id is the file name, not the full path. Two files with the same name in
            // different folders share an Id, so the zoom fits both.
            var overlay = new GMapOverlay(fileInfo.Name);
            foreach (var f in project.Features)
            {
                if (f.FeatureType == DotSpatial.Topology.FeatureType.Polygon)
                {
                    var sequence = f.Coordinates
                        .Select(c => new PointLatLng(c.Y, c.X))
                        .ToList();

                    var p = new GMapPolygon(sequence, fileInfo.Name);
                    // Alpha 50 of 255 gives a translucent fill. For example, with _colorCount at 3
                    // the fill is Orange, and the counter then wraps to 0.
                    p.Fill = new SolidBrush(Color.FromArgb(50, COLORS[_colorCount]));
                    p.Stroke = new Pen(Color.Red, SMALL_STROKE);
                    p.IsHitTestVisible = true;
                    overlay.Polygons.Add(p);

                    _colorCount = (_colorCount + 1) % COLORS.Count;
                }
            }
         
            // Shapefiles with no polygon features are neither stored nor shown.
            if (overlay.Polygons.Count > 0)
            {
                _overlays.Add(fileInfo.FullName, overlay);
                CollectionChanged(overlay);
            }
        }

        /// <summary>
        /// Rebuilds the tree from scratch. When called off the UI thread, it reruns itself there
        /// synchronously through Invoke and returns.
        /// </summary>
        internal void CreateTree(Listing listing)
        {
            if (_treeView.InvokeRequired)
            {
                // Thread safe property
                _treeView.Invoke(new Action(() =>
                {
                    this.CreateTree(listing);
                }));
                return;
            }

            // Activate ability to click on tree nodes
            _treeView.Enabled = true;

            _treeView.Nodes.Clear();
            ProjectTreeNode node = new ProjectTreeNode("my project");
            foreach (var directory in listing.Directories.OrderBy(x => x.RelativePath))
            {
                // The path is split on backslashes and empty segments are dropped. For example,
                // "\\a\\b\\" becomes ["a","b"]. Sorting by RelativePath adds sibling nodes in path
                // order.
                AddTreeNode(node, directory, directory.RelativePath.Split('\\').Where(x => !string.IsNullOrEmpty(x)).ToList());
            }

            _treeView.Nodes.Add(node);

            _treeView.ExpandAll();
        }

        /// <summary>
        /// Recursively takes the head segment and finds the child by its Name key, creating it if
        /// it is missing. The node for the last segment gets the directory and is marked able to
        /// store recordings.
        /// </summary>
        private void AddTreeNode(ProjectTreeNode node, DirectoryQuery dir, List<string> path)
        {
            if (path.Any())
            {
                ProjectTreeNode childNode = null;
                if (node.Nodes.ContainsKey(path[0]))
                {
                    childNode = (ProjectTreeNode)node.Nodes.Find(path[0], false)[0];
                }
                else
                {
                    childNode = new ProjectTreeNode(path[0]);
                    node.Nodes.Add(childNode);
                }
                
                if (path.Count == 1)
                {
                    childNode.CanStoreRecordings = true;
                    childNode.Directory = dir;
                }

                // Mutates the caller's list in place; each level consumes one segment until the
                // list is empty.
                path.RemoveAt(0);
                AddTreeNode(childNode, dir, path);
            }
        }

        /// <summary>
        /// Disables the tree so the chosen directory can no longer change. It does nothing when no
        /// directory has been selected.
        /// </summary>
        public void Accept()
        {
            if (_currentDirectory != null)
            {
                _treeView.Enabled = false;
            }
        }
        /// <summary>
        /// Visits every descendant depth-first before the node itself.
        /// </summary>
        private void ResetNode(ProjectTreeNode node)
        {
            foreach (var n in node.Nodes)
            {
                ResetNode((ProjectTreeNode)n);
            }

            node.CanStoreRecordings = node.CanStoreRecordings;
        }

        public bool ZoomAndCenterPolygons(string overlayId)
        {
            RectLatLng? rect = GetRectOfAllPolygons(overlayId);

            // Returns false when no visible polygon point exists, or when SetZoomToFitRect returns
            // false.
            return rect.HasValue && _gMapControl.SetZoomToFitRect(rect.Value);
        }

        /// <summary>
        /// A null overlayId means all overlays are scanned. Only visible overlays and visible
        /// polygons count. For example, points (lng 2, lat 48) and (lng 3, lat 49) give left 2, top
        /// 49, right 3, bottom 48.
        /// </summary>
        public RectLatLng? GetRectOfAllPolygons(string overlayId)
        {
            RectLatLng? rect = null;
            double left = Double.MaxValue;
            double right = Double.MinValue;
            double top = Double.MinValue;
            double bottom = Double.MaxValue;

            foreach (var o in _gMapControl.Overlays)
            {
                if (overlayId == null || o.Id == overlayId)
                {
                    if (o.IsVisibile && o.Polygons.Count > 0)
                    {
                        foreach (var p in o.Polygons)
                        {
                            if (p.IsVisible)
                            {
                                foreach (var m in p.Points)
                                {
                                    if (m.Lng < left)
                                    {
                                        left = m.Lng;
                                    }
                                    if (m.Lat > top)
                                    {
                                        top = m.Lat;
                                    }
                                    if (m.Lng > right)
                                    {
                                        right = m.Lng;
                                    }
                                    if (m.Lat < bottom)
                                    {
                                        bottom = m.Lat;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A sentinel that is still untouched means no point was seen, so null is returned.
            if (left != double.MaxValue && right != double.MinValue && top != double.MinValue && bottom != double.MaxValue)
            {
                rect = RectLatLng.FromLTRB(left, top, right, bottom);
            }
            return rect;
        }

        /// <summary>
        /// Same bounding-box scan for one polygon, regardless of its visibility; it returns null
        /// when the polygon has no points.
        /// </summary>
        public RectLatLng? GetRectOfPolygon(GMapPolygon m)
        {
            RectLatLng? rect = null;
            double left = Double.MaxValue;
            double right = Double.MinValue;
            double top = Double.MinValue;
            double bottom = Double.MaxValue;

            foreach (var mm in m.Points)
            {
                if (mm.Lng < left)
                {
                    left = mm.Lng;
                }
                if (mm.Lat > top)
                {
                    top = mm.Lat;
                }
                if (mm.Lng > right)
                {
                    right = mm.Lng;
                }
                if (mm.Lat < bottom)
                {
                    bottom = mm.Lat;
                }
            }

            if (left != double.MaxValue && right != double.MinValue && top != double.MinValue && bottom != double.MaxValue)
            {
                rect = RectLatLng.FromLTRB(left, top, right, bottom);
            }
            return rect;
        }

        /// <summary>
        /// Handles only a FeatureCollection and ignores any other object. Each Point feature whose
        /// coordinates cast to GeographicPosition becomes a red marker; a feature that fails is
        /// skipped and the rest continue.
        /// </summary>
        internal void RecordedFrames(object p)
        {
            if (p is FeatureCollection)
            {
                FeatureCollection result = (FeatureCollection)p;
                foreach (var r in result.Features.Where(x => x.Geometry.Type == GeoJSON.Net.GeoJSONObjectType.Point))
                {
                    try
                    {
                        var point = (GeoJSON.Net.Geometry.Point)r.Geometry;
                        var geographic = (GeographicPosition)point.Coordinates;
                        _travelpath.Markers.Add(new GMap.NET.WindowsForms.Markers.GMarkerGoogle(
                            new PointLatLng(geographic.Latitude, geographic.Longitude), _marker));
                    }
                    catch (Exception)
                    {

                    }
                }

                _gMapControl.Refresh();
            }
        }

        public List<string> RecordingFolders { get; set; }

        /// <summary>
        /// Adds one node per folder that directly contains a file named exactly "frames.xml",
        /// labeled with its full path. Existing nodes are kept, so each call appends again.
        /// </summary>
        public void Populate()
        {
            if (RecordingFolders != null)
            {
                foreach (var f in RecordingFolders)
                {
                    var dir = new DirectoryInfo(f);
                    if (dir.GetFiles().Any(x => x.Name.Equals("frames.xml")))
                    {
                        _treeUpload.Nodes.Add(new TreeNode(dir.FullName));
                    }
                }

                _treeUpload.Invalidate();
            }
        }
    }
}
