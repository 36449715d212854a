/*
 * An in-memory layer that keeps its features in a FeatureCollection built with a LayerFactory. The
 * constructor subscribes to the collection's added, changed, removed and selected events and
 * raises the matching layer event for each, carrying the same feature.
 */
using Telviren.SDK.Data.Events;
using Telviren.SDK.Data.Internal.Layer;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    /// In-memory layer. Its collection's events are raised again with this layer as sender and in
    /// the event data.
    /// </summary>
    public class Layer : ILayer
    {
        private readonly FeatureCollection _features = new FeatureCollection(new LayerFactory());

        public Layer(string name)
        {
            Name = name;
            // These handlers are attached once and capture this layer. When no one subscribes to a
            // layer event, the null-conditional call skips raising it.
            _features.FeatureAdded += (s, a) => FeatureAdded?.Invoke(this, new FeaturesAddedEvent { Layer = this, Feature = a.Feature });
            _features.FeatureChanged += (s, a) => FeatureChanged?.Invoke(this, new FeatureChangedEvent { Layer = this, Feature = a.Feature });
            _features.FeatureRemoved += (s, a) => FeatureRemoved?.Invoke(this, new FeatureRemovedFromLayerEventArgs(a.Feature, this));
            _features.FeatureSelected += (s, a) => FeatureSelected?.Invoke(this, new FeatureSelectedEventArgs(a.Feature) { Layer = this });
        }

        public string Name { get; set; }

        /// <summary>
        /// New layers start visible and selectable but not editable, because Editable keeps its
        /// default of false.
        /// </summary>
        public bool Editable { get; set; }

        public bool Visible { get; set; } = true;

        public bool Selectable { get; set; } = true;

        public IFeatureCollection Features
        {
            get { return _features; }
        }

        public event FeatureAddedEventHandler FeatureAdded;

        public event FeatureChangedEventHandler FeatureChanged;

        public event FeatureRemovedFromLayerEventHandler FeatureRemoved;

        public event FeatureSelectedEventHandler FeatureSelected;

        /// <summary>
        /// Returns Name so that a layer shows by its name in lists. If Name is null, this returns
        /// null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
