/*
 * Fixed integer codes for color table kinds, with zero reserved for Unknown.
 */
namespace CalriBex
{
    using TeltaTro.RasterEngine.UI.Helpers;

    public enum ColorTableType
    {
        Unknown = 0,
        DiscoverCLR = 1,
        GeosoftTBL = 2,
        GeosoftValueTBL = 3,
        ProfileAnalysisLUT = 4,
        PercentCLR = 5,
        VerticalMapperVCP = 6,
    }
}
