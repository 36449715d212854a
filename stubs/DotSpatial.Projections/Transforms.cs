// Stand-in for DotSpatial.Projections (Transforms.ITransform): the map projection of a
// ProjectionInfo under its proj4 name, there only where ProjNET 2.0 can project with it.
using System;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DotSpatial.Projections.Transforms
{
    public interface ITransform
    {
        /// <summary>The proj4 name of the projection, e.g. tmerc, utm, lcc; longlat for geographic systems.</summary>
        string Proj4Name { get; }
    }

    internal class ProjectionTransform : ITransform
    {
        private ProjectionTransform(string proj4Name)
        {
            Proj4Name = proj4Name;
        }

        public string Proj4Name { get; private set; }

        /// <summary>
        /// Null for systems that are neither geographic nor projected, and for projections that
        /// ProjNET has no formulas for or whose parameters it refuses.
        /// </summary>
        internal static ITransform Create(CoordinateSystem system, string proj4Name)
        {
            if (system is GeographicCoordinateSystem)
            {
                return new ProjectionTransform("longlat");
            }
            var projected = system as ProjectedCoordinateSystem;
            if (projected == null)
            {
                return null;
            }
            proj4Name = proj4Name ?? Proj4.NameOfWktProjection(projected.Projection.ClassName);
            if (proj4Name == null)
            {
                return null;
            }
            try
            {
                new CoordinateTransformationFactory().CreateFromCoordinateSystems(projected.GeographicCoordinateSystem, projected);
            }
            catch (Exception e) when (e is NotSupportedException || e is NotImplementedException || e is ArgumentException)
            {
                return null;
            }
            return new ProjectionTransform(proj4Name);
        }
    }
}
