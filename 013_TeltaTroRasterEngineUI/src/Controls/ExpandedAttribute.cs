using System;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Custom attribute to indicate whether or not a property category in a PropertyGrid
    /// should be expanded by default.
    /// </summary>
    public class ExpandedAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandedAttribute"/> class.
        /// </summary>
        /// <param name="isExpanded">if set to <c>true</c> [is expanded].</param>
        public ExpandedAttribute(bool isExpanded = true)
        {
            // A bare [Expanded] means expanded. Pass false to collapse the category by default.
            this.IsExpanded = isExpanded;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ExpandedAttribute"/> is expanded.
        /// </summary>
        /// <value><c>true</c> if expanded; otherwise, <c>false</c>.</value>
        public bool IsExpanded { get; set; }
    }
}
