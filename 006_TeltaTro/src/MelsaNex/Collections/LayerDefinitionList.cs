using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Collections
{
    /// <summary>A list of layer control rows (the layers of a map, or those a dialog edits).</summary>
    public class LayerDefinitionList : PropertyCollection<LayerDefinition>
    {
        /// <summary>
        /// Takes over the other list's values, row by row. Rows of a theme or override are
        /// rows of their own here, so cascading to them asks nothing more.
        /// </summary>
        public void Merge(LayerDefinitionList other, bool cascade)
        {
            MergePart(other, cascade);
        }
    }
}
