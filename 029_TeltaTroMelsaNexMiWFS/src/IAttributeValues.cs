using System.Collections;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// An <see cref="IAttributeValues"/> is used to access the attribute values in a <see cref="Feature"/>.
    /// </summary>
    public interface IAttributeValues : IEnumerable
    {
        /// <summary>
        /// Number of values.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets a <see cref="IAttributeValue"/> at a given index.
        /// </summary>
        /// <param name="index">Index of <see cref="IAttributeValue"/>.</param>
        IAttributeValue this[int index] { get; }
    }
}
