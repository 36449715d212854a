/*
 * Raises the coordinate-provider events for derived classes. Each protected helper invokes its
 * event only when a handler is attached, and the Has...Observers methods let a subclass check for
 * handlers before it builds any event data. The added, changed and geometry-ready helpers pass
 * this instance as sender, while MouseScrollDown forwards the sender it was given.
 */
using System.Windows.Forms;
using Telviren.SDK.Data.Events;
using Telviren.SDK.Interfaces.Geometries;
using ICoordinateProvider = Telviren.SDK.Interfaces.ICoordinateProvider;

namespace Telviren.SDK.Data.Internal.Layer.FeatureProviders
{
    public class IncrementalCoordinateProviderBase : ICoordinateProvider
    {
        #region CoordinateProvider : ICoordinateProvider
        public virtual event Interfaces.CoordinateChangedEventHandler CoordinateChangedEvent;

        public virtual event Interfaces.CoordinateChangedAddedHandler CoordinateAddedEvent;

        public virtual event Interfaces.MouseScrollDownHandler MouseScrollDownEvent;

        public virtual event Interfaces.GeometryReadyHandler GeometryReadyEvent;

        protected void MouseScrollDown(object sender, MouseEventArgs e)
        {
            if (MouseScrollDownEvent != null)
            {
                MouseScrollDownEvent(sender, e);
            }
        }

        protected void NewCoordinate(ICoordinate cor)
        {
            if (CoordinateAddedEvent != null)
            {
                // A new argument object is built for each call and carries only the coordinate, so
                // handlers cannot see any earlier coordinate through it.
                CoordinateAddedEvent(this, new CoordinateAddedEvent() { Coordinate = cor });
            }
        }

        protected void CoordinateChanged(ICoordinate cor)
        {
            if (CoordinateChangedEvent != null)
            {
                CoordinateChangedEvent(this, new CoordinateChangedEvent() { Coordinate = cor });
            }
        }

        protected void GeometryReady()
        {
            if (GeometryReadyEvent != null)
            {
                // The argument carries no data, so handlers learn only that a geometry is ready
                // and must ask elsewhere for it.
                GeometryReadyEvent(this, new GeometryReadyEvent());
            }
        }

        protected bool HasCoordinateAddedObservers()
        {
            return CoordinateAddedEvent != null;
        }

        protected bool HasCoordinateChangedObservers()
        {
            return CoordinateChangedEvent != null;
        }

        protected bool HasGeometryReadyObservers()
        {
            return GeometryReadyEvent != null;
        }

        #endregion
    }
}
