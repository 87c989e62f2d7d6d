namespace TeltaTro.MelsaNex.Controls.EvdeVo.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    public class Resource
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("TeltaTro.MiPro.Controls.EvdeVo.Properties.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Button_Apply { get { return ResourceManager.GetString("Button_Apply", resourceCulture); } }
        public static string Button_Cancel { get { return ResourceManager.GetString("Button_Cancel", resourceCulture); } }
        public static string Button_Help { get { return ResourceManager.GetString("Button_Help", resourceCulture); } }
        public static string Button_Ok { get { return ResourceManager.GetString("Button_Ok", resourceCulture); } }
        public static string Button_Preview { get { return ResourceManager.GetString("Button_Preview", resourceCulture); } }
        public static string Button_Sample_Font_Text { get { return ResourceManager.GetString("Button_Sample_Font_Text", resourceCulture); } }
        public static string FrameProp_Ascending { get { return ResourceManager.GetString("FrameProp_Ascending", resourceCulture); } }
        public static string FrameProp_Custom { get { return ResourceManager.GetString("FrameProp_Custom", resourceCulture); } }
        public static string FrameProp_Descending { get { return ResourceManager.GetString("FrameProp_Descending", resourceCulture); } }
        public static string FrameProp_Dialog_Title { get { return ResourceManager.GetString("FrameProp_Dialog_Title", resourceCulture); } }
        public static string FrameProp_Edit_Text_Label { get { return ResourceManager.GetString("FrameProp_Edit_Text_Label", resourceCulture); } }
        public static string FrameProp_Horizontal { get { return ResourceManager.GetString("FrameProp_Horizontal", resourceCulture); } }
        public static string FrameProp_Label_Font_Label { get { return ResourceManager.GetString("FrameProp_Label_Font_Label", resourceCulture); } }
        public static string FrameProp_Label_Order_Groupbox { get { return ResourceManager.GetString("FrameProp_Label_Order_Groupbox", resourceCulture); } }
        public static string FrameProp_Labels_Groupbox { get { return ResourceManager.GetString("FrameProp_Labels_Groupbox", resourceCulture); } }
        public static string FrameProp_Legend_GroupBox { get { return ResourceManager.GetString("FrameProp_Legend_GroupBox", resourceCulture); } }
        public static string FrameProp_Length { get { return ResourceManager.GetString("FrameProp_Length", resourceCulture); } }
        public static string FrameProp_Num_Columns_Label { get { return ResourceManager.GetString("FrameProp_Num_Columns_Label", resourceCulture); } }
        public static string FrameProp_Num_Objects { get { return ResourceManager.GetString("FrameProp_Num_Objects", resourceCulture); } }
        public static string FrameProp_Order_Button { get { return ResourceManager.GetString("FrameProp_Order_Button", resourceCulture); } }
        public static string FrameProp_Orientation_Group { get { return ResourceManager.GetString("FrameProp_Orientation_Group", resourceCulture); } }
        public static string FrameProp_Restore_Default_Button { get { return ResourceManager.GetString("FrameProp_Restore_Default_Button", resourceCulture); } }
        public static string FrameProp_Show_Label { get { return ResourceManager.GetString("FrameProp_Show_Label", resourceCulture); } }
        public static string FrameProp_Show_Range { get { return ResourceManager.GetString("FrameProp_Show_Range", resourceCulture); } }
        public static string FrameProp_Show_Record_Count { get { return ResourceManager.GetString("FrameProp_Show_Record_Count", resourceCulture); } }
        public static string FrameProp_Subtitle_Font_Label { get { return ResourceManager.GetString("FrameProp_Subtitle_Font_Label", resourceCulture); } }
        public static string FrameProp_Subtitle_Label { get { return ResourceManager.GetString("FrameProp_Subtitle_Label", resourceCulture); } }
        public static string FrameProp_Thickness { get { return ResourceManager.GetString("FrameProp_Thickness", resourceCulture); } }
        public static string FrameProp_Title_Font_Label { get { return ResourceManager.GetString("FrameProp_Title_Font_Label", resourceCulture); } }
        public static string FrameProp_Title_Label { get { return ResourceManager.GetString("FrameProp_Title_Label", resourceCulture); } }
        public static string FrameProp_Tooltip_Default_Order { get { return ResourceManager.GetString("FrameProp_Tooltip_Default_Order", resourceCulture); } }
        public static string FrameProp_Tooltip_Label_Font { get { return ResourceManager.GetString("FrameProp_Tooltip_Label_Font", resourceCulture); } }
        public static string FrameProp_Tooltip_Move_Down { get { return ResourceManager.GetString("FrameProp_Tooltip_Move_Down", resourceCulture); } }
        public static string FrameProp_Tooltip_Move_Up { get { return ResourceManager.GetString("FrameProp_Tooltip_Move_Up", resourceCulture); } }
        public static string FrameProp_Tooltip_Restore_Text { get { return ResourceManager.GetString("FrameProp_Tooltip_Restore_Text", resourceCulture); } }
        public static string FrameProp_Tooltip_Show_Record_Count { get { return ResourceManager.GetString("FrameProp_Tooltip_Show_Record_Count", resourceCulture); } }
        public static string FrameProp_Tooltip_Sort_Ascending { get { return ResourceManager.GetString("FrameProp_Tooltip_Sort_Ascending", resourceCulture); } }
        public static string FrameProp_Tooltip_Sort_Descending { get { return ResourceManager.GetString("FrameProp_Tooltip_Sort_Descending", resourceCulture); } }
        public static string FrameProp_Tooltip_Subtitle_Font { get { return ResourceManager.GetString("FrameProp_Tooltip_Subtitle_Font", resourceCulture); } }
        public static string FrameProp_Tooltip_Title_Font { get { return ResourceManager.GetString("FrameProp_Tooltip_Title_Font", resourceCulture); } }
        public static string FrameProp_Vertical { get { return ResourceManager.GetString("FrameProp_Vertical", resourceCulture); } }
        public static string InputValidation_GreaterThanZero { get { return ResourceManager.GetString("InputValidation_GreaterThanZero", resourceCulture); } }
        public static string InputValidation_NumericOnly { get { return ResourceManager.GetString("InputValidation_NumericOnly", resourceCulture); } }
        public static string InputValidation_RangeString { get { return ResourceManager.GetString("InputValidation_RangeString", resourceCulture); } }
        public static string LegendFrameLineSampleWidth_Label { get { return ResourceManager.GetString("LegendFrameLineSampleWidth_Label", resourceCulture); } }
        public static string LegendFramePaperUnits_Label { get { return ResourceManager.GetString("LegendFramePaperUnits_Label", resourceCulture); } }
        public static string LegendFrameRegionSampleHeight_Label { get { return ResourceManager.GetString("LegendFrameRegionSampleHeight_Label", resourceCulture); } }
        public static string LegendFrameRegionSampleWidth_Label { get { return ResourceManager.GetString("LegendFrameRegionSampleWidth_Label", resourceCulture); } }
        public static string LG_PROPERTIES { get { return ResourceManager.GetString("LG_PROPERTIES", resourceCulture); } }
        public static string LG_REFRESH { get { return ResourceManager.GetString("LG_REFRESH", resourceCulture); } }
        public static string LG_SORT_ASCENDING_TOOLTIP { get { return ResourceManager.GetString("LG_SORT_ASCENDING_TOOLTIP", resourceCulture); } }
        public static string LG_SORT_CLEAR_TOOLTIP { get { return ResourceManager.GetString("LG_SORT_CLEAR_TOOLTIP", resourceCulture); } }
        public static string LG_SORT_DESCENDING_TOOLTIP { get { return ResourceManager.GetString("LG_SORT_DESCENDING_TOOLTIP", resourceCulture); } }
        public static string TextFrameProp_Dialog_Title { get { return ResourceManager.GetString("TextFrameProp_Dialog_Title", resourceCulture); } }
        public static string WindowProp_Dialog_Title { get { return ResourceManager.GetString("WindowProp_Dialog_Title", resourceCulture); } }
        public static string WindowProp_Label_Font_Label { get { return ResourceManager.GetString("WindowProp_Label_Font_Label", resourceCulture); } }
        public static string WindowProp_LegendFrame_SampleSizes_Header { get { return ResourceManager.GetString("WindowProp_LegendFrame_SampleSizes_Header", resourceCulture); } }
        public static string WindowProp_Line_Sample_Label { get { return ResourceManager.GetString("WindowProp_Line_Sample_Label", resourceCulture); } }
        public static string WindowProp_Linewidth_tooltip { get { return ResourceManager.GetString("WindowProp_Linewidth_tooltip", resourceCulture); } }
        public static string WindowProp_Region_Sample_Label { get { return ResourceManager.GetString("WindowProp_Region_Sample_Label", resourceCulture); } }
        public static string WindowProp_Region_Sample_Label_ColorBar { get { return ResourceManager.GetString("WindowProp_Region_Sample_Label_ColorBar", resourceCulture); } }
        public static string WindowProp_RegionHeight_tooltip { get { return ResourceManager.GetString("WindowProp_RegionHeight_tooltip", resourceCulture); } }
        public static string WindowProp_Regionwidth_tooltip { get { return ResourceManager.GetString("WindowProp_Regionwidth_tooltip", resourceCulture); } }
        public static string WindowProp_Sample_Height { get { return ResourceManager.GetString("WindowProp_Sample_Height", resourceCulture); } }
        public static string WindowProp_Sample_Width { get { return ResourceManager.GetString("WindowProp_Sample_Width", resourceCulture); } }
        public static string WindowProp_Subtitle_Font_Label { get { return ResourceManager.GetString("WindowProp_Subtitle_Font_Label", resourceCulture); } }
        public static string WindowProp_Title_Font_Label { get { return ResourceManager.GetString("WindowProp_Title_Font_Label", resourceCulture); } }
        public static string WindowProp_Units_Label { get { return ResourceManager.GetString("WindowProp_Units_Label", resourceCulture); } }
        public static string WindowProp_Window_AUTOFontSizeChkBox { get { return ResourceManager.GetString("WindowProp_Window_AUTOFontSizeChkBox", resourceCulture); } }
        public static string WindowProp_Window_Title_Label { get { return ResourceManager.GetString("WindowProp_Window_Title_Label", resourceCulture); } }
    }
}
