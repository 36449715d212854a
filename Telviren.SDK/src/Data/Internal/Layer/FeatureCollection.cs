using System.Collections;
using System.Collections.Generic;
using Telviren.SDK.Data.Events;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Geometries;
using System.Threading;

namespace Telviren.SDK.Data.Internal.Layer
{
    /// <summary>
    /// Holds features under a ReaderWriterLockSlim and forwards each feature's change and select
    /// events with this collection as the sender. Added, removed and change events are raised after
    /// the lock is released. That lets handlers call back into the collection without re-entering
    /// the write lock on the same thread.
    /// </summary>
    internal class FeatureCollection : IFeatureCollection
    {
        private readonly IFeatureFactory _featureFactory;
        private List<IFeature> _features = new List<IFeature>();
        private ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();

        #region Constructor
        public FeatureCollection(IFeatureFactory featureFactory)
        {
            _featureFactory = featureFactory;
        }

        #endregion

        #region IEnumerable<IFeature> Members

        public IEnumerator<IFeature> GetEnumerator()
        {
            // The enumerator is handed the same lock that Add, Remove and Clear take for writing.
            return new SafeEnumerator<IFeature>(_features.GetEnumerator(), _rwLock);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IFeatureCollection Members

        /// <summary>
        /// Occurs whenever a feature is changed.
        /// </summary>
        public event FeatureChangedEventHandler FeatureChanged;

        /// <summary>
        /// Occurs whenever a feature is added.
        /// </summary>
        public event FeatureAddedEventHandler FeatureAdded;

        /// <summary>
        /// Occurs whenever a feature is removed.
        /// </summary>
        public event FeatureRemovedEventHandler FeatureRemoved;

        /// <summary>
        /// Occurs whenever a feature is selected.
        /// </summary>
        public event FeatureSelectedEventHandler FeatureSelected;

        

        /// <summary>
        /// Nothing prevents duplicates. A feature added twice is held twice and forwards each of
        /// its events twice.
        /// </summary>
        private void AddInternalFeature(IFeature feature)
        {
            _rwLock.EnterWriteLock();

            // These subscriptions are what make the collection re-raise per-feature events. Remove
            // and Clear undo them.
            feature.FeatureChanged += FeatureChangedCalled;
            feature.FeatureSelected += FeatureSelectedCalled;
            _features.Add(feature);

            _rwLock.ExitWriteLock();

            if (FeatureAdded != null)
                FeatureAdded(this, new FeaturesAddedEvent { Feature = feature });
        }


        /// <summary>
        /// Adds a feature to the collection.
        /// </summary>
        public IFeature Add(string wkt, int srid)
        {
            IFeature f = _featureFactory.Feature(wkt, srid);
            AddInternalFeature(f);
            return f;
        }

        /// <summary>
        /// Adds a feature to the collection.
        /// </summary>
        public IFeature Add(string wkt, int srid, IAttributesTable attributes)
        {
            IFeature f = _featureFactory.Feature(wkt, srid, attributes);
            AddInternalFeature(f);
            return f;
        }

        /// <summary>
        /// Adds a feature to the collection.
        /// </summary>
        public IFeature Add(IGeometry geom)
        {
            IFeature f = _featureFactory.Feature(geom);
            AddInternalFeature(f);
            return f;
        }

        /// <summary>
        /// Stores the given instance itself rather than building a new feature through the factory.
        /// </summary>
        public IFeature Add(IFeature feature)
        {
            AddInternalFeature(feature);
            return feature;
        }


        /// <summary>
        /// Adds a feature to the collection.
        /// </summary>
        public IFeature Add(byte[] wkb, int srid)
        {
            IFeature f = _featureFactory.Feature(wkb, srid);
            AddInternalFeature(f);
            return f;
        }

        /// <summary>
        /// Adds a feature to the collection.
        /// </summary>
        public IFeature Add(byte[] wkb, int srid, IAttributesTable attributes)
        {
            IFeature f = _featureFactory.Feature(wkb, srid, attributes);
            AddInternalFeature(f);

            return f;
        }

        /// <summary>
        /// The sender is replaced by this collection, and args are passed on unchanged.
        /// </summary>
        private void FeatureChangedCalled(object sender, IFeatureChangedEventArgs args)
        {
            if (FeatureChanged != null)
                FeatureChanged(this, args);
        }

        private void FeatureSelectedCalled(object sender, IFeatureSelectedEventArgs args)
        {
            if (FeatureSelected != null)
                FeatureSelected(this, args);
        }

        /// <summary>
        /// Removes a feature from the colection.
        /// </summary>
        public void Remove(IFeature feature)
        {
            // Removes one occurrence and one subscription of each handler.
            _rwLock.EnterWriteLock();

            feature.FeatureChanged -= FeatureChangedCalled;
            feature.FeatureSelected -= FeatureSelectedCalled;
            _features.Remove(feature);

            _rwLock.ExitWriteLock();

            // FeatureRemoved is raised even when the feature was not in the collection.
            OnFeatureRemoved(feature);
        }

        private void OnFeatureRemoved(IFeature feature)
        {
            if (FeatureRemoved != null)
                FeatureRemoved(this, new FeatureRemovedEventArgs(feature));
        }

        /// <summary>
        /// Clears the collection of features.
        /// </summary>
        public void Clear()
        {
            _rwLock.EnterWriteLock();

            // A copy is kept so that removal events can be raised, one per former entry in order,
            // after the list is cleared and the lock released.
            var featuresTmp = new List<IFeature>(_features);

            foreach (var feature in _features)
            {
                feature.FeatureChanged -= FeatureChangedCalled;
                feature.FeatureSelected -= FeatureSelectedCalled;
            }

            _features.Clear();

            _rwLock.ExitWriteLock();

            foreach (var feature in featuresTmp)
            {
                OnFeatureRemoved(feature);
            }
        }

        /// <summary>
        /// Amount of featues.
        /// </summary>
        public int Count
        {
            // Read without taking the lock.
            get { return _features.Count; }
        }

        #endregion
    }
}
