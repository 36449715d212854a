/*
 * Presents a GMap.NET polygon as a recording area. The name and behaviour it reports are read from
 * the attached PolygonData. Point tests are handed to the polygon's own IsInside check.
 */
using GMap.NET;
using GMap.NET.WindowsForms;
using System.Collections.Generic;

namespace Telviren.Recorder.Frontend.Tabs
{
    public class MapPolygon : GMapPolygon, IRecordingArea
    {
        public PolygonData Data { get; set; }

        public class PolygonData
        {
            public string RecordingName { get; internal set; }
            public RecordingBehaviour Behaviour { get; internal set; }
        }

        public string RecordingName { get { return Data.RecordingName; } }
        public RecordingBehaviour Behaviour { get { return Data.Behaviour; } }

        public MapPolygon() : base(new List<PointLatLng>(), "") { }

        public MapPolygon(List<PointLatLng> points, string name) :
            base(points, name) 
        {
            Data = new PolygonData();
        }

        public bool ContainsPoint(double longitude, double latitude)
        {
            // PointLatLng takes latitude first, so the arguments are swapped from this method's
            // longitude-then-latitude order.
            return IsInside(new PointLatLng(latitude, longitude));
        }
    }
}
