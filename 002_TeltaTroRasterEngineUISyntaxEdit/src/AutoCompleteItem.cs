namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    /// <summary>
    /// One entry in the completion list: the text shown, the template inserted in its place, and
    /// where the caret ends up inside that template.
    /// </summary>
    public class AutoCompleteItem
    {
        /// <summary>
        ///   Gets or sets the name of the display.
        /// </summary>
        /// <value>
        ///   The name of the display.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        ///   Gets or sets the template.
        /// </summary>
        /// <value>
        ///   The template.
        /// </value>
        public string Template { get; set; }

        /// <summary>
        ///   Gets or sets the cursor position.
        /// </summary>
        /// <value>
        ///   The cursor position.
        /// </value>
        public int CursorPosition { get; set; }

        /// <summary>
        ///   Gets or sets the description.
        /// </summary>
        /// <value>
        ///   The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        ///   Initializes a new instance of the <see cref="AutoCompleteItem" /> class.
        /// </summary>
        public AutoCompleteItem()
        {
            // Empty strings rather than null, so readers of an unset item can concatenate or
            // measure these values without null checks.
            DisplayName = "";
            Template = "";
            Description = "";
            CursorPosition = 0;
        }
    }
}
