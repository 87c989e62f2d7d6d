using System;
using System.Collections;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.MiWFS
{
    #region Enumerator

    internal class FeatureCollectionEnumerator : IFeatureEnumerator
    {
        private readonly IEnumerator _enum;

        internal FeatureCollectionEnumerator(FeatureCollection fc)
        {
            // The enumerator is taken once at construction, so changing the collection afterwards
            // makes MoveNext throw.
            _enum = fc.GetEnumerator();
        }

        #region IFeatureEnumerator Members
        bool IFeatureEnumerator.SkipGeometry
        {
            // The flag is stored only; this enumeration does not read it.
            get;
            set;
        }

        Feature IFeatureEnumerator.Current
        {
            // The cast throws if an item is not a Feature.
            get { return (Feature)_enum.Current; }
        }

        #endregion

        #region IEnumerator Members
        object IEnumerator.Current
        {
            get { return _enum.Current; }
        }

        public bool MoveNext()
        {
            return _enum.MoveNext();
        }
        public void Reset()
        {
            _enum.Reset();
        }
        #endregion

        #region IEnumerable Members
        public IEnumerator GetEnumerator()
        {
            return _enum;
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
        }
        #endregion
    }

    #endregion

    #region FeatureCollection
    /// <summary>
    /// Represents a collection of <see cref="Feature"/>.
    /// </summary>
    public class FeatureCollection : CollectionBase, IDynamicFeatureCollection, IFeatureCollection
    {
        /// <summary>initializes new instance of FeatureCollection</summary>
        public FeatureCollection(Columns columns)
        {
            // The columns are fixed at construction; nothing checks that added features use them.
            this.Columns = columns;
        }

        #region Member data

        /// <summary>
        /// Gets or sets alias of feature collection.
        /// </summary>
        public string Alias
        { get; set; }

        /// <summary>
        /// List of columns in feature
        /// </summary>
        public Columns Columns
        {
            get;
        }

        /// <summary>Gets or sets the feature at specified index.</summary>
        public Feature this[int index]
        {
            // CollectionBase does no type check on items, so a non-Feature item makes this cast
            // throw.
            get { return (Feature)List[index]; }
            set { List[index] = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a feature into the collection.
        /// </summary>
        /// <param name="value">Feature to add.</param>
        /// <returns>Position where the feature was inserted.</returns>
        public int Add(Feature value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// Retrieves the index of the value specified.
        /// </summary>
        /// <param name="value">The feature to look up the index for.</param>
        /// <returns>Index of the feature, if present.</returns>
        public int IndexOf(Feature value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Inserts feature at specified position in the collection.
        /// </summary>
        /// <param name="index">Index at which to add a feature.</param>
        /// <param name="value">Feature to insert.</param>
        public void Insert(int index, Feature value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Removes specified feature from the collection.
        /// </summary>
        /// <param name="value">Feature to be removed.</param>
        public void Remove(Feature value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Determines whether the feature is in collection.
        /// </summary>
        /// <param name="value">Feature to check.</param>
        /// <returns>
        /// <c>true</c> if feature is present in collection; <c>false</c> otherwise.
        /// </returns>
        public bool Contains(Feature value)
        {
            return List.Contains(value);
        }

        #endregion

        bool IFeatureCollection.Contains(Feature feature)
        {
            return List.Contains(feature);
        }

        void IFeatureCollection.Add(Feature feature)
        {
            List.Add(feature);
        }

        /// <summary>
        /// Adds a list of features to the feature collection.
        /// </summary>
        /// <param name="features">Features to add.</param>
        public void Add(IFeatureCollection features)
        {
            if (features == null)
            {
                throw new ArgumentNullException("features");
            }

            // Every item is cast to Feature, so any other type throws partway through and leaves
            // the earlier adds in place.
            foreach (Feature f in features)
            {
                List.Add(f);
            }
        }

        void IFeatureCollection.Remove(Feature feature)
        {
            List.Remove(feature);
        }

        /// <summary>
        /// Removes a list of features from the feature collection.
        /// </summary>
        /// <param name="features">A list of features to remove.</param>
        public void Remove(IFeatureCollection features)
        {
            if (features == null)
            {
                throw new ArgumentNullException("features");
            }


            // Removal is by Equals, one occurrence for each entry; entries not found are skipped.
            foreach (Feature f in features)
            {
                List.Remove(f);
            }
        }

        #region IFeatureCollection Members

        /// <summary>
        /// Gets an enumerator that implements the IFeatureEnumerator interface.
        /// </summary>
        /// <returns>An IFeatureEnumerator of this feature collection.</returns>
        public IFeatureEnumerator GetFeatureEnumerator()
        {
            return new FeatureCollectionEnumerator(this);
        }

        #endregion

        #region IDynamicFeatureCollection Members

        int IDynamicFeatureCollection.Count
        {
            get { return Count; }
        }

        void IDynamicFeatureCollection.Remove(int index)
        {
            // This removes the first equal occurrence, which is not the item at index when
            // duplicates come earlier.
            Remove((Feature)List[index]);
        }

        #endregion
    }
    #endregion
}
