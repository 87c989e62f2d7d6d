/*
 * Exposes a read-only gradient brush and a settable display name.
 */
namespace TeltaTro.RasterEngine.UI.Helpers
    {
    using System.Windows.Media;

    public interface IColorLookUpTableItem
    {
        LinearGradientBrush GradientBrush { get; }

        string DisplayName { get; set; }
    }
}
