using System.Collections;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// An <see cref="IFeatureCollection"/> is used to access a set of <see cref="Feature"/>s.
    /// </summary>
    public interface IFeatureCollection : IEnumerable
    {
        /// <summary>
        /// Gets or sets the alias.
        /// </summary>
        string Alias { get; set; }

        /// <summary>
        /// Gets the <see cref="Columns"/> collection.
        /// </summary>
        Columns Columns { get; }

        /// <summary>
        /// Determines whether the specified <paramref name="feature"/> is contained in the <see cref="IFeatureCollection"/>.
        /// </summary>
        /// <param name="feature">The feature.</param>
        bool Contains(Feature feature);

        /// <summary>
        /// Adds the specified <see cref="Feature"/> to the <see cref="IFeatureCollection"/>.
        /// </summary>
        /// <param name="feature">This <see cref="Feature"/>.</param>
        void Add(Feature feature);

        /// <summary>
        /// Adds the specified <see cref="IFeatureCollection"/> to the destination <see cref="IFeatureCollection"/>.
        /// </summary>
        /// <param name="features">The source <see cref="IFeatureCollection"/>.</param>
        void Add(IFeatureCollection features);

        /// <summary>
        /// Removes the specified <see cref="Feature"/> from the <see cref="IFeatureCollection"/>.
        /// </summary>
        /// <param name="feature">This <see cref="Feature"/>.</param>
        void Remove(Feature feature);
        /// <summary>
        /// Removes the specified <see cref="IFeatureCollection"/> from the <see cref="IFeatureCollection"/>.
        /// </summary>
        /// <param name="features">This <see cref="IFeatureCollection"/>.</param>
        void Remove(IFeatureCollection features);

        /// <summary>
        /// Resets the <see cref="IFeatureCollection"/> to be empty.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets the feature enumerator.
        /// </summary>
        IFeatureEnumerator GetFeatureEnumerator();
    }
}
