/*
 * Builds SDK layers, features and geometries, turning WKT text or WKB bytes into geometries
 * through NetTopologySuite readers. Each public method hands off to an internal counterpart. The
 * parse paths read the input, wrap any plain library geometry in the SDK's internal geometry type,
 * and stamp the caller's SRID on it. A Feature is then built around that geometry, optionally with
 * attributes. The type initializer installs the internal geometry services as the process-wide
 * GeoAPI provider, while each instance owns its own factory, services and readers.
 */
using GeoAPI;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using Telviren.SDK.Data.Exceptions;
using Telviren.SDK.Data.Internal.Converters;
using Telviren.SDK.Data.Internal.Layer;
using NetTopologySuite.IO;
using ILayer = Telviren.SDK.Interfaces.ILayer;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    /// Parses WKT or WKB text into wrapped geometries and features carrying the given SRID.
    /// </summary>
    public class LayerFactory : ILayerFactory, IFeatureFactory
    {
        private const int WGS84_SRID = 4326;

        static private readonly int[] SUPPORTED_SRIDS = new int[]{ WGS84_SRID }; 

        /// <summary>
        /// Registers the internal geometry services globally once, before any instance exists, so
        /// library code uses them too.
        /// </summary>
        static LayerFactory()
        {
            // Assigning the static provider replaces whatever provider was set before, for every
            // caller in the process.
            GeometryServiceProvider.Instance =  GeometryServicesInternal.Instance;
        }

        GeoAPI.Geometries.IGeometryFactory _geometryFactory = new GeometryFactoryInternal();
        GeometryServicesInternal _geometryServices = new GeometryServicesInternal();

        private readonly WKTReader _wktReader;
        private readonly WKBReader _wkbReader;

        public LayerFactory()
        {
            // Field initializers have already run by this point, so both readers are built on this
            // instance's geometry factory and services.
            _wktReader = new WKTReader(_geometryFactory);
            _wkbReader = new WKBReader(_geometryServices);
        }

        public ILayer Layer(string name)
        {
            // Each call returns a new Layer, and nothing is cached by name, so two calls with the
            // same name give two separate layers.
            return InternalLayer(name);
        }

        public IGeometry Geometry(string wkt, int srid)
        {
            return InternalGeometry(wkt, srid);
        }

        public IFeature Feature()
        {
            return InternalFeature();
        }

        public IFeature Feature(string wkt, int srid)
        {
            return InternalFeature(wkt, srid);
        }

        public IFeature Feature(string wkt, int srid, IAttributesTable attributes)
        {
            return InternalFeature(wkt, srid, attributes);
        }

        public IFeature Feature(byte[] wkb, int srid)
        {
            return InternalFeature(wkb, srid); 
        }

        public IFeature Feature(byte[] wkb, int srid, IAttributesTable attributes)
        {
            return InternalFeature(wkb, srid, attributes);
        }

        internal IGeometry InternalGeometry(string wkt, int srid)
        {
            GeoAPI.Geometries.IGeometry geometry;
            // Any reader failure, including bad or null input, becomes a GeometryParsingException
            // and the cause is dropped.
            try
            {
                geometry = _wktReader.Read(wkt);
            }
            catch (System.Exception)
            {
                throw new GeometryParsingException();
            }           
            return ConstructAndProjectGeometry(srid, geometry);
        }

        /// <summary>
        /// No projection happens here; the SRID is only stamped on the geometry. A null geometry
        /// from the reader returns null.
        /// </summary>
        private static IGeometry ConstructAndProjectGeometry(int srid, GeoAPI.Geometries.IGeometry geometry)
        {
            // A geometry that already implements IGeometryInternal is used as it is, so the SRID
            // below is set on the reader's own object.
            var geometryInternal = geometry as IGeometryInternal;
            if (geometryInternal == null && geometry != null)
            {   
                // Plain library geometries are wrapped so the SDK interface is always returned.
                geometryInternal = geometry.WrapGeometry();
            }

            if (geometryInternal != null)
            {
                // The srid argument overwrites any SRID the reader assigned. For example, parsing
                // "POINT (1 2)" with srid 28992 yields a geometry whose SRID is 28992.
                geometryInternal.SRID = srid;
            }
            return geometryInternal;
        }

        internal IGeometry InternalGeometry(byte[] wkb, int srid)
        {
            GeoAPI.Geometries.IGeometry geometry;
            try
            {
                geometry = _wkbReader.Read(wkb);
            }
            catch (System.Exception)
            {
                throw new GeometryParsingException();
            }
            // This shares the helper with the WKT path, so both formats get identical wrapping and
            // SRID stamping.
            return ConstructAndProjectGeometry(srid, geometry);
        }

        internal IFeature InternalFeature(string wkt, int srid)
        {
            // A parse failure surfaces here as GeometryParsingException before any Feature is
            // created.
            return new Feature(InternalGeometry(wkt, srid));
        }
        internal IFeature InternalFeature(string wkt, int srid, IAttributesTable attributes)
        {
            return new Feature(InternalGeometry(wkt, srid), attributes);
        }
        internal IFeature InternalFeature(byte[] wkb, int srid)
        {
            return new Feature(InternalGeometry(wkb, srid));
        }
        internal IFeature InternalFeature(byte[] wkb, int srid, IAttributesTable attributes)
        {
            return new Feature(InternalGeometry(wkb, srid), attributes);
        }
        internal IFeature InternalFeature()
        {
            return new Feature();
        }

        private ILayer InternalLayer(string name)
        {
            return new Layer(name);
        }

        /// <summary>
        /// The geometry is used exactly as given, with no parsing, wrapping or SRID change.
        /// </summary>
        public IFeature Feature(IGeometry geom)
        {
            return new Feature(geom);
        }
    }
}
