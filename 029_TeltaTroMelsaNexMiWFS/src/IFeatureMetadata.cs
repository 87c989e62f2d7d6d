namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Provides the column information for a given <see cref="Feature"/> instance.
    /// </summary>
    public interface IFeatureMetadata
    {
        /// <summary>
        /// Gets a <see cref="IColumns"/> collection representing the names, aliases, and other
        /// attributes about the columns for a given <see cref="Feature"/> instance.
        /// </summary>
        IColumns Columns { get; }
    }
}
