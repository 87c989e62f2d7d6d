namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents an <see cref="IFeatureCollection"/> that can be added to dynamically
    /// provided by the user.
    /// </summary>
    public interface IDynamicFeatureCollection : IFeatureCollection
    {
        /// <summary>
        /// The number of <see cref="Feature"/>s in this <see cref="IFeatureCollection"/>.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Accesses the <see cref="Feature"/> at a given index.
        /// </summary>
        Feature this[int index] { get; }

        /// <summary>
        /// Removes the <see cref="Feature"/> at a given index.
        /// </summary>
        /// <param name="index">Valid row index in the <see cref="IDynamicFeatureCollection"/>.</param>
        void Remove(int index);
    }
}
