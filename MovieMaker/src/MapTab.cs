/*
 * A WinForms control that hosts a GMap.NET map with two overlays: yellow breadcrumb dots added
 * through AddBreadCrumb, and one red dot that SetCurrentPosition moves while recentring the map on
 * it. Marker clicks are passed on through ClickedMarker. Every paint calls FitBreadCrumbs, which
 * zooms the map to the breadcrumbs once.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace MovieMaker
{
    /// <summary>
    /// The GPS map: one breadcrumb per frame (its tool tip is the frame index) and a marker at the
    /// current frame's position, which the map follows. Clicking a breadcrumb raises ClickedMarker
    /// with the breadcrumb as sender.
    /// </summary>
    public class MapTab : UserControl
    {
        private readonly GMapControl _map = new GMapControl();
        private readonly GMapOverlay _breadCrumbs = new GMapOverlay("breadcrumbs");
        private readonly GMapOverlay _position = new GMapOverlay("position");
        private readonly DotMarker _current = new DotMarker(PointLatLng.Empty, 11, Brushes.Red);
        /// <summary>
        /// Set only when SetZoomToFitRect reports success, so each later paint retries the fit
        /// until then.
        /// </summary>
        private bool _fitted;

        public MapTab()
        {
            _map.Dock = DockStyle.Fill;
            _map.Zoom = 17;
            _map.DragButton = MouseButtons.Left;
            _map.EmptyTileColor = Color.FromArgb(32, 48, 64);
            _map.Overlays.Add(_breadCrumbs);
            _map.Overlays.Add(_position);
            _position.Markers.Add(_current);
            // Keeps the red dot out of hit testing, so clicks reach the breadcrumbs under it.
            _current.IsHitTestVisible = false;
            _map.OnMarkerClick += (marker, e) =>
            {
                if (ClickedMarker != null)
                {
                    ClickedMarker(marker, e);
                }
            };
            _map.Paint += (sender, e) => FitBreadCrumbs();
            Controls.Add(_map);
        }

        public event EventHandler ClickedMarker;

        public void AddBreadCrumb(PointLatLng point, int index, int size)
        {
            _breadCrumbs.Markers.Add(new DotMarker(point, size, Brushes.Yellow) { ToolTipText = index.ToString() });
        }

        public void SetCurrentPosition(double latitude, double longitude)
        {
            _current.Position = new PointLatLng(latitude, longitude);
            _map.Position = _current.Position;
        }

        /// <summary>
        /// The first time the map is drawn, it zooms to show all breadcrumbs.
        /// </summary>
        private void FitBreadCrumbs()
        {
            // With fewer than two breadcrumbs nothing happens and _fitted stays false.
            if (!_fitted && _breadCrumbs.Markers.Count > 1)
            {
                var crumbs = _breadCrumbs.Markers.Select(x => x.Position).ToList();
                // Left and right are the smallest and largest longitudes, and top and bottom are
                // the largest and smallest latitudes. For example, crumbs at (lat 10, lng 20) and
                // (lat 11, lng 22) give left 20, top 11, right 22, bottom 10.
                _fitted = _map.SetZoomToFitRect(RectLatLng.FromLTRB(crumbs.Min(x => x.Lng), crumbs.Max(x => x.Lat), crumbs.Max(x => x.Lng), crumbs.Min(x => x.Lat)));
                // Recentres on the current frame after the zoom change.
                _map.Position = _current.Position;
            }
        }

        private class DotMarker : GMapMarker
        {
            private readonly Brush _brush;

            public DotMarker(PointLatLng position, int size, Brush brush) : base(position)
            {
                _brush = brush;
                Size = new Size(size, size);
                // Shifts the square up and left by half its size so the dot is centred on its
                // position. Size 11 gives an offset of (-5, -5) because of integer division.
                Offset = new Point(-size / 2, -size / 2);
            }

            public override void OnRender(Graphics g)
            {
                g.FillEllipse(_brush, LocalArea);
                g.DrawEllipse(Pens.Black, LocalArea);
            }
        }
    }
}
