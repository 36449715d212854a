/*
 * Marks a geographic system; adds nothing to CoordinateSystem's data or Filter.
 */
using Telviren.SDK.Projections.CRSManager;
using DotSpatial.Projections;

namespace Telviren.SDK.Projections.Data
{
    public class GeographicCoordinateSystem : CoordinateSystem
    { }
}
