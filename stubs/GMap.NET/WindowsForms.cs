// Stand-in for GMap.NET.WindowsForms (GMap.NET is not served): a map control that draws its
// overlays' polygons, routes and markers in Web Mercator on a plain background (tiles come from
// outside servers that these machines cannot reach), pans by dragging, zooms with the wheel and
// reports clicks on polygons and markers.
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    public enum HelperLineOptions { DontShow, ShowAlways, ShowOnModifierKey }

    public enum ScaleModes { Integer, Fractional }

    public delegate void PolygonClick(GMapPolygon item, MouseEventArgs e);

    public delegate void MarkerClick(GMapMarker item, MouseEventArgs e);

    public class GMapControl : UserControl
    {
        private const double TileSize = 256;
        private double _zoom;
        private PointLatLng _position;
        private Point? _dragStart;
        private PointLatLng _dragStartPosition;

        public GMapControl()
        {
            DoubleBuffered = true;
            Overlays = new ObservableCollection<GMapOverlay>();
            Overlays.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (GMapOverlay o in e.NewItems) o.Control = this;
                Invalidate();
            };
        }

        public event MapDrag OnMapDrag;
        public event PolygonClick OnPolygonClick;
        public event MarkerClick OnMarkerClick;

        public ObservableCollection<GMapOverlay> Overlays { get; private set; }
        public GMaps Manager { get { return GMaps.Instance; } }
        public GMapProvider MapProvider { get; set; } = GMapProviders.EmptyProvider;
        public int MinZoom { get; set; }
        public int MaxZoom { get; set; } = 24;
        /// <summary>
        /// Bearing is only stored in this stub and never used in drawing or in converting
        /// coordinates, unlike GMap.NET, where it rotates the map.
        /// </summary>
        public float Bearing { get; set; }
        public bool CanDragMap { get; set; } = true;
        public MouseButtons DragButton { get; set; } = MouseButtons.Right;
        public Color EmptyTileColor { get; set; } = Color.Navy;
        public bool GrayScaleMode { get; set; }
        public bool NegativeMode { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public int LevelsKeepInMemmory { get; set; }
        public bool MarkersEnabled { get; set; } = true;
        public bool PolygonsEnabled { get; set; } = true;
        public bool RoutesEnabled { get; set; } = true;
        public MouseWheelZoomType MouseWheelZoomType { get; set; }
        public int RetryLoadTile { get; set; }
        public ScaleModes ScaleMode { get; set; }
        public Color SelectedAreaFillColor { get; set; }
        public bool ShowTileGridLines { get; set; }

        public double Zoom
        {
            get { return _zoom; }
            set { _zoom = Math.Max(MinZoom, Math.Min(MaxZoom, value)); Invalidate(); }
        }

        public PointLatLng Position
        {
            get { return _position; }
            set { _position = value; Invalidate(); }
        }

        public RectLatLng ViewArea
        {
            get
            {
                var tl = FromLocalToLatLng(0, 0);
                var br = FromLocalToLatLng(Width, Height);
                return RectLatLng.FromLTRB(tl.Lng, tl.Lat, br.Lng, br.Lat);
            }
        }

        private double MapSize { get { return TileSize * Math.Pow(2, _zoom); } }

        private PointF ToPixel(PointLatLng p)
        {
            double lat = Math.Max(-85.05112878, Math.Min(85.05112878, p.Lat));
            double sin = Math.Sin(lat * Math.PI / 180);
            double x = (p.Lng + 180) / 360 * MapSize;
            double y = (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * MapSize;
            return new PointF((float)x, (float)y);
        }

        private PointLatLng FromPixel(double x, double y)
        {
            double lng = x / MapSize * 360 - 180;
            double n = Math.PI - 2 * Math.PI * y / MapSize;
            double lat = 180 / Math.PI * Math.Atan(Math.Sinh(n));
            return new PointLatLng(lat, lng);
        }

        /// <summary>
        /// Returns a System.Drawing.Point in this stub, rounded from the pixel offset to the
        /// centre, where GMap.NET returns its own GPoint.
        /// </summary>
        public Point FromLatLngToLocal(PointLatLng point)
        {
            var p = ToPixel(point);
            var c = ToPixel(_position);
            return new Point((int)Math.Round(p.X - c.X + Width / 2.0), (int)Math.Round(p.Y - c.Y + Height / 2.0));
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            var c = ToPixel(_position);
            return FromPixel(c.X + x - Width / 2.0, c.Y + y - Height / 2.0);
        }

        /// <summary>Centres the map on the rectangle at the largest zoom that shows it whole.</summary>
        public bool SetZoomToFitRect(RectLatLng rect)
        {
            if (rect.WidthLng <= 0 && rect.HeightLat <= 0)
                return false;
            _position = rect.LocationMiddle;
            for (int z = MaxZoom; z >= MinZoom; z--)
            {
                _zoom = z;
                var tl = ToPixel(new PointLatLng(rect.Top, rect.Left));
                var br = ToPixel(new PointLatLng(rect.Bottom, rect.Right));
                if (br.X - tl.X <= Width && br.Y - tl.Y <= Height)
                    break;
            }
            Invalidate();
            return true;
        }

        /// <summary>Fits the map to the markers of the overlay with that id (all overlays for null).</summary>
        public bool ZoomAndCenterMarkers(string overlayId)
        {
            return ZoomToFit(Overlays.Where(o => overlayId == null || o.Id == overlayId).SelectMany(o => o.Markers).Select(m => m.Position));
        }

        /// <summary>Fits the map to the routes of the overlay with that id (all overlays for null).</summary>
        public bool ZoomAndCenterRoutes(string overlayId)
        {
            return ZoomToFit(Overlays.Where(o => overlayId == null || o.Id == overlayId).SelectMany(o => o.Routes).SelectMany(r => r.Points));
        }

        private bool ZoomToFit(IEnumerable<PointLatLng> points)
        {
            var list = points.ToList();
            if (list.Count == 0)
                return false;
            return SetZoomToFitRect(RectLatLng.FromLTRB(list.Min(p => p.Lng), list.Max(p => p.Lat), list.Max(p => p.Lng), list.Min(p => p.Lat)));
        }

        /// <summary>
        /// These only repaint, as OnPaint converts every point again on each paint in this stub.
        /// </summary>
        public void UpdatePolygonLocalPosition(GMapPolygon polygon) { Invalidate(); }
        public void UpdateRouteLocalPosition(GMapRoute route) { Invalidate(); }
        public void UpdateMarkerLocalPosition(GMapMarker marker) { PlaceMarker(marker); Invalidate(); }
        public void ReloadMap() { Invalidate(); }

        private void PlaceMarker(GMapMarker m)
        {
            m.LocalPosition = FromLatLngToLocal(m.Position);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(EmptyTileColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (var overlay in Overlays.ToList().Where(o => o.IsVisibile))
            {
                if (PolygonsEnabled)
                    foreach (var polygon in overlay.Polygons.ToList().Where(p => p.IsVisible && p.Points.Count > 1))
                    {
                        var pts = polygon.Points.Select(FromLatLngToLocal).ToArray();
                        if (polygon.Fill != null) g.FillPolygon(polygon.Fill, pts);
                        if (polygon.Stroke != null) g.DrawPolygon(polygon.Stroke, pts);
                    }
                if (RoutesEnabled)
                    foreach (var route in overlay.Routes.ToList().Where(r => r.IsVisible && r.Points.Count > 1))
                        g.DrawLines(route.Stroke, route.Points.Select(FromLatLngToLocal).ToArray());
                if (MarkersEnabled)
                    foreach (var marker in overlay.Markers.ToList().Where(m => m.IsVisible))
                    {
                        PlaceMarker(marker);
                        marker.OnRender(g);
                    }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanDragMap && e.Button == DragButton)
            {
                _dragStart = e.Location;
                _dragStartPosition = _position;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragStart.HasValue && (e.X != _dragStart.Value.X || e.Y != _dragStart.Value.Y))
            {
                var c = ToPixel(_dragStartPosition);
                Position = FromPixel(c.X - (e.X - _dragStart.Value.X), c.Y - (e.Y - _dragStart.Value.Y));
                OnMapDrag?.Invoke();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _dragStart = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            var pos = FromLocalToLatLng(e.X, e.Y);
            foreach (var overlay in Overlays.ToList().Where(o => o.IsVisibile))
            {
                foreach (var marker in overlay.Markers.ToList().Where(m => m.IsVisible && m.IsHitTestVisible))
                {
                    PlaceMarker(marker);
                    if (marker.LocalArea.Contains(e.Location))
                        OnMarkerClick?.Invoke(marker, e);
                }
                foreach (var polygon in overlay.Polygons.ToList().Where(p => p.IsVisible && p.IsHitTestVisible))
                    if (polygon.IsInside(pos))
                        OnPolygonClick?.Invoke(polygon, e);
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var before = FromLocalToLatLng(e.X, e.Y);
            Zoom = Zoom + (e.Delta > 0 ? 1 : -1);
            // Every type other than ViewCenter is handled alike in this stub, so
            // MousePositionAndCenter does not then move the point under the mouse to the centre,
            // as GMap.NET does.
            if (MouseWheelZoomType != MouseWheelZoomType.ViewCenter)
            {
                // Keeps the point under the mouse where it was.
                var after = FromLocalToLatLng(e.X, e.Y);
                Position = new PointLatLng(_position.Lat + before.Lat - after.Lat, _position.Lng + before.Lng - after.Lng);
            }
            base.OnMouseWheel(e);
        }
    }

    public class GMapOverlay
    {
        private bool _isVisible = true;

        public GMapOverlay() : this(string.Empty) { }

        public GMapOverlay(string id)
        {
            Id = id;
            Markers = new ObservableCollection<GMapMarker>();
            Polygons = new ObservableCollection<GMapPolygon>();
            Routes = new ObservableCollection<GMapRoute>();
            NotifyCollectionChangedEventHandler changed = (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (var item in e.NewItems.OfType<GMapMarker>()) item.Overlay = this;
                Control?.Invalidate();
            };
            Markers.CollectionChanged += changed;
            Polygons.CollectionChanged += changed;
            Routes.CollectionChanged += changed;
        }

        public string Id { get; set; }
        public GMapControl Control { get; internal set; }
        public ObservableCollection<GMapMarker> Markers { get; private set; }
        public ObservableCollection<GMapPolygon> Polygons { get; private set; }
        public ObservableCollection<GMapRoute> Routes { get; private set; }

        public bool IsVisibile
        {
            get { return _isVisible; }
            set { _isVisible = value; Control?.Invalidate(); }
        }
    }

    public abstract class GMapMarker : IDisposable
    {
        protected GMapMarker(PointLatLng pos) { Position = pos; }

        public PointLatLng Position { get; set; }
        public GMapOverlay Overlay { get; internal set; }
        public Size Size { get; set; }
        public Point Offset { get; set; }
        public Point LocalPosition { get; set; }
        public Rectangle LocalArea
        {
            get { return new Rectangle(LocalPosition.X + Offset.X, LocalPosition.Y + Offset.Y, Size.Width, Size.Height); }
        }
        public string ToolTipText { get; set; }
        public object Tag { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsHitTestVisible { get; set; } = true;

        public virtual void OnRender(Graphics g) { }

        public virtual void Dispose() { }
    }

    public class GMapPolygon
    {
        public GMapPolygon(List<PointLatLng> points, string name)
        {
            Points = points;
            Name = name;
        }

        public string Name { get; set; }
        public List<PointLatLng> Points { get; private set; }
        public Pen Stroke { get; set; } = new Pen(Color.FromArgb(155, Color.MidnightBlue), 5);
        public Brush Fill { get; set; } = new SolidBrush(Color.FromArgb(155, Color.AliceBlue));
        public object Tag { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsHitTestVisible { get; set; }

        /// <summary>Ray casting in degrees.</summary>
        public bool IsInside(PointLatLng p)
        {
            bool inside = false;
            for (int i = 0, j = Points.Count - 1; i < Points.Count; j = i++)
            {
                var a = Points[i];
                var b = Points[j];
                if ((a.Lat > p.Lat) != (b.Lat > p.Lat) &&
                    p.Lng < (b.Lng - a.Lng) * (p.Lat - a.Lat) / (b.Lat - a.Lat) + a.Lng)
                    inside = !inside;
            }
            return inside;
        }
    }

    public class GMapRoute
    {
        public GMapRoute(IEnumerable<PointLatLng> points, string name)
        {
            Points = points.ToList();
            Name = name;
        }

        public string Name { get; set; }
        public List<PointLatLng> Points { get; private set; }
        public Pen Stroke { get; set; } = new Pen(Color.FromArgb(144, Color.MidnightBlue), 5);
        public object Tag { get; set; }
        public bool IsVisible { get; set; } = true;
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    /// <summary>A marker drawn as its bitmap, centred on its position.</summary>
    public class GMarkerGoogle : GMapMarker
    {
        private readonly Bitmap _bitmap;

        public GMarkerGoogle(PointLatLng p, Bitmap bitmap) : base(p)
        {
            _bitmap = bitmap;
            Size = bitmap.Size;
            Offset = new Point(-Size.Width / 2, -Size.Height / 2);
        }

        public override void OnRender(Graphics g)
        {
            g.DrawImage(_bitmap, LocalArea);
        }
    }
}
