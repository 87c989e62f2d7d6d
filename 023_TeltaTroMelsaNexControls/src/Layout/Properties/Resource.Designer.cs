namespace TeltaTro.MelsaNex.Controls.Layout.Properties {
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
public class Resource {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resource() {
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager {
        get {
            if ((resourceMan == null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TeltaTro.MelsaNex.Controls.Layout.Properties.Resource", typeof(Resource).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }

    public static string FramePropertiesDialog_Bounds_Height {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Bounds_Height", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Bounds_Width {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Bounds_Width", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Bounds_X1 {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Bounds_X1", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Bounds_Y1 {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Bounds_Y1", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Cancel {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Cancel", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Center_X {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Center_X", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Center_Y {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Center_Y", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_CenterX_ToolTip {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_CenterX_ToolTip", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_CenterY_ToolTip {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_CenterY_ToolTip", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Error_Decimal {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Error_Decimal", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Frame {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Frame", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_FrameProperties {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_FrameProperties", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_HeightTextBox_ToolTip {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_HeightTextBox_ToolTip", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Help {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Help", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_InputValidation_GreaterThanZero {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_InputValidation_GreaterThanZero", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_InputValidation_NumericOnly {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_InputValidation_NumericOnly", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_InputValidation_RangeString {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_InputValidation_RangeString", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_OK {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_OK", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Rotation_Label {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Rotation_Label", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Rotation_Unit {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Rotation_Unit", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Rotation_Validation_RangeString {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Rotation_Validation_RangeString", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_RotationTextBox_ToolTip {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_RotationTextBox_ToolTip", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_Style {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_Style", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_TopLeftX_ToolTip {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_TopLeftX_ToolTip", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_TopLeftY_ToolTip {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_TopLeftY_ToolTip", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_WHValidation_Line {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_WHValidation_Line", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_WHValidation_RangeString {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_WHValidation_RangeString", resourceCulture);
        }
    }

    public static string FramePropertiesDialog_WidthTextBox_ToolTip {
        get {
            return ResourceManager.GetString("FramePropertiesDialog_WidthTextBox_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Action_AddBrowserFrame {
        get {
            return ResourceManager.GetString("Layout_Action_AddBrowserFrame", resourceCulture);
        }
    }

    public static string Layout_Action_AddCustomFrame {
        get {
            return ResourceManager.GetString("Layout_Action_AddCustomFrame", resourceCulture);
        }
    }

    public static string Layout_Action_AddEmptyFrame {
        get {
            return ResourceManager.GetString("Layout_Action_AddEmptyFrame", resourceCulture);
        }
    }

    public static string Layout_Action_AddImageFrame {
        get {
            return ResourceManager.GetString("Layout_Action_AddImageFrame", resourceCulture);
        }
    }

    public static string Layout_Action_AddLegendFrame {
        get {
            return ResourceManager.GetString("Layout_Action_AddLegendFrame", resourceCulture);
        }
    }

    public static string Layout_Action_AddMapFrame {
        get {
            return ResourceManager.GetString("Layout_Action_AddMapFrame", resourceCulture);
        }
    }

    public static string Layout_Action_AddPage {
        get {
            return ResourceManager.GetString("Layout_Action_AddPage", resourceCulture);
        }
    }

    public static string Layout_Action_AddShapeFrame {
        get {
            return ResourceManager.GetString("Layout_Action_AddShapeFrame", resourceCulture);
        }
    }

    public static string Layout_Action_AddShapeFrames {
        get {
            return ResourceManager.GetString("Layout_Action_AddShapeFrames", resourceCulture);
        }
    }

    public static string Layout_Action_AddSymbolFrame {
        get {
            return ResourceManager.GetString("Layout_Action_AddSymbolFrame", resourceCulture);
        }
    }

    public static string Layout_Action_AddTextFrame {
        get {
            return ResourceManager.GetString("Layout_Action_AddTextFrame", resourceCulture);
        }
    }

    public static string Layout_Action_BringToFront {
        get {
            return ResourceManager.GetString("Layout_Action_BringToFront", resourceCulture);
        }
    }

    public static string Layout_Action_FillEmptyFrame {
        get {
            return ResourceManager.GetString("Layout_Action_FillEmptyFrame", resourceCulture);
        }
    }

    public static string Layout_Action_FrameStyle {
        get {
            return ResourceManager.GetString("Layout_Action_FrameStyle", resourceCulture);
        }
    }

    public static string Layout_Action_LineStyle {
        get {
            return ResourceManager.GetString("Layout_Action_LineStyle", resourceCulture);
        }
    }

    public static string Layout_Action_ModifyFrame {
        get {
            return ResourceManager.GetString("Layout_Action_ModifyFrame", resourceCulture);
        }
    }

    public static string Layout_Action_ModifyLegend {
        get {
            return ResourceManager.GetString("Layout_Action_ModifyLegend", resourceCulture);
        }
    }

    public static string Layout_Action_ModifyScalebar {
        get {
            return ResourceManager.GetString("Layout_Action_ModifyScalebar", resourceCulture);
        }
    }

    public static string Layout_Action_MoveFrame {
        get {
            return ResourceManager.GetString("Layout_Action_MoveFrame", resourceCulture);
        }
    }

    public static string Layout_Action_PageSetup {
        get {
            return ResourceManager.GetString("Layout_Action_PageSetup", resourceCulture);
        }
    }

    public static string Layout_Action_RegionStyle {
        get {
            return ResourceManager.GetString("Layout_Action_RegionStyle", resourceCulture);
        }
    }

    public static string Layout_Action_RemoveContent {
        get {
            return ResourceManager.GetString("Layout_Action_RemoveContent", resourceCulture);
        }
    }

    public static string Layout_Action_RemoveFrames {
        get {
            return ResourceManager.GetString("Layout_Action_RemoveFrames", resourceCulture);
        }
    }

    public static string Layout_Action_RemovePage {
        get {
            return ResourceManager.GetString("Layout_Action_RemovePage", resourceCulture);
        }
    }

    public static string Layout_Action_ResizeFrame {
        get {
            return ResourceManager.GetString("Layout_Action_ResizeFrame", resourceCulture);
        }
    }

    public static string Layout_Action_Rotate {
        get {
            return ResourceManager.GetString("Layout_Action_Rotate", resourceCulture);
        }
    }

    public static string Layout_Action_SendToBack {
        get {
            return ResourceManager.GetString("Layout_Action_SendToBack", resourceCulture);
        }
    }

    public static string Layout_Action_SymbolEffects {
        get {
            return ResourceManager.GetString("Layout_Action_SymbolEffects", resourceCulture);
        }
    }

    public static string Layout_Action_SymbolStyle {
        get {
            return ResourceManager.GetString("Layout_Action_SymbolStyle", resourceCulture);
        }
    }

    public static string Layout_Action_TextStyle {
        get {
            return ResourceManager.GetString("Layout_Action_TextStyle", resourceCulture);
        }
    }

    public static string Layout_Action_Typing {
        get {
            return ResourceManager.GetString("Layout_Action_Typing", resourceCulture);
        }
    }

    public static string Layout_Add_Page {
        get {
            return ResourceManager.GetString("Layout_Add_Page", resourceCulture);
        }
    }

    public static string Layout_Confirm_Are_You_Sure {
        get {
            return ResourceManager.GetString("Layout_Confirm_Are_You_Sure", resourceCulture);
        }
    }

    public static string Layout_Confirm_Dont_Show_Again {
        get {
            return ResourceManager.GetString("Layout_Confirm_Dont_Show_Again", resourceCulture);
        }
    }

    public static string Layout_Confirm_No_Button {
        get {
            return ResourceManager.GetString("Layout_Confirm_No_Button", resourceCulture);
        }
    }

    public static string Layout_Confirm_Remove_Frame {
        get {
            return ResourceManager.GetString("Layout_Confirm_Remove_Frame", resourceCulture);
        }
    }

    public static string Layout_Confirm_Remove_Frame_History_Cleared {
        get {
            return ResourceManager.GetString("Layout_Confirm_Remove_Frame_History_Cleared", resourceCulture);
        }
    }

    public static string Layout_Confirm_Remove_Frame_Title {
        get {
            return ResourceManager.GetString("Layout_Confirm_Remove_Frame_Title", resourceCulture);
        }
    }

    public static string Layout_Confirm_Remove_Page_Message {
        get {
            return ResourceManager.GetString("Layout_Confirm_Remove_Page_Message", resourceCulture);
        }
    }

    public static string Layout_Confirm_Remove_Page_Title {
        get {
            return ResourceManager.GetString("Layout_Confirm_Remove_Page_Title", resourceCulture);
        }
    }

    public static string Layout_Confirm_Yes_Button {
        get {
            return ResourceManager.GetString("Layout_Confirm_Yes_Button", resourceCulture);
        }
    }

    public static string Layout_Delete_Page {
        get {
            return ResourceManager.GetString("Layout_Delete_Page", resourceCulture);
        }
    }

    public static string Layout_EmptyFrame_DefaultText {
        get {
            return ResourceManager.GetString("Layout_EmptyFrame_DefaultText", resourceCulture);
        }
    }

    public static string Layout_FitInWindow {
        get {
            return ResourceManager.GetString("Layout_FitInWindow", resourceCulture);
        }
    }

    public static string Layout_Frame_Orientation_Tooltip {
        get {
            return ResourceManager.GetString("Layout_Frame_Orientation_Tooltip", resourceCulture);
        }
    }

    public static string Layout_Frame_Style_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Frame_Style_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Goto_First_Page {
        get {
            return ResourceManager.GetString("Layout_Goto_First_Page", resourceCulture);
        }
    }

    public static string Layout_Goto_Last_Page {
        get {
            return ResourceManager.GetString("Layout_Goto_Last_Page", resourceCulture);
        }
    }

    public static string Layout_Goto_Next_Page {
        get {
            return ResourceManager.GetString("Layout_Goto_Next_Page", resourceCulture);
        }
    }

    public static string Layout_Goto_Previous_Page {
        get {
            return ResourceManager.GetString("Layout_Goto_Previous_Page", resourceCulture);
        }
    }

    public static string Layout_Image_Double_Click {
        get {
            return ResourceManager.GetString("Layout_Image_Double_Click", resourceCulture);
        }
    }

    public static string Layout_Image_File_Dialog_Filter {
        get {
            return ResourceManager.GetString("Layout_Image_File_Dialog_Filter", resourceCulture);
        }
    }

    public static string Layout_Image_File_Dialog_Title {
        get {
            return ResourceManager.GetString("Layout_Image_File_Dialog_Title", resourceCulture);
        }
    }

    public static string Layout_Image_Frame_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Image_Frame_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Image_Unable_To_Open {
        get {
            return ResourceManager.GetString("Layout_Image_Unable_To_Open", resourceCulture);
        }
    }

    public static string Layout_Image_Unsupported_Type {
        get {
            return ResourceManager.GetString("Layout_Image_Unsupported_Type", resourceCulture);
        }
    }

    public static string Layout_Line_Style_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Line_Style_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Menus_Add_Page {
        get {
            return ResourceManager.GetString("Layout_Menus_Add_Page", resourceCulture);
        }
    }

    public static string Layout_Menus_AddHorizontalGuideline {
        get {
            return ResourceManager.GetString("Layout_Menus_AddHorizontalGuideline", resourceCulture);
        }
    }

    public static string Layout_Menus_AddVerticalGuideline {
        get {
            return ResourceManager.GetString("Layout_Menus_AddVerticalGuideline", resourceCulture);
        }
    }

    public static string Layout_Menus_AlignHorizontalCenter {
        get {
            return ResourceManager.GetString("Layout_Menus_AlignHorizontalCenter", resourceCulture);
        }
    }

    public static string Layout_Menus_AlignVerticalCenter {
        get {
            return ResourceManager.GetString("Layout_Menus_AlignVerticalCenter", resourceCulture);
        }
    }

    public static string Layout_Menus_Browser_Frame_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Menus_Browser_Frame_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Menus_Delete_Page {
        get {
            return ResourceManager.GetString("Layout_Menus_Delete_Page", resourceCulture);
        }
    }

    public static string Layout_Menus_DisableGuidelines {
        get {
            return ResourceManager.GetString("Layout_Menus_DisableGuidelines", resourceCulture);
        }
    }

    public static string Layout_Menus_Duplicate_Page {
        get {
            return ResourceManager.GetString("Layout_Menus_Duplicate_Page", resourceCulture);
        }
    }

    public static string Layout_Menus_EnableGuidelines {
        get {
            return ResourceManager.GetString("Layout_Menus_EnableGuidelines", resourceCulture);
        }
    }

    public static string Layout_Menus_FitInWindow {
        get {
            return ResourceManager.GetString("Layout_Menus_FitInWindow", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_Activate {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_Activate", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_Active_AltClick {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_Active_AltClick", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_AddLegends {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_AddLegends", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_BringToFront {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_BringToFront", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_Deactivate {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_Deactivate", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_FrameProperties {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_FrameProperties", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_ModifyThematic {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_ModifyThematic", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_NewBrowserFrame {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_NewBrowserFrame", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_NewFrame {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_NewFrame", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_NewMapFrame {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_NewMapFrame", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_RefreshLegends {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_RefreshLegends", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_SendToBack {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_SendToBack", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_TextStyle {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_TextStyle", resourceCulture);
        }
    }

    public static string Layout_Menus_Frame_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Menus_Frame_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Menus_GridsAndGuidelines_GridSize {
        get {
            return ResourceManager.GetString("Layout_Menus_GridsAndGuidelines_GridSize", resourceCulture);
        }
    }

    public static string Layout_Menus_GridsAndGuidelines_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Menus_GridsAndGuidelines_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Menus_Justify_Center {
        get {
            return ResourceManager.GetString("Layout_Menus_Justify_Center", resourceCulture);
        }
    }

    public static string Layout_Menus_Justify_Left {
        get {
            return ResourceManager.GetString("Layout_Menus_Justify_Left", resourceCulture);
        }
    }

    public static string Layout_Menus_Justify_Right {
        get {
            return ResourceManager.GetString("Layout_Menus_Justify_Right", resourceCulture);
        }
    }

    public static string Layout_Menus_Justify_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Menus_Justify_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Menus_PageSetup {
        get {
            return ResourceManager.GetString("Layout_Menus_PageSetup", resourceCulture);
        }
    }

    public static string Layout_Menus_RemoveAllGuidelines {
        get {
            return ResourceManager.GetString("Layout_Menus_RemoveAllGuidelines", resourceCulture);
        }
    }

    public static string Layout_Menus_Shape_Ellipse {
        get {
            return ResourceManager.GetString("Layout_Menus_Shape_Ellipse", resourceCulture);
        }
    }

    public static string Layout_Menus_Shape_Line {
        get {
            return ResourceManager.GetString("Layout_Menus_Shape_Line", resourceCulture);
        }
    }

    public static string Layout_Menus_Shape_Rect {
        get {
            return ResourceManager.GetString("Layout_Menus_Shape_Rect", resourceCulture);
        }
    }

    public static string Layout_Menus_Shape_RoundedRect {
        get {
            return ResourceManager.GetString("Layout_Menus_Shape_RoundedRect", resourceCulture);
        }
    }

    public static string Layout_Menus_Shapes_Tooltip {
        get {
            return ResourceManager.GetString("Layout_Menus_Shapes_Tooltip", resourceCulture);
        }
    }

    public static string Layout_Menus_ShowGrid {
        get {
            return ResourceManager.GetString("Layout_Menus_ShowGrid", resourceCulture);
        }
    }

    public static string Layout_Menus_SnapToBottom {
        get {
            return ResourceManager.GetString("Layout_Menus_SnapToBottom", resourceCulture);
        }
    }

    public static string Layout_Menus_SnapToGrid {
        get {
            return ResourceManager.GetString("Layout_Menus_SnapToGrid", resourceCulture);
        }
    }

    public static string Layout_Menus_SnapToLeft {
        get {
            return ResourceManager.GetString("Layout_Menus_SnapToLeft", resourceCulture);
        }
    }

    public static string Layout_Menus_SnapToRight {
        get {
            return ResourceManager.GetString("Layout_Menus_SnapToRight", resourceCulture);
        }
    }

    public static string Layout_Menus_SnapToTop {
        get {
            return ResourceManager.GetString("Layout_Menus_SnapToTop", resourceCulture);
        }
    }

    public static string Layout_Menus_Spacing_Double {
        get {
            return ResourceManager.GetString("Layout_Menus_Spacing_Double", resourceCulture);
        }
    }

    public static string Layout_Menus_Spacing_OnePointFive {
        get {
            return ResourceManager.GetString("Layout_Menus_Spacing_OnePointFive", resourceCulture);
        }
    }

    public static string Layout_Menus_Spacing_Single {
        get {
            return ResourceManager.GetString("Layout_Menus_Spacing_Single", resourceCulture);
        }
    }

    public static string Layout_Menus_Spacing_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Menus_Spacing_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Of {
        get {
            return ResourceManager.GetString("Layout_Of", resourceCulture);
        }
    }

    public static string Layout_PageSetup {
        get {
            return ResourceManager.GetString("Layout_PageSetup", resourceCulture);
        }
    }

    public static string Layout_Pan_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Pan_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Print_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Print_ToolTip", resourceCulture);
        }
    }

    public static string Layout_PrintToPDF_ToolTip {
        get {
            return ResourceManager.GetString("Layout_PrintToPDF_ToolTip", resourceCulture);
        }
    }

    public static string Layout_RotateFrameByNinetyDegree_Label {
        get {
            return ResourceManager.GetString("Layout_RotateFrameByNinetyDegree_Label", resourceCulture);
        }
    }

    public static string Layout_RotateFrameByNinetyDegree_ToolTip_Text {
        get {
            return ResourceManager.GetString("Layout_RotateFrameByNinetyDegree_ToolTip_Text", resourceCulture);
        }
    }

    public static string Layout_RotateFrameByTwoSeventyDegree_Label {
        get {
            return ResourceManager.GetString("Layout_RotateFrameByTwoSeventyDegree_Label", resourceCulture);
        }
    }

    public static string Layout_RotateFrameByTwoSeventyDegree_ToolTip_Text {
        get {
            return ResourceManager.GetString("Layout_RotateFrameByTwoSeventyDegree_ToolTip_Text", resourceCulture);
        }
    }

    public static string Layout_RotateFrameByZeroDegree_Label {
        get {
            return ResourceManager.GetString("Layout_RotateFrameByZeroDegree_Label", resourceCulture);
        }
    }

    public static string Layout_RotateFrameByZeroDegree_ToolTip_Text {
        get {
            return ResourceManager.GetString("Layout_RotateFrameByZeroDegree_ToolTip_Text", resourceCulture);
        }
    }

    public static string Layout_SaveWindowAs_ToolTip {
        get {
            return ResourceManager.GetString("Layout_SaveWindowAs_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Select_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Select_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Shape_Style_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Shape_Style_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Text_Style_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Text_Style_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Text_Too_Long {
        get {
            return ResourceManager.GetString("Layout_Text_Too_Long", resourceCulture);
        }
    }

    public static string Layout_Text_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Text_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Toolbar_Collapsed_Arrange {
        get {
            return ResourceManager.GetString("Layout_Toolbar_Collapsed_Arrange", resourceCulture);
        }
    }

    public static string Layout_Toolbar_Collapsed_Canvas {
        get {
            return ResourceManager.GetString("Layout_Toolbar_Collapsed_Canvas", resourceCulture);
        }
    }

    public static string Layout_Toolbar_Collapsed_Clipboard {
        get {
            return ResourceManager.GetString("Layout_Toolbar_Collapsed_Clipboard", resourceCulture);
        }
    }

    public static string Layout_Toolbar_Collapsed_File {
        get {
            return ResourceManager.GetString("Layout_Toolbar_Collapsed_File", resourceCulture);
        }
    }

    public static string Layout_Toolbar_Collapsed_Insert {
        get {
            return ResourceManager.GetString("Layout_Toolbar_Collapsed_Insert", resourceCulture);
        }
    }

    public static string Layout_Toolbar_Collapsed_Style {
        get {
            return ResourceManager.GetString("Layout_Toolbar_Collapsed_Style", resourceCulture);
        }
    }

    public static string Layout_Toolbar_Collapsed_Tools {
        get {
            return ResourceManager.GetString("Layout_Toolbar_Collapsed_Tools", resourceCulture);
        }
    }

    public static string Layout_Zoom_In_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Zoom_In_ToolTip", resourceCulture);
        }
    }

    public static string Layout_Zoom_Out_ToolTip {
        get {
            return ResourceManager.GetString("Layout_Zoom_Out_ToolTip", resourceCulture);
        }
    }
}
}
