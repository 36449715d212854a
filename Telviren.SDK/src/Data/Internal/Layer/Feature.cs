/*
 * A feature pairs a geometry with an attribute table. Setting Geometry raises FeatureChanged on
 * every set, even when the same geometry is set again. Selected is the only other notifying
 * setter, and assigning Attributes raises nothing.
 */
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.Events;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;

namespace Telviren.SDK.Data.Internal.Layer
{
    /// <summary>
    /// Feature of the in-memory layer model. Setting the geometry raises FeatureChanged; setting
    /// Selected to another value raises FeatureSelected.
    /// </summary>
    public class Feature : IFeature
    {
        private IGeometry _geometry;
        private bool _selected;

        public Feature() : this(null, null)
        {
        }

        public Feature(IGeometry geometry) : this(geometry, null)
        {
        }

        public Feature(IGeometry geometry, IAttributesTable attributes)
        {
            _geometry = geometry;
            // A null table is replaced with an empty one, so a new feature always starts with
            // attributes.
            Attributes = attributes ?? new AttributesTable();
        }

        public event FeatureChangedEventHandler FeatureChanged;

        public event FeatureSelectedEventHandler FeatureSelected;

        public IGeometry Geometry
        {
            get { return _geometry; }
            set
            {
                // There is no equality check here, so setting the same geometry still notifies.
                _geometry = value;
                FeatureChanged?.Invoke(this, new FeatureChangedEvent { Feature = this });
            }
        }

        public IAttributesTable Attributes { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                // An unchanged value returns early, so listeners are told only about real changes
                // of selection.
                if (_selected == value) return;
                _selected = value;
                FeatureSelected?.Invoke(this, new FeatureSelectedEventArgs(this));
            }
        }
    }
}
