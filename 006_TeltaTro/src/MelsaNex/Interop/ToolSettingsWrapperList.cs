using TeltaTro.MelsaNex.Collections;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>The core's style settings of a layer's drawing passes, in order.</summary>
    public class ToolSettingsWrapperList : PropertyCollection<ToolSettingsWrapper>
    {
        /// <summary>Takes over the other list's settings.</summary>
        public void Merge(ToolSettingsWrapperList other)
        {
            MergePart(other, true);
        }
    }
}
