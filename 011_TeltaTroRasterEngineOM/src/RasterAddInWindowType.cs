namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// Document Window Type
    /// </summary>
    public enum RasterAddInWindowType
    {
        /// <summary>Raster AddIn Others</summary>
        RasterAddInOthers = 0,

        /// <summary>Raster AddIn Info</summary>
        RasterAddInInfo = 1,

        /// <summary>Raster AddIn Statistics</summary>
        RasterAddInStatistics,

        /// <summary>Raster AddIn Convert</summary>
        RasterAddInConvert,

        /// <summary>Raster AddIn Reproject</summary>
        RasterAddInReproject,

        /// <summary>Raster AddIn Resample</summary>
        RasterAddInResample,

        /// <summary>Raster AddIn Clip</summary>
        RasterAddInClip,

        /// <summary>Raster AddIn Point Inspection</summary>
        RasterAddInPointInspection,

        /// <summary>Raster AddIn Region Inspection</summary>
        RasterAddInRegionInspection,

        /// <summary>Raster AddIn Classify</summary>
        RasterAddInClassify,

        /// <summary>Raster AddIn Color</summary>
        RasterAddInColor,

        /// <summary>Raster AddIn Calculator</summary>
        RasterAddInCalculator,

        /// <summary>Raster AddIn HillShade</summary>
        RasterAddInHillShade,

        /// <summary>Raster AddIn Merge</summary>
        RasterAddInMerge,

        /// <summary>Raster AddIn Rasterize</summary>
        RasterAddInRasterize,

        /// <summary>Raster AddIn Line Inspection</summary>
        RasterAddInLineInspection,

        /// <summary>Raster AddIn Cell Value</summary>
        RasterAddInCellValue,

        /// <summary>Raster AddIn Contours</summary>
        RasterAddInContours,

        /// <summary>Raster AddIn Filter</summary>
        RasterAddinFilter,

        /// <summary>Raster AddIn ViewShed</summary>
        RasterAddinViewShed,

        /// <summary>Raster AddIn SlopeAspect</summary>
        RasterAddinSlopeAspect,

        /// <summary>Raster AddIn CrossSection</summary>
        RasterAddinCrossSection,

        /// <summary>Raster AddIn Proxy</summary>
        RasterAddinProxy,

        /// <summary>Apply proxy added on to image</summary>
        RasterAddInImport,

        /// <summary>Apply remove proxy to convert to reference data</summary>
        RasterAddInExport,

        /// <summary>Apply gridding to image</summary>
        RasterAddInGridding,

        /// <summary>Raster AddIn Combine (ReClass) grids</summary>
        RasterAddInCombine,

        // The names the add-in's commands (008) use for the same windows.
        None = RasterAddInOthers,
        Info = RasterAddInInfo,
        StatisticsWindow = RasterAddInStatistics,
        ConvertWindow = RasterAddInConvert,
        Reproject = RasterAddInReproject,
        ReSample = RasterAddInResample,
        CMD_CLIP = RasterAddInClip,
        PointInspection = RasterAddInPointInspection,
        RegionInspection = RasterAddInRegionInspection,
        CMD_CLASSIFY = RasterAddInClassify,
        CMD_COLOR = RasterAddInColor,
        CMD_CALCULATOR = RasterAddInCalculator,
        Hillshade = RasterAddInHillShade,
        Merge = RasterAddInMerge,
        Rasterize = RasterAddInRasterize,
        LineInspection = RasterAddInLineInspection,
        CMD_CELLVALUE = RasterAddInCellValue,
        ContoursWindow = RasterAddInContours,
        Filter = RasterAddinFilter,
        SlopeAspect = RasterAddinSlopeAspect,
        CrossSection = RasterAddinCrossSection,
        Import = RasterAddInImport,
        ExportWindow = RasterAddInExport,
        Gridding = RasterAddInGridding,
        CombineWindow = RasterAddInCombine,

        /// <summary>A command with no window of its own (the ribbon's proxy buttons, rename)</summary>
        Invalid = RasterAddInCombine + 1,

        /// <summary>The copy and delete dialogs</summary>
        CommonDialogueForms
    }
}
