/*
 * Maps a geometry type to a new incremental builder, so each call gets its own instance and
 * builders are not shared between callers. Two classes do the same mapping; the second is marked
 * obsolete and hidden from editor browsing.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Enumerations;
using System;

namespace Telviren.SDK.Data.Internal.Layer.FeatureProviders
{
  public static class GeometryBuilderProvider{
    public static IGeometryBuilder Provider(GeometryType type)
    {
      switch (type)
      {
        case GeometryType.LINE: return new IncrementalLineGenerator();
        case GeometryType.POINT: return new IncrementalPointGenerator();
        case GeometryType.MULTILINE: return new IncrementalMultiLineGenerator();
        case GeometryType.POLYGON: return new IncrementalPolygonGenerator();
      }
      // Any other GeometryType value returns null, so callers must check the result before use.
      return null;
    }
  }

  /// <summary>
  /// Legacy provider. Use GeometryBuilderProvider instead
  /// </summary>
  [Obsolete("IncrementalGeometryProvider is deprecated, please use GeometryBuilderProvider instead."),System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public static class IncrementalGeometryProvider {
    public static IGeometryBuilder Provider(GeometryType type) {
      switch(type) {
        case GeometryType.LINE: return new IncrementalLineGenerator();
        case GeometryType.POINT: return new IncrementalPointGenerator();
        case GeometryType.MULTILINE: return new IncrementalMultiLineGenerator();
        case GeometryType.POLYGON: return new IncrementalPolygonGenerator();
      }
      // Same mapping and null result as GeometryBuilderProvider.Provider, so a new case added to
      // one should be added to both.
      return null;
    }
  }
}
