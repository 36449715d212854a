/*
 * Hosts a GMap.NET map control that shows the vehicle position marker, breadcrumb markers, event
 * icons, recording-area polygons, past routes and loaded shapefile layers, each on its own
 * overlay. The constructor builds a presenter over this view and the button bar, and the presenter
 * then drives the map through the internal methods. Calls that can come from worker threads are
 * run on the UI thread through Invoke or BeginInvoke, and the route and event collections are also
 * guarded by locks. In drawing mode, left clicks add polygon vertices, and finishing the polygon
 * raises PolygonDrawingCompleted. Tile import runs on the thread pool and reports back through
 * ImportTilesDone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Telviren.Recorder.Frontend.Interfaces;
using Telviren.Recorder.Frontend.Tabs.Configuration;
using Telviren.SDK.Data.IO;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using Action = System.Action;
using Telviren.SDK.Interfaces.Messages.Events;

namespace Telviren.Recorder.Frontend.Tabs
{
    using System.Collections.Concurrent;
    using System.IO;
    using Telviren.Recorder.Frontend.Core;

    public class MapTab : Core.UserControlView, Interfaces.IView
    {
        internal event EventHandler MapDragged;
        internal event EventHandler<ImportTilesDoneEventArgs> ImportTilesDone;
        internal event EventHandler SelectedPolygonChanged;
        internal event EventHandler<PolygonDrawingCompletedEventArgs> PolygonDrawingCompleted;

        /// <summary>
        /// Semi-transparent stroke given to polygons that are neither being drawn nor selected;
        /// selection paints the stroke red, and deselection restores this color.
        /// </summary>
        private static readonly Color DefaultPolygonStrokeColor = Color.FromArgb(155, 25, 25, 112);
        private static readonly Color DrawingPolygonStrokeColor = Color.Lime;
        private readonly MapTabPresenter _presenter;
        private string _positionIconPath;
        private double _positionIconRotation;
        private readonly GMapOverlay _positionOverlay;
        private readonly GMapOverlay _drawingOverlay;
        private readonly GMapOverlay _recordingLocationsOverlay;
        private readonly GMapOverlay _pastRoutesOverlay;
        private readonly GMapOverlay _eventsOverlay;
        private IMapEventSettingsPage _eventsSettings;
        private GMapIconMarker _positionMarker;
        private GMapOverlay _routeOverlay;
        private MapPolygon _currentDrawingPolygon;
        private MapPolygon _currentlySelectedPolygon;
        /// <summary>
        /// Shared by AddBreadCrumbs and ClearRouteMarkers so that adding and clearing breadcrumb
        /// markers never interleave.
        /// </summary>
        private readonly object _routeMarkerLock;
        /// <summary>
        /// Icon images keyed by file path, compared case-insensitively. The dictionary itself
        /// serves as the lock. Entries are only ever added, so a path that is already cached is not
        /// read from disk again.
        /// </summary>
        private readonly Dictionary<string, Image> _eventsImageCache;

        internal MapPolygon SelectedPolygon
        {
            get { return _currentlySelectedPolygon; }
            // Only clears the stroke of the polygon being left. The red stroke of the new
            // selection is set by the polygon click handler after this setter runs. Assigning the
            // current value again raises no event.
            set
            {
                if (value != _currentlySelectedPolygon)
                {
                    if (_currentlySelectedPolygon != null)
                    {
                        _currentlySelectedPolygon.Stroke.Color = DefaultPolygonStrokeColor;
                    }
                    _currentlySelectedPolygon = value;
                    if (SelectedPolygonChanged != null)
                        SelectedPolygonChanged(this, EventArgs.Empty);
                }
            }
        }

        public double Zoom
        {
            get { return gMapControl1.Zoom; }
            set { gMapControl1.Zoom = value; }
        }

        public int MinZoom
        {
            get { return gMapControl1.MinZoom; }
            set { gMapControl1.MinZoom = value; }
        }

        public int MaxZoom
        {
            get { return gMapControl1.MaxZoom; }
            set { gMapControl1.MaxZoom = value; }
        }

        public bool OfflineMode
        {
            get
            {
                // Off the UI thread the mode is read through Invoke. If that call throws, the
                // getter reports online mode instead of passing the exception on.
                if (InvokeRequired)
                {
                    try
                    {
                        return (bool)Invoke(() => { return gMapControl1.Manager.Mode == AccessMode.CacheOnly; });
                    }
                    catch
                    {
                        return false;
                    }
                }
                else
                {
                    return gMapControl1.Manager.Mode == AccessMode.CacheOnly;
                }
            }
            set
            {
                // The setter always marshals synchronously, even when it is already on the UI
                // thread.
                Invoke(new Action(() =>
                {
                    gMapControl1.Manager.Mode = value ? AccessMode.CacheOnly : AccessMode.ServerAndCache;
                }));
            }
        }


        public string PositionIconPath
        {
            get { return _positionIconPath; }
            set
            {
                // Both this setter and IconRotation rebuild the marker only on a real change,
                // because the rotation is fixed when the marker is created.
                if (_positionIconPath != value)
                {
                    _positionIconPath = value;
                    ChangeIcon();
                }
            }
        }

        public double IconRotation
        {
            get { return _positionIconRotation; }
            set
            {
                if (_positionIconRotation != value)
                {
                    _positionIconRotation = value;
                    ChangeIcon();
                }
            }
        }

        public bool DrawingMode
        {
            get { return _drawingMode; }
            // Turning drawing mode off while the polygon in progress has vertices finishes that
            // polygon, just as a non-left click does. If it has no vertices, it is left as it is.
            set
            {
                _drawingMode = value;
                if (!value && _currentDrawingPolygon != null && _currentDrawingPolygon.Points.Any())
                {
                    FinalizePolygon();
                }
            }
        }

        public GMapProvider MapProvider
        {
            get { return gMapControl1.MapProvider; }
            set { gMapControl1.MapProvider = value; }
        }

        public MapTab(IApplication application, MapTabButtonBar buttonBar)
        {
            _routeMarkerLock = new object();
            _eventsImageCache = new Dictionary<string, Image>(StringComparer.OrdinalIgnoreCase);

            // The presenter is created before InitializeComponent, and its Application is read
            // just below to fetch the event settings page.
            Presenter = _presenter = new MapTabPresenter(this, buttonBar, application);
            InitializeComponent();

            _eventsSettings = Presenter.Application.Settings.GetPage<IMapEventSettingsPage>();
            // Without the event settings page the icon cache stays empty, and AddEvents adds
            // nothing.
            if (_eventsSettings != null)
            {
                _eventsSettings.PropertyChanged += _eventsSettings_PropertyChanged;
                UpdateEventsImageCache();
            }

            // Overlays are added in this order, which is also the order they are listed in the
            // Layers context menu. LoadShapeFile later inserts its layers at the front.
            _positionOverlay = new GMapOverlay("position");
            gMapControl1.Overlays.Add(_positionOverlay);

            _routeOverlay = new GMapOverlay("route");
            gMapControl1.Overlays.Add(_routeOverlay);

            _eventsOverlay = new GMapOverlay("events");
            gMapControl1.Overlays.Add(_eventsOverlay);

            _recordingLocationsOverlay = new GMapOverlay("recordingLocations");
            gMapControl1.Overlays.Add(_recordingLocationsOverlay);

            _pastRoutesOverlay = new GMapOverlay("pastRoutes");
            gMapControl1.Overlays.Add(_pastRoutesOverlay);

            _drawingOverlay = new GMapOverlay("drawing");
            // The drawing overlay always holds exactly one in-progress polygon. FinalizePolygon
            // swaps in a fresh one whenever it hands the current one off.
            _currentDrawingPolygon = CreateNewDrawingPolygon();
            _drawingOverlay.Polygons.Add(_currentDrawingPolygon);
            gMapControl1.Overlays.Add(_drawingOverlay);

            // Mouse handlers are hooked here because gMapControl1 only exists after
            // InitializeComponent.
            gMapControl1.MouseMove += gMapControl1_MouseMove;
            gMapControl1.MouseClick += gMapControl1_MouseClick;
            gMapControl1.OnPolygonClick += gMapControl1_OnPolygonClick;
            gMapControl1.DragButton = MouseButtons.Left;
        }

        void _eventsSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateEventsImageCache();
        }

        /// <summary>
        /// Loads each configured icon file that is not cached yet and exists on disk. A file that
        /// fails to load is skipped, so events of that type later get no marker. The caller must
        /// make sure _eventsSettings is not null.
        /// </summary>
        private void UpdateEventsImageCache()
        {
            if (_eventsSettings.Entries != null)
            {
                foreach (var eventEntry in _eventsSettings.Entries)
                {
                    lock (_eventsImageCache)
                    {
                        if (!_eventsImageCache.ContainsKey(eventEntry.IconPath) && File.Exists(eventEntry.IconPath))
                        {
                            try
                            {
                                var img = Image.FromFile(eventEntry.IconPath);
                                _eventsImageCache.Add(eventEntry.IconPath, img);
                            }
                            catch (Exception)
                            {
                                // ignore
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The lime stroke marks the polygon as in progress until FinalizePolygon recolours it.
        /// </summary>
        private MapPolygon CreateNewDrawingPolygon()
        {
            return new MapPolygon(new List<PointLatLng>(), "DrawingPolygon")
            {
                Stroke =
                {
                    Color = DrawingPolygonStrokeColor
                }
            };
        }

        private void gMapControl1_OnPolygonClick(GMapPolygon item, MouseEventArgs e)
        {
            // Only MapPolygon items can be selected. Other polygons on the map, such as shapefile
            // ones, are ignored.
            var poly = item as MapPolygon;
            if (poly != null)
            {
                SelectedPolygon = poly;
                item.Stroke.Color = Color.Red;
            }
        }

        private void gMapControl1_MouseClick(object sender, MouseEventArgs e)
        {
            // The screen pixel is converted to latitude and longitude first, because vertices and
            // hit tests both work in map coordinates.
            var pos = gMapControl1.FromLocalToLatLng(e.X, e.Y);
            if (DrawingMode)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Each left click appends one vertex. UpdatePolygonLocalPosition recomputes
                    // the polygon's screen points so the new vertex shows at once.
                    _currentDrawingPolygon.Points.Add(pos);
                    gMapControl1.UpdatePolygonLocalPosition(_currentDrawingPolygon);
                }
                else
                {
                    FinalizePolygon();
                }
            }
            else
            {
                // A click outside the selected polygon clears the selection; a click inside it
                // keeps the selection.
                if (SelectedPolygon != null && !SelectedPolygon.IsInside(pos))
                {
                    SelectedPolygon.Stroke.Color = DefaultPolygonStrokeColor;
                    SelectedPolygon = null;
                }
            }
        }

        /// <summary>
        /// Hands the finished polygon to event subscribers and takes it off the drawing overlay. It
        /// is made hit-test visible so that, once placed on another overlay, a click can select it.
        /// The polygon is passed on whether or not it has vertices.
        /// </summary>
        private void FinalizePolygon()
        {
            _currentDrawingPolygon.Stroke.Color = DefaultPolygonStrokeColor;
            _currentDrawingPolygon.IsHitTestVisible = true;
            _drawingOverlay.Polygons.Remove(_currentDrawingPolygon);
            OnPolygonDrawingCompleted(_currentDrawingPolygon);
            _currentDrawingPolygon = CreateNewDrawingPolygon();
            _drawingOverlay.Polygons.Add(_currentDrawingPolygon);
        }

        private void OnPolygonDrawingCompleted(MapPolygon polygon)
        {
            if (PolygonDrawingCompleted != null)
                PolygonDrawingCompleted(this, new PolygonDrawingCompletedEventArgs
                {
                    Polygon = polygon
                });
        }

        private object _mouseMoveLock = new object();

        private void gMapControl1_MouseMove(object sender, MouseEventArgs e)
        {
            // TryEnter does not wait. If another thread holds the lock, the cursor update for this
            // move is skipped.
            if (Monitor.TryEnter(_mouseMoveLock))
            {
                try
                {
                    if (DrawingMode)
                    {
                        // The cursor is assigned only when it differs, so ordinary mouse movement
                        // does not reassign it on every event.
                        if (gMapControl1.Cursor != Cursors.Cross)
                            gMapControl1.Cursor = Cursors.Cross;
                    }
                    else
                    {
                        if (gMapControl1.Cursor != Cursors.Default)
                            gMapControl1.Cursor = Cursors.Default;
                    }
                }
                finally
                {
                    Monitor.Exit(_mouseMoveLock);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The position marker is disposed whether or not disposing is true.
            if (_positionMarker != null)
                _positionMarker.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void MapTab_Load(object sender, EventArgs e)
        {
        }

        internal void SetCurrentPosition(double latitude, double longitude, bool lockOnPosition)
        {
            // Runs synchronously on the UI thread and returns quietly if the control has already
            // been disposed. Until a valid PositionIconPath creates the marker, only the optional
            // recentering has any effect.
            Invoke(new Action(() =>
            {
                if (IsDisposed)
                    return;
                if (_positionMarker != null)
                {
                    _positionMarker.Position = new PointLatLng(latitude, longitude);
                }

                if (lockOnPosition)
                {
                    gMapControl1.Position = new PointLatLng(latitude, longitude);
                }
            }));
        }

        private bool _drawingMode;

        /// <summary>
        /// A null, empty or missing path leaves the current marker in place. Otherwise the old
        /// marker is removed and disposed, and a new one is built with the current rotation. The
        /// new marker starts at the default point and stays there until SetCurrentPosition moves
        /// it.
        /// </summary>
        private void ChangeIcon()
        {
            if (string.IsNullOrEmpty(_positionIconPath) || !File.Exists(_positionIconPath))
            {
                return;
            }

            if (_positionMarker != null)
            {
                _positionOverlay.Markers.Remove(_positionMarker);
                _positionMarker.Dispose();
            }

            _positionMarker = new GMapIconMarker(new PointLatLng(), _positionIconPath, _positionIconRotation);
            _positionOverlay.Markers.Add(_positionMarker);
        }

        internal void SetHeading(double heading)
        {
            if (_positionMarker != null)
            {
                // Heading is set on the existing marker without rebuilding it, unlike
                // IconRotation, which creates a new marker.
                _positionMarker.Heading = heading;
            }
        }

        internal void ZoomIn()
        {
            // Changes the zoom by exactly one level on the UI thread. For example, zoom 12 becomes
            // 13.
            Invoke(new Action(() => { gMapControl1.Zoom = gMapControl1.Zoom + 1; }));
        }

        internal void ZoomOut()
        {
            Invoke(new Action(() => { gMapControl1.Zoom = gMapControl1.Zoom - 1; }));
        }

        public void AddBreadCrumbs(IEnumerable<PointLatLng> points)
        {
            // The points sequence is enumerated inside the UI-thread call, so a lazy sequence runs
            // its work on the UI thread.
            Invoke(new Action(() =>
            {
                lock (_routeMarkerLock)
                {
                    foreach (var point in points)
                    {
                        _routeOverlay.Markers.Add(new RouteMarker(point));
                    }
                }
            }));
        }

        internal void AddEvents(IEnumerable<ILocalizedEvent> events)
        {
            // When no event mappings are configured, nothing happens, not even the switch to the
            // UI thread.
            if (_eventsSettings != null && _eventsSettings.Entries != null && _eventsSettings.Entries.Any())
            {
                var mapEventSettingses = _eventsSettings.Entries.ToList();
                Invoke(new Action(() =>
                {
                    // Events that have no matching mapping, no coordinate or no cached icon give
                    // null and are dropped before the overlay is touched.
                    var markers = events.Select(x => GetMarkerForEvent(x)).Where(x => x != null).ToList();
                    lock (_eventsOverlay)
                    {
                        foreach (var marker in markers)
                        {
                            _eventsOverlay.Markers.Add(marker);
                        }
                    }
                })
                    );
            }

        }

        private GMapMarker GetMarkerForEvent(ILocalizedEvent evt)
        {
            // A marker needs an IGenericEvent with a coordinate and a Type. The Type is matched
            // case-insensitively against EventName, and the first match wins. For example, Type
            // "brake" matches an entry named "Brake". That entry's icon must already be in the
            // cache. Markers share the cached Image rather than loading their own.
            var genericEvt = evt.Event as IGenericEvent;
            if (genericEvt != null && evt.Coordinate != null)
            {
                var eventType = genericEvt.Type;
                if (eventType != null)
                {
                    var setting = _eventsSettings.Entries.FirstOrDefault(x => eventType.Equals(x.EventName, StringComparison.OrdinalIgnoreCase));
                    if (setting != null)
                    {
                        lock (_eventsImageCache)
                        {
                            Image img;
                            if (_eventsImageCache.TryGetValue(setting.IconPath, out img))
                            {
                                var pos = new PointLatLng(evt.Coordinate.Latitude.Value,evt.Coordinate.Longitude.Value);
                                return new GMapIconMarker(pos, img);
                            }
                        }
                    }
                }
            }
            return null;
        }

        internal void ImportTiles(string path)
        {
            // The GMDB import runs on a thread-pool thread. If the import fails, nothing else
            // happens and ImportTilesDone is not raised.
            ThreadPool.QueueUserWorkItem(state =>
            {
                var result = GMaps.Instance.ImportFromGMDB(path);
                if (result)
                {
                    Invoke(new Action(() =>
                    {
                        // After ReloadMap, stepping the zoom down one level and back leaves it
                        // where it was. For example, 10 goes to 9 and then back to 10.
                        // ImportTilesDone is then raised on the UI thread.
                        var currentZoom = gMapControl1.Zoom;
                        gMapControl1.ReloadMap();
                        gMapControl1.Zoom = currentZoom - 1;
                        gMapControl1.Zoom = currentZoom;

                        if (ImportTilesDone != null)
                            ImportTilesDone(this, new ImportTilesDoneEventArgs
                            {
                                Path = path
                            });
                    }));
                }
            });
        }

        private void gMapControl1_OnMapDrag()
        {
            if (MapDragged != null)
                MapDragged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces every polygon on the recording-areas overlay with the given set. The sequence
        /// is enumerated once.
        /// </summary>
        internal void UpdateRecordingsAreas(IEnumerable<MapPolygon> recordingAreas)
        {
            _recordingLocationsOverlay.Polygons.Clear();
            foreach (var polygon in recordingAreas)
            {
                _recordingLocationsOverlay.Polygons.Add(polygon);
            }
        }

        internal void ClearRouteMarkers()
        {
            // Off the UI thread this queues itself with BeginInvoke and returns at once, so the
            // clearing happens later.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                            {
                                ClearRouteMarkers();
                            }));
                return;
            }
            lock (_routeMarkerLock)
            {
                _routeOverlay.Markers.Clear();
            }
            // The overlay list is copied first because overlays are removed from
            // gMapControl1.Overlays inside the loop.
            var overlays = gMapControl1.Overlays.ToList();
            foreach (var overlay in overlays)
            {
                // Every overlay that holds routes is removed from the map, including loaded
                // shapefile lines, not only the breadcrumb overlay; the past-routes overlay stays
                // on the map and only its routes are cleared.
                if (overlay == _pastRoutesOverlay)
                {
                    _pastRoutesOverlay.Routes.Clear();
                }
                else if (overlay.Routes.Any())
                {
                    gMapControl1.Overlays.Remove(overlay);
                }
            }
        }

        /// <summary>
        /// The file is read using the given source SRID, and its layer becomes a new overlay at the
        /// front of the list. The view then zooms to fit its markers and its routes. Any failure,
        /// whether reading or drawing, is shown to the user as the full exception text.
        /// </summary>
        internal void LoadShapeFile(string path, Color color, bool outlineOnly, int sourceSrid)
        {
            try
            {
                var layer = SHPFileLoader.ReadShape(path, sourceSrid);
                var overlay = new GMapOverlay(layer.Name);
                AddLayerToOverlay(layer, overlay, color, outlineOnly);
                gMapControl1.Overlays.Insert(0, overlay);
                gMapControl1.ZoomAndCenterMarkers(overlay.Id);
                gMapControl1.ZoomAndCenterRoutes(overlay.Id);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void AddLayerToOverlay(ILayer layer, GMapOverlay overlay, Color color, bool outlineOnly)
        {
            foreach (var feature in layer.Features)
            {
                // Every feature gets its own brush and pens. The fill is a backward-diagonal hatch
                // in the layer color unless outlineOnly is set, in which case it is transparent.
                // The 4-pixel pen draws both polygon outlines and lines.
                Brush brush = new SolidBrush(color);
                if (!outlineOnly)
                {
                    brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, color, Color.Transparent);
                }
                else
                {
                    brush = new SolidBrush(Color.Transparent);
                }
                var pen = new Pen(color);
                var routePen = new Pen(color, 4);
                var geomPolygon = feature.Geometry as IPolygon;

                if (geomPolygon != null)
                {
                    AddPolygonToOverlay(overlay, brush, routePen, geomPolygon);
                }
                else
                {
                    // A multipolygon adds each of its polygons. It then still runs the point and
                    // line checks below, which add nothing unless the geometry also implements
                    // those interfaces.
                    var geomMultiPolygon = feature.Geometry as IMultiPolygon;
                    if (geomMultiPolygon != null)
                    {
                        foreach (var polygon in geomMultiPolygon.Polygons)
                        {
                            AddPolygonToOverlay(overlay, brush, routePen, polygon);
                        }
                    }
                    var point = feature.Geometry as IPoint;
                    // A point becomes one colored marker at its first coordinate. A point with no
                    // coordinates is passed on to the line checks.
                    if (point != null && point.Coordinates.Any())
                    {
                        var marker = new RouteMarker(TransformPoints(point.Coordinates).First(), color);
                        overlay.Markers.Add(marker);
                    }
                    else
                    {
                        var geomMultiLine = feature.Geometry as IMultiLineString;
                        if (geomMultiLine != null)
                        {
                            foreach (var lineString in geomMultiLine.Geometries.OfType<ILineString>())
                            {
                                AddLineStringToOverlay(overlay, lineString, routePen);
                            }
                            // Multi-line features skip the single-line check below.
                            continue;
                        }

                        var geomLine = feature.Geometry as ILineString;
                        if (geomLine != null)
                        {
                            AddLineStringToOverlay(overlay, geomLine, routePen);
                        }
                    }
                }
            }
        }

        private void AddPolygonToOverlay(GMapOverlay overlay, Brush brush, Pen pen, IPolygon polygon)
        {
            // The coordinates are materialised with ToList, because the transform is a lazy
            // Select.
            var mapPolygon = new GMapPolygon(TransformPoints(polygon.Coordinates).ToList(), string.Empty);
            mapPolygon.Fill = brush;
            mapPolygon.Stroke = pen;
            overlay.Polygons.Add(mapPolygon);
        }

        private void AddLineStringToOverlay(GMapOverlay overlay, ILineString lineString, Pen pen)
        {
            var route = new GMapRoute(TransformPoints(lineString.Coordinates), string.Empty);
            route.Stroke = pen;
            overlay.Routes.Add(route);
        }

        /// <summary>
        /// X is taken as longitude and Y as latitude. For example, X 10.5 and Y 52.3 become
        /// PointLatLng(52.3, 10.5). The result is lazy and is recomputed on each enumeration.
        /// </summary>
        private IEnumerable<PointLatLng> TransformPoints(IEnumerable<ICoordinate> coordinates)
        {
            return coordinates.Select(x => new PointLatLng(x.Y, x.X));
        }

        internal void AddLoadedPaths(IEnumerable<List<PointLatLng>> paths)
        {
            // Empty paths are skipped before any route is built.
            foreach (var path in paths.Where(x => x.Any()))
            {
                AddLoadedPath(path);
            }
        }

        private void AddLoadedPath(List<PointLatLng> path)
        {
            // Off the UI thread this queues itself with BeginInvoke, so the routes appear later
            // and in the order they were queued.
            if (InvokeRequired)
            {
                BeginInvoke(new System.Action(() =>
                {
                    AddLoadedPath(path);
                }));
                return;
            }
            // Each past route gets a unique GUID name and is inserted at the front of the
            // past-routes overlay. The route overlay's contents are cleared by ClearRouteMarkers,
            // but the overlay itself is kept.
            var route = new GMapRoute(path, Guid.NewGuid().ToString());
            route.Stroke = new Pen(Color.Lime, 5);
            _pastRoutesOverlay.Routes.Insert(0, route);

            // Stepping the zoom down one level and back leaves it unchanged while prompting the
            // control to redraw with the new route.
            gMapControl1.Zoom -= 1;
            gMapControl1.Zoom += 1;
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // The Layers submenu is rebuilt on every opening, so it always matches the current
            // overlays and their visibility.
            layersToolStripMenuItem.DropDownItems.Clear();

            var map = contextMenuStrip1.SourceControl as GMapControl;
            if (map != null)
            {
                foreach (var overlay in map.Overlays)
                {
                    // The copy ensures each CheckedChanged handler toggles the visibility of its
                    // own overlay.
                    var localOverlay = overlay;
                    var menuItem = (ToolStripMenuItem)layersToolStripMenuItem.DropDownItems.Add(overlay.Id);
                    menuItem.CheckOnClick = true;
                    menuItem.Checked = overlay.IsVisibile;
                    menuItem.CheckedChanged += (s, args) => { localOverlay.IsVisibile = menuItem.Checked; };
                }
            }

            // The menu does not open if the source is not a GMapControl or there are no overlays
            // to list.
            if (layersToolStripMenuItem.DropDownItems.Count == 0)
                e.Cancel = true;
        }

        private System.ComponentModel.IContainer components;
        private GMap.NET.WindowsForms.GMapControl gMapControl1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem layersToolStripMenuItem;

        /// <summary>
        /// Sets the map's zoom range to 5 through 17 with a starting zoom of 5, turns off tile-load
        /// retries, paints empty tiles navy and hooks the map-drag event and the context menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gMapControl1 = new GMap.NET.WindowsForms.GMapControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.layersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gMapControl1
            // 
            this.gMapControl1.Bearing = 0F;
            this.gMapControl1.CanDragMap = true;
            this.gMapControl1.ContextMenuStrip = this.contextMenuStrip1;
            this.gMapControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gMapControl1.EmptyTileColor = System.Drawing.Color.Navy;
            this.gMapControl1.GrayScaleMode = false;
            this.gMapControl1.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShow;
            this.gMapControl1.LevelsKeepInMemmory = 5;
            this.gMapControl1.Location = new System.Drawing.Point(0, 0);
            this.gMapControl1.MarkersEnabled = true;
            this.gMapControl1.MaxZoom = 17;
            this.gMapControl1.MinZoom = 5;
            this.gMapControl1.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionWithoutCenter;
            this.gMapControl1.Name = "gMapControl1";
            this.gMapControl1.NegativeMode = false;
            this.gMapControl1.PolygonsEnabled = true;
            this.gMapControl1.RetryLoadTile = 0;
            this.gMapControl1.RoutesEnabled = true;
            this.gMapControl1.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Integer;
            this.gMapControl1.SelectedAreaFillColor = System.Drawing.Color.FromArgb(((byte)(33)), ((byte)(65)), ((byte)(105)), ((byte)(225)));
            this.gMapControl1.ShowTileGridLines = false;
            this.gMapControl1.Size = new System.Drawing.Size(878, 581);
            this.gMapControl1.TabIndex = 0;
            this.gMapControl1.Zoom = 5D;
            this.gMapControl1.OnMapDrag += new GMap.NET.MapDrag(this.gMapControl1_OnMapDrag);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.layersToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 48);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // layersToolStripMenuItem
            // 
            this.layersToolStripMenuItem.Name = "layersToolStripMenuItem";
            this.layersToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.layersToolStripMenuItem.Text = "Layers";
            // 
            // MapTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.gMapControl1);
            this.Name = "MapTab";
            this.Size = new System.Drawing.Size(878, 581);
            this.Load += new System.EventHandler(this.MapTab_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Carries the path of the GMDB file that was imported successfully.
        /// </summary>
        public class ImportTilesDoneEventArgs : EventArgs
        {
            public string Path { get; set; }
        }

        /// <summary>
        /// Carries the finished polygon, which has already been removed from the drawing overlay.
        /// </summary>
        internal class PolygonDrawingCompletedEventArgs : EventArgs
        {
            public MapPolygon Polygon { get; set; }
        }
    }
}
