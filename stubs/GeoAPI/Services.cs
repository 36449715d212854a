// Stand-in for GeoAPI (namespace GeoAPI): the geometry services interface and the global
// provider that holds the services the program registered.
using GeoAPI.Geometries;

namespace GeoAPI
{
    public interface IGeometryServices
    {
        int DefaultSRID { get; }
        ICoordinateSequenceFactory DefaultCoordinateSequenceFactory { get; }
        IPrecisionModel DefaultPrecisionModel { get; }
        IPrecisionModel CreatePrecisionModel(PrecisionModels modelType);
        IPrecisionModel CreatePrecisionModel(IPrecisionModel modelType);
        IPrecisionModel CreatePrecisionModel(double scale);
        IGeometryFactory CreateGeometryFactory();
        IGeometryFactory CreateGeometryFactory(int srid);
        IGeometryFactory CreateGeometryFactory(ICoordinateSequenceFactory coordinateSequenceFactory);
        IGeometryFactory CreateGeometryFactory(IPrecisionModel precisionModel);
        IGeometryFactory CreateGeometryFactory(IPrecisionModel precisionModel, int srid);
        IGeometryFactory CreateGeometryFactory(IPrecisionModel precisionModel, int srid, ICoordinateSequenceFactory coordinateSequenceFactory);
        void ReadConfiguration();
        void WriteConfiguration();
    }

    /// <summary>
    /// Holds the geometry services in use; reading it before anything was set throws, as nothing
    /// here knows an implementation.
    /// </summary>
    public static class GeometryServiceProvider
    {
        private static volatile IGeometryServices _instance;

        public static IGeometryServices Instance
        {
            get
            {
                if (_instance == null)
                    throw new System.InvalidOperationException("No GeoAPI geometry services have been set.");
                return _instance;
            }
            set { _instance = value ?? throw new System.ArgumentNullException(nameof(value)); }
        }
    }
}
