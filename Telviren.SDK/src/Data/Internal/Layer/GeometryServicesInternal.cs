namespace Telviren.SDK.Data.Internal.Layer
{
    /// <summary>
    /// GeoAPI geometry services whose configuration, precision models and defaults are all
    /// forwarded to NetTopologySuite's NtsGeometryServices.
    /// </summary>
    internal class GeometryServicesInternal : GeoAPI.IGeometryServices
    {
        public static GeoAPI.IGeometryServices Instance
        {
            get { return _instance; }
        }

        #region IGeometryServices Members

        /// <summary>
        /// Every overload ends here, with the precision model, SRID and sequence factory passed on
        /// to a fresh GeometryFactoryInternal.
        /// </summary>
        public GeoAPI.Geometries.IGeometryFactory CreateGeometryFactory(GeoAPI.Geometries.IPrecisionModel precisionModel,
                                                             int srid,
                                                             GeoAPI.Geometries.ICoordinateSequenceFactory coordinateSequenceFactory)
        {
            return new GeometryFactoryInternal(precisionModel, srid, coordinateSequenceFactory);
        }

        /// <summary>
        /// Use the <paramref name="coordinateSequenceFactory"/>, <see cref="DefaultPrecisionModel"/> and 
        /// <see cref="DefaultSRID"/>.
        /// </summary>
        /// <param name="coordinateSequenceFactory"></param>
        /// <returns></returns>
        public GeoAPI.Geometries.IGeometryFactory CreateGeometryFactory(GeoAPI.Geometries.ICoordinateSequenceFactory coordinateSequenceFactory)
        {
            return CreateGeometryFactory(DefaultPrecisionModel, DefaultSRID, coordinateSequenceFactory);
        }

        /// <summary>
        /// Use the <paramref name="precisionModel"/>, <see cref="DefaultSRID"/> and the 
        /// <see cref="DefaultCoordinateSequenceFactory"/>.
        /// </summary>
        /// <param name="precisionModel"></param>
        /// <returns></returns>
        public GeoAPI.Geometries.IGeometryFactory CreateGeometryFactory(GeoAPI.Geometries.IPrecisionModel precisionModel)
        {
            return CreateGeometryFactory(precisionModel, DefaultSRID, DefaultCoordinateSequenceFactory);
        }

        /// <summary>
        /// Use the <paramref name="precisionModel"/>, <paramref name="srid"/> and the 
        /// <see cref="DefaultCoordinateSequenceFactory"/>.
        /// </summary>
        /// <param name="precisionModel"></param>
        /// <param name="srid"></param>
        /// <returns></returns>
        public GeoAPI.Geometries.IGeometryFactory CreateGeometryFactory(GeoAPI.Geometries.IPrecisionModel precisionModel, int srid)
        {
            return CreateGeometryFactory(precisionModel, srid, DefaultCoordinateSequenceFactory);
        }

        /// <summary>
        /// Use the <see cref="DefaultPrecisionModel"/> and the <see cref="DefaultCoordinateSequenceFactory"/>.
        /// </summary>
        /// <returns></returns>
        public GeoAPI.Geometries.IGeometryFactory CreateGeometryFactory()
        {
            // Only the SRID is passed; the precision model and sequence factory defaults are
            // filled in by the overload taking an int.
            return CreateGeometryFactory(DefaultSRID);          
        }

        /// <summary>
        /// Use the <paramref name="srid"/> and the <see cref="DefaultCoordinateSequenceFactory"/>.
        /// </summary>
        /// <param name="srid"></param>
        /// <returns></returns>
        public GeoAPI.Geometries.IGeometryFactory CreateGeometryFactory(int srid)
        {
            return CreateGeometryFactory(DefaultPrecisionModel, srid, DefaultCoordinateSequenceFactory);
        }

        /// <summary>
        /// Creates a precision model based on the given scale.
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public GeoAPI.Geometries.IPrecisionModel CreatePrecisionModel(double scale)
        {
            return _defaultImplementation.CreatePrecisionModel(scale);
        }

        /// <summary>
        /// Creates a precision model as a copy of the given model.
        /// </summary>
        /// <param name="modelType"></param>
        /// <returns></returns>
        public GeoAPI.Geometries.IPrecisionModel CreatePrecisionModel(GeoAPI.Geometries.IPrecisionModel modelType)
        {
            return _defaultImplementation.CreatePrecisionModel(modelType);
        }

        /// <summary>
        /// Creates a precision model for the given <see cref="GeoAPI.Geometries.PrecisionModels"/> value.
        /// </summary>
        /// <param name="modelType"></param>
        /// <returns></returns>
        public GeoAPI.Geometries.IPrecisionModel CreatePrecisionModel(GeoAPI.Geometries.PrecisionModels modelType)
        {
            return _defaultImplementation.CreatePrecisionModel(modelType);
        }

        /// <summary>
        /// Gets the <see cref="GeoAPI.Geometries.ICoordinateSequenceFactory"/> to use when creating new geometries.
        /// </summary>
        public GeoAPI.Geometries.ICoordinateSequenceFactory DefaultCoordinateSequenceFactory
        {
            get { return _defaultImplementation.DefaultCoordinateSequenceFactory; }
        }

        /// <summary>
        /// Gets the <see cref="GeoAPI.Geometries.IPrecisionModel"/> to use by default when creating new geometries.
        /// </summary>
        public GeoAPI.Geometries.IPrecisionModel DefaultPrecisionModel
        {
            get { return _defaultImplementation.DefaultPrecisionModel; }
        }

        /// <summary>
        /// Gets the default Spatial Refernece System ID to be used when creating new geometries.
        /// </summary>
        public int DefaultSRID
        {
            get { return _defaultImplementation.DefaultSRID; }
        }

        /// <summary>
        /// Reads the configuration.
        /// </summary>
        public void ReadConfiguration()
        {
            _defaultImplementation.ReadConfiguration();
        }

        /// <summary>
        /// Stores the current configuration.
        /// </summary>
        /// <remarks>The configuration can be re-read using the <see cref="ReadConfiguration"/> method.</remarks>
        public void WriteConfiguration()
        {
            _defaultImplementation.WriteConfiguration();
        }

        #endregion

        #region Building backend

        public GeometryServicesInternal()
        {
        }

        /// <summary>
        /// Static initialisers run in text order, so _instance is created before
        /// _defaultImplementation. The constructor does not use _defaultImplementation, so this
        /// order causes no problem.
        /// </summary>
        private static GeoAPI.IGeometryServices _instance = new GeometryServicesInternal();
        private static NetTopologySuite.NtsGeometryServices _defaultImplementation = new NetTopologySuite.NtsGeometryServices();

        #endregion
    }
}
