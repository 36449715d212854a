// Stand-in for NetTopologySuite 1.x (namespace NetTopologySuite): the default geometry services,
// which make this assembly's GeometryFactory.
using GeoAPI;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;

namespace NetTopologySuite
{
    public class NtsGeometryServices : IGeometryServices
    {
        public NtsGeometryServices()
        {
            DefaultCoordinateSequenceFactory = CoordinateArraySequenceFactory.Instance;
            DefaultPrecisionModel = new PrecisionModel(PrecisionModels.Floating);
        }

        public int DefaultSRID { get; set; }
        public ICoordinateSequenceFactory DefaultCoordinateSequenceFactory { get; private set; }
        public IPrecisionModel DefaultPrecisionModel { get; private set; }

        public IPrecisionModel CreatePrecisionModel(PrecisionModels modelType) { return new PrecisionModel(modelType); }
        public IPrecisionModel CreatePrecisionModel(IPrecisionModel modelType) { return new PrecisionModel(modelType); }
        public IPrecisionModel CreatePrecisionModel(double scale) { return new PrecisionModel(scale); }

        public IGeometryFactory CreateGeometryFactory() { return CreateGeometryFactory(DefaultSRID); }
        public IGeometryFactory CreateGeometryFactory(int srid) { return CreateGeometryFactory(DefaultPrecisionModel, srid); }
        public IGeometryFactory CreateGeometryFactory(ICoordinateSequenceFactory f) { return CreateGeometryFactory(DefaultPrecisionModel, DefaultSRID, f); }
        public IGeometryFactory CreateGeometryFactory(IPrecisionModel pm) { return CreateGeometryFactory(pm, DefaultSRID); }
        public IGeometryFactory CreateGeometryFactory(IPrecisionModel pm, int srid) { return CreateGeometryFactory(pm, srid, DefaultCoordinateSequenceFactory); }
        /// <summary>
        /// Each call builds a new GeometryFactory in this stub, whereas NetTopologySuite 1.x keeps
        /// one factory for each precision model, SRID and sequence factory and hands that same
        /// factory back on later calls.
        /// </summary>
        public IGeometryFactory CreateGeometryFactory(IPrecisionModel pm, int srid, ICoordinateSequenceFactory f) { return new GeometryFactory(pm, srid, f); }

        /// <summary>No configuration file is kept by this stand-in; the defaults stay as they are.</summary>
        public void ReadConfiguration() { }
        public void WriteConfiguration() { }
    }
}
