namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Represents a <see cref="Feature"/> (a single record in an <see cref="IFeatureCollection"/>).
    /// </summary>
    public interface IFeature
    {
        /// <summary>
        /// Gets the <see cref="IFeatureMetadata"/> for this <see cref="Feature"/>.
        /// </summary>
        IFeatureMetadata Metadata { get; }

        /// <summary>
        /// Gets the associated <see cref="IAttributeValues"/>.
        /// </summary>
        IAttributeValues Attributes { get; }
    }
}
