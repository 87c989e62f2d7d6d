using TeltaTro.MelsaNex.Models;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>The theme of a thematic layer: its kind and, once built, its model.</summary>
    public class ThemeDefinition
    {
        public ThemeDefinition(ThemeType type, ThemeModelBase themeModel)
        {
            Type = type;
            ThemeModel = themeModel;
        }

        public ThemeType Type { get; private set; }
        public ThemeModelBase ThemeModel { get; private set; }
    }
}
