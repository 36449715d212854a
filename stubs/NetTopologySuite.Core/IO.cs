// Stand-in for NetTopologySuite 1.x (NetTopologySuite.IO): WKT and WKB readers and writers with
// the 1.x members (HandleOrdinates, HandleSRID). Parsing and writing are done by NetTopologySuite
// 2.x; results are rebuilt through the reader's 1.x geometry factory.
extern alias NTS2;
using GeoAPI;
using GeoAPI.Geometries;
using N2 = NTS2::NetTopologySuite;

namespace NetTopologySuite.IO
{
    public class WKTReader
    {
        private readonly IGeometryFactory _factory;

        public WKTReader() : this(Geometries.GeometryFactory.Default) { }
        public WKTReader(IGeometryFactory factory) { _factory = factory; HandleOrdinates = Ordinates.XYZ; }

        public Ordinates HandleOrdinates { get; set; }

        /// <summary>A null or malformed text throws; an "SRID=n;" prefix sets the SRID.</summary>
        public IGeometry Read(string wellKnownText)
        {
            var g = new N2.IO.WKTReader { IsOldNtsCoordinateSyntaxAllowed = true }.Read(wellKnownText);
            var r = Nts2.From(g, _factory, (HandleOrdinates & Ordinates.Z) != 0);
            if (g.SRID <= 0) r.SRID = _factory.SRID;
            return r;
        }
    }

    public class WKTWriter
    {
        public WKTWriter() { HandleOrdinates = Ordinates.XY; }

        public Ordinates HandleOrdinates { get; set; }
        public bool HandleSRID { get; set; }

        /// <summary>Z is written only when asked for and present; HandleSRID prefixes "SRID=n;".</summary>
        public string Write(IGeometry geometry)
        {
            var writer = new N2.IO.WKTWriter((HandleOrdinates & Ordinates.Z) != 0 ? 3 : 2);
            var text = writer.Write(Nts2.To(geometry));
            return HandleSRID ? "SRID=" + geometry.SRID + ";" + text : text;
        }
    }

    public class WKBReader
    {
        private readonly IGeometryFactory _factory;

        public WKBReader() : this(Geometries.GeometryFactory.Default) { }
        public WKBReader(IGeometryServices services) : this(services.CreateGeometryFactory()) { }
        public WKBReader(IGeometryFactory factory) { _factory = factory; HandleOrdinates = Ordinates.XYZ; }

        public Ordinates HandleOrdinates { get; set; }

        /// <summary>Reads OGC, ISO and extended WKB; bad bytes throw.</summary>
        public IGeometry Read(byte[] data)
        {
            var g = new N2.IO.WKBReader().Read(data);
            var r = Nts2.From(g, _factory, (HandleOrdinates & Ordinates.Z) != 0);
            if (g.SRID <= 0) r.SRID = _factory.SRID;
            return r;
        }
    }

    public class WKBWriter
    {
        public WKBWriter() { HandleOrdinates = Ordinates.XY; }

        public Ordinates HandleOrdinates { get; set; }
        public bool HandleSRID { get; set; }

        /// <summary>Little-endian extended WKB; Z and the SRID only when asked for.</summary>
        public byte[] Write(IGeometry geometry)
        {
            var writer = new N2.IO.WKBWriter(N2.IO.ByteOrder.LittleEndian, HandleSRID,
                (HandleOrdinates & Ordinates.Z) != 0, (HandleOrdinates & Ordinates.M) != 0);
            return writer.Write(Nts2.To(geometry));
        }
    }
}
