using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;
using Telviren.SDK.Data.FileFormat;

namespace PositionFixer.Views.map
{
    /// <summary>
    /// The positions of a frames.xml as a route on a map, zoomed to fit.
    /// </summary>
    public class GenericMap : Form
    {
        private readonly GMapControl _map = new GMapControl { Dock = DockStyle.Fill, MinZoom = 0, MaxZoom = 24 };

        public GenericMap(FileInfo frames)
        {
            Text = "Map " + frames.FullName;
            ClientSize = new System.Drawing.Size(800, 600);
            Controls.Add(_map);

            var set = new FramesDataSet();
            set.ReadXml(frames.FullName);
            // A file with no Location rows gives an empty list, and then no zoom is set.
            Points = set.Location.Select(x => new PointLatLng(x.Lattitude, x.Longtitude)).ToList();
            var overlay = new GMapOverlay("frames");
            overlay.Routes.Add(new GMapRoute(Points, "frames") { Stroke = new System.Drawing.Pen(System.Drawing.Color.Red, 3) });
            _map.Overlays.Add(overlay);
            // Zooming waits for Load, when the control has its size.
            Load += (s, e) =>
            {
                if (Points.Any())
                {
                    // Top is the largest latitude and bottom the smallest. Example: latitudes 52.0
                    // to 52.1 and longitudes 4.3 to 4.5 give left 4.3, top 52.1, right 4.5, bottom
                    // 52.0.
                    _map.SetZoomToFitRect(RectLatLng.FromLTRB(Points.Min(p => p.Lng), Points.Max(p => p.Lat), Points.Max(p => p.Lng), Points.Min(p => p.Lat)));
                }
            };
        }

        private List<PointLatLng> Points { get; set; }
    }
}
