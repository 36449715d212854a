// Stand-in for NetTopologySuite 1.x: ShapefileDataReader, as Telviren.SDK's SHPFileLoader reads a
// shapefile, handed on to the served NetTopologySuite.IO.Esri.Shapefile (over NTS 2.x).
extern alias NTS2;
using System;
using System.Linq;
using GeoAPI.Geometries;
using Esri = NTS2::NetTopologySuite.IO.Esri;

namespace NetTopologySuite.IO
{
    public class ShapefileDataReader : IDisposable
    {
        private readonly string _path;
        private readonly IGeometryFactory _factory;
        private Esri.Shapefiles.Readers.ShapefileReader _reader;

        public ShapefileDataReader(string filename, IGeometryFactory geometryFactory)
        {
            _path = filename;
            _factory = geometryFactory;
            Reset();
            var box = _reader.BoundingBox;
            ShapeHeader = new ShapefileHeader { Bounds = new Envelope(box.MinX, box.MaxX, box.MinY, box.MaxY) };
            DbaseHeader = new DbaseFileHeader
            {
                Fields = _reader.Fields.Select(f => new DbaseFieldDescriptor { Name = f.Name }).ToArray()
            };
        }

        public ShapefileHeader ShapeHeader { get; private set; }

        public DbaseFileHeader DbaseHeader { get; private set; }

        public IGeometry Geometry { get; private set; }

        /// <summary>Goes back to before the first record.</summary>
        public void Reset()
        {
            _reader?.Dispose();
            _reader = Esri.Shapefile.OpenRead(_path);
            Geometry = null;
        }

        public bool Read()
        {
            if (!_reader.Read())
                return false;
            Geometry = Nts2.From(_reader.Geometry, _factory);
            return true;
        }

        /// <summary>The value of the i-th column of the current record: 0 is the geometry, and i the
        /// (i - 1)-th dBase field.</summary>
        public object GetValue(int i)
        {
            return i == 0 ? Geometry : _reader.Fields[i - 1].Value;
        }

        public void Dispose()
        {
            _reader?.Dispose();
        }
    }

    public class ShapefileHeader
    {
        public Envelope Bounds { get; set; }
    }

    public class DbaseFileHeader
    {
        public int NumFields { get { return Fields.Length; } }

        public DbaseFieldDescriptor[] Fields { get; set; }
    }

    public class DbaseFieldDescriptor
    {
        public string Name { get; set; }
    }
}
