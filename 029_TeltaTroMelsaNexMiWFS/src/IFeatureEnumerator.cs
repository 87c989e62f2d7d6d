using System;
using System.Collections;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Supports a simple iteration over an <see cref="IFeatureCollection"/>.
    /// </summary>
    public interface IFeatureEnumerator : IEnumerator, IEnumerable, IDisposable
    {
        /// <summary>
        /// Gets the current <see cref="Feature"/> in the <see cref="IFeatureCollection"/>.
        /// </summary>
        new Feature Current { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Feature"/> geometry is skipped.
        /// </summary>
        bool SkipGeometry { get; set; }
    }
}
