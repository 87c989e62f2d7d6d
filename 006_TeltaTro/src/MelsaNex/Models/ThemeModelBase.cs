using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Models
{
    /// <summary>The model of a theme the thematic ribbon edits: the core's theme and its kind.</summary>
    public class ThemeModelBase
    {
        public ThemeModelBase(ulong hThematic, ThemeType thematicType)
        {
            Handle = hThematic;
            ThematicType = thematicType;
        }

        /// <summary>The core's theme.</summary>
        public ulong Handle { get; private set; }
        public ThemeType ThematicType { get; private set; }
    }
}
