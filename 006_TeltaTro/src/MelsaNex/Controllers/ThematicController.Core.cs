using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>The half of ThematicController that asks the core whether a theme's expression is valid.</summary>
    public partial class ThematicController
    {
        /// <summary>
        /// Whether the expression can be evaluated on the theme's reference table and gives one
        /// of the types the theme needs (FTypes).
        /// </summary>
        private bool ThemeIsExpressionValid(uint FTypes, nuint hRefTbl, ref string expName)
        {
            return InteropUtility.IsExpressionValid(expName, hRefTbl, FTypes);
        }
    }
}
