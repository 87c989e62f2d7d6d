using System;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of the tile-server utility controller that asks the core what the user may use.
    /// </summary>
    public partial class TsUtilityController
    {
        /// <summary>
        /// Whether Bing road tiles may be shown (otherwise a Bing road layer shows hybrid tiles):
        /// a feature of the product's licence.
        /// </summary>
        public virtual unsafe bool AllowRoads(Type type)
        {
            FeatureLicense* licence = Module1.dto();
            return licence != null && Module1.dtn(licence, Module1.cdo, false);
        }
    }
}
