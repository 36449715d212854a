/*
 * Hands out geometry factories: one shared default instance, or a new GeometryFactoryInternal
 * bound to the given SRID on each ForSrid call.
 */
using GeoAPI;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Internal.Layer;

namespace Telviren.SDK.Data.Entities
{
   public class GeometryFactory
   {
      private static IGeometryFactory _defaultFactory = new GeometryFactoryInternal();

      public static IGeometryFactory Default
      {
         get { return _defaultFactory; }
      }

        static public IGeometryFactory ForSrid(int srid)
        {
            return new GeometryFactoryInternal(srid);
        }
    }
}
