namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// Collection of constants for use in the framework.
    /// </summary>
    public static class RasterAddInConstants
    {
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Info command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_INFO = "RasterAddIn_Info";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Stat command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_STATISTICS = "RasterAddIn_Stat";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_CellValue command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_CELLVALUE = "RasterAddIn_CellValue";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Convert command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_CONVERT = "RasterAddIn_Convert";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Resample command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_RESAMPLE = "RasterAddIn_Resample";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Reproject command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_REPROJECT = "RasterAddIn_Reproject";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Clip command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_CLIP = "RasterAddIn_Clip";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_PointInspection command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_POINTINSPECTION = "RasterAddIn_PointInspection";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_RegionInspection command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_REGIONINSPECTION = "RasterAddIn_RegionInspection";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Classify command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_CLASSIFY = "RasterAddIn_Classify";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Calculator command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_CALCULATOR = "RasterAddIn_Calculator";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Color command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_COLOR = "RasterAddIn_Color";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_HillShade command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_HILLSHADE = "RasterAddIn_HillShade";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Merge command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_MERGE = "RasterAddIn_Merge";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Rasterize command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_RASTERIZE = "RasterAddIn_Rasterize";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_LineInspection command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_LINEINSPECTION = "RasterAddIn_LineInspection";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Contours command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_CONTOURS = "RasterAddIn_Contours";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Filters command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_FILTER = "Filter";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_ViewShed command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_VIEWSHED = "RasterAddIn_ViewShed";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_SlopeAspect command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_SLOPEASPECT = "RasterAddIn_SlopeAspect";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_CrossSection command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_CROSSSECTION = "RasterAddIn_CrossSection";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Import command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_IMPORT = "RasterAddIn_Import";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Export command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_EXPORT = "RasterAddIn_Export";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_gridding command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_GRIDDING = "RasterAddIn_Gridding";
        /// <summary>
        /// Contains the name of the MI_Window for RasterAddIn_Combine command
        /// </summary>
        public static string RASTERADDIN_WINDOWNAME_COMBINE = "RasterAddIn_Combine";

        #region Properties

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Info command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_INFO = "infoTool_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Stat command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_STATISTICS = "statsWindow_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_CellValue command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_CELLVALUE = "extractCellValues_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Convert command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_CONVERT = "convert_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Resample command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_RESAMPLE = "resample_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Reproject command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_REPROJECT = "reproject_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Clip command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_CLIP = "clip_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_pointinspection command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_POINTINSPECTION = "pointinspection_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_regioninspection command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_REGIONINSPECTION = "regionInspection_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Calculator command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_CALCULATOR = "calculator_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Classify command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_CLASSIFY = "classifyReclassify_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Color command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_COLOR = "colorTool_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_HillShade command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_HILLSHADE = "histogram_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Merge command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_MERGE = "merge_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Rasterize command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_RASTERIZE = "rasterize_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_LineInspection command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_LINEINSPECTION = "LineStatistics_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Contours command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_CONTOURS = "regionContours_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_Filters command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_FILTERS = "filterTool_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_ViewShed command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_VIEWSHED = "viewshed_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIn_SlopeAspect command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_SLOPEASPECT = "SlopeAndAspect_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIN_CrossSection command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_CROSSSECTION = "crossSectionTool_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIN_Import command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_IMPORT = "importASCII_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIN_Export command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_EXPORT = "exportToASCII_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIN_Combine command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_COMBINE = "combine_16x16.png";

        /// <summary>
        /// Contains the name of the WIndow Icon for RasterAddIN_Gridding command
        /// </summary>
        public static string RASTERADDIN_WINDOWICON_GRIDDING = "CreateRasterMenu_16X16.png";

        #endregion
    }
}
