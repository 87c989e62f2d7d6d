using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents a collection of <see cref="FeatureCollection"/>.
    /// </summary>
    public class MultiFeatureCollection : CollectionBase
    {
        #region indexers

        /// <summary>
        /// IndexOf a FeatureCollection.
        /// </summary>
        public virtual IFeatureCollection this[int index]
        {
            get { return (IFeatureCollection)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Add a FeatureCollection.
        /// </summary>
        public virtual int Add(IFeatureCollection value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// IndexOf a FeatureCollection.
        /// </summary>
        public int IndexOf(IFeatureCollection value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Insert a FeatureCollection.
        /// </summary>
        public void Insert(int index, IFeatureCollection value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Remove a FeatureCollection.
        /// </summary>
        public void Remove(IFeatureCollection value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Determine if col contains value.
        /// </summary>
        public bool Contains(IFeatureCollection value)
        {
            return List.Contains(value);
        }
        #endregion

        #region Validation

        /// <summary>
        /// Check proper type for insertion.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            // The insert and validation hooks both enforce the item type, so only feature
            // collections, never null, can be stored.
            if (!(value is IFeatureCollection))
            {
                throw new ArgumentException("TeltaTro.Data.Feature.WrongTypeFC");
            }
        }

        /// <summary>
        /// Check type for removal.
        /// </summary>
        protected override void OnRemove(int index, object value)
        {
            if (!(value is IFeatureCollection))
            {
                throw new ArgumentException("TeltaTro.Data.Feature.WrongTypeFC");
            }
        }

        /// <summary>
        /// Check type for setting.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // On replace, both the old value and the new value must be feature collections.
            if (!(oldValue is IFeatureCollection))
            {
                throw new ArgumentException("TeltaTro.Data.Feature.WrongTypeFC");
            }
            if (!(newValue is IFeatureCollection))
            {
                throw new ArgumentException("TeltaTro.Data.Feature.WrongTypeFC");
            }
        }

        /// <summary> 
        /// Check type for validity.
        /// </summary>
        protected override void OnValidate(Object value)
        {
            if (value == null) throw new ArgumentNullException();
            if (!(value is IFeatureCollection))
            {
                throw new ArgumentException("TeltaTro.Data.Feature.WrongTypeFC");
            }
        }

        /// <summary>
        /// Alias of the primary object in the DataSet
        /// </summary>
        public IFeatureCollection this[string alias]
        {
            get
            {
                // Alias matching here is exact and case-sensitive, unlike column lookup. It
                // returns the first match, or null when nothing matches.
                return List.Cast<IFeatureCollection>().FirstOrDefault(ifc => ifc.Alias == alias);
            }
        }

        /// <summary>
        /// Alias of the primary collection that other collections are relative to.
        /// </summary>
        public string Alias
        {
            get; set;
        }

        /// <summary>
        /// Checks to see if the any of the FeatureCollections has the specified feature.
        /// </summary>
        /// <param name="feature">The feature to search for.</param>
        /// <returns>true if in results, false if not.</returns>
        public bool Contains(Feature feature)
        {
            // This is true if any member collection holds the feature, compared by that
            // collection's Contains.
            return List.Cast<IFeatureCollection>().Any(ifc => ifc.Contains(feature));
        }
        #endregion
    }
}
