/*
 * Carries no data; it only supplies an IGeometryReadyEventArgs instance.
 */
using Telviren.SDK.Interfaces.Events;

namespace Telviren.SDK.Data.Events
{
    public  class GeometryReadyEvent : IGeometryReadyEventArgs
    {
    }
}
