using System.Drawing;

namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// Where a connection leaves or enters a pipeline box: the box's bounds and the side used
    /// </summary>
    internal class ConnectorInfo
    {
        public ConnectorInfo(Point location, Size size, ConnectorOrientation orientation)
        {
            Bounds = new Rectangle(location, size);
            Orientation = orientation;
        }

        public Rectangle Bounds { get; private set; }

        public ConnectorOrientation Orientation { get; private set; }

        /// <summary>
        /// The middle of the box's side given by the orientation; the box's centre for None
        /// </summary>
        public Point Position
        {
            get
            {
                var centre = new Point(Bounds.Left + Bounds.Width / 2, Bounds.Top + Bounds.Height / 2);
                switch (Orientation)
                {
                    case ConnectorOrientation.Left:
                        return new Point(Bounds.Left, centre.Y);
                    case ConnectorOrientation.Top:
                        return new Point(centre.X, Bounds.Top);
                    case ConnectorOrientation.Right:
                        return new Point(Bounds.Right, centre.Y);
                    case ConnectorOrientation.Bottom:
                        return new Point(centre.X, Bounds.Bottom);
                    default:
                        return centre;
                }
            }
        }
    }
}
