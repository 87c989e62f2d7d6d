using System;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// The label font tool (ICoreController.CreateLabelController): stores the text fonts of the
    /// selected labels or text objects and applies them to another selection.
    /// </summary>
    public interface ILabelController : IDisposable
    {
        Boolean StoreSelectedTextFonts();
        Boolean ApplyStoredTextFonts();
        int NumSelectedLabels();
        int NumSelectedTextObjects();
    }

    /// <summary>A set of label placement rules for a list of layers (LabelRule).</summary>
    public interface ILabelRule
    {
        void Apply();
        void Preview(bool revert);
    }
}
