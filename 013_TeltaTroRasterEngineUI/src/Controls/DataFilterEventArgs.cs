namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Carries the result of filtering a property: whether it is hidden or read-only.
    /// </summary>
    public class DataFilterEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataFilterEventArgs"/> class.
        /// </summary>
        public DataFilterEventArgs()
        {
            // A filter result starts visible and editable until a flag is set.
            IsHidden = false;
            IsReadOnly = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the property is hidden.
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the property is read-only.
        /// </summary>
        public bool IsReadOnly { get; set; }
    }
}
