using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Models;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>The half of ThemeInteropUtility that builds a theme's model from the core's theme.</summary>
    public partial class ThemeInteropUtility
    {
        /// <summary>The model of the theme of a layer of a map (the core's layer of a view).</summary>
        public static ThemeModelBase CreateThematicModel(nuint hViewLayer)
        {
            nuint hThematic = InteropUtility.ThmFromViewLayer(hViewLayer);
            return hThematic == 0 ? null : new ThemeModelBase(hThematic, (Dialogs.ThemeType)InteropUtility.ThmGetType(hThematic));
        }
    }
}
