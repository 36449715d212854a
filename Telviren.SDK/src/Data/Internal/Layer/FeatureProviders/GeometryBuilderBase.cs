/*
 * Shared base for incremental geometry builders: subclasses fill the protected feature, which
 * Feature exposes read-only, and call OnGeometryCompleted to notify subscribers when a geometry is
 * finished.
 */
using System;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Internal.Layer.FeatureProviders {
    /// <summary>
    /// Base for geometry construction.
    /// </summary>
    public class GeometryBuilderBase {
        protected Feature _feature;

        public event EventHandler<GeometryCompletedEventArgs> GeometryCompleted;

        public IFeature Feature {
            get {
                return _feature;
            }
        }

        protected void OnGeometryCompleted(GeometryCompletedEventArgs args){
            if(GeometryCompleted != null) {
                GeometryCompleted(this,args);
            }
        }
    }
}
