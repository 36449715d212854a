/*
 * Draws a map route point as a filled 5×5 ellipse in its color, red unless another color is given.
 */
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace Telviren.Recorder.Frontend.Tabs
{
	public class RouteMarker : GMapMarker
	{
		public Color Color { get; set; }

		public RouteMarker(PointLatLng point)
			: this(point, Color.Red)
		{
		}

		public RouteMarker(PointLatLng point, Color color)
			: base(point)
		{
			Color = color;
			Size = new Size(5, 5);
		}

		public override void OnRender(Graphics g)
		{
			// The brush is disposed after each render; it fills the marker's LocalArea.
			using (Brush brush = new SolidBrush(Color))
			{
				g.FillEllipse(brush, LocalArea);
			}
		}
	}
}
