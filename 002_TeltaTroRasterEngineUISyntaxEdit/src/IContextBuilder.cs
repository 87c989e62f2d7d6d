namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    /// <summary>
    /// Builds the intellisense context for an editor.
    /// </summary>
    public interface IContextBuilder
    {
        /// <summary>
        /// Receives the editor and the context instance to fill.
        /// </summary>
        void BuildContext(RichSyntaxEditor editor, IntellisenseContext iContext);

        bool BuildAlways { get; }
    }
}
