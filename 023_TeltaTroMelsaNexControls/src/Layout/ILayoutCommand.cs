using System.Windows.Input;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// The layout window's commands, which the host's ribbon and context menus run. The frame
    /// commands act on ContextMenuTarget (or the selection); DistributeHorizontally and
    /// DistributeVertically take "Page" (spread over the page) or "Mbr" (over the selection),
    /// RotateFrameCommand the angle as text, LineSpacingCommand a LineSpacing, TextJustifyCommand a
    /// TextAlignment, LayoutClipboardCommand a ClipboardOperation and AddShapeCommand the name of
    /// the view's drawing method (ShapesDrawPolylineClick ...).
    /// </summary>
    public interface ILayoutCommand
    {
        /// <summary>
        /// The frame a context menu was opened on; null for the page.
        /// </summary>
        DesignerItem ContextMenuTarget { get; }

        ICommand AddLegendsCommand { get; }

        ICommand AddShapeCommand { get; }

        ICommand AddMapFrameCommand { get; }

        ICommand AddBrowserFrameCommand { get; }

        ICommand AddHorizontalGuidelineCommand { get; }

        ICommand AddVerticalGuidelineCommand { get; }

        ICommand AlignHorizontalCenterCommand { get; }

        ICommand AlignVerticalCenterCommand { get; }

        ICommand BringToFrontCommand { get; }

        ICommand SendToBackCommand { get; }

        ICommand ChangeFrameStyleCommand { get; }

        ICommand ChangeLineStyleCommand { get; }

        ICommand ChangeShapeStyleCommand { get; }

        ICommand ChangeSymbolStyleCommand { get; }

        ICommand TextStyleCommand { get; }

        ICommand DisableGuidelinesCommand { get; }

        ICommand RemoveGuidelinesCommand { get; }

        ICommand DistributeHorizontallyCommand { get; }

        ICommand DistributeVerticallyCommand { get; }

        ICommand FitLayoutInWindowCommand { get; }

        ICommand FramePropertiesCommand { get; }

        ICommand InsertImageCommand { get; }

        ICommand InsertTextCommand { get; }

        ICommand LayoutClipboardCommand { get; }

        ICommand LineSpacingCommand { get; }

        ICommand TextJustifyCommand { get; }

        ICommand ModifyThematicCommand { get; }

        ICommand RefreshLegendsCommand { get; }

        ICommand NewEmptyFrameCommand { get; }

        ICommand PageSetupCommand { get; }

        ICommand PrintCommand { get; }

        ICommand PrintToPdfCommand { get; }

        ICommand SaveWindowAsCommand { get; }

        ICommand PanCommand { get; }

        ICommand SelectCommand { get; }

        ICommand ZoomInCommand { get; }

        ICommand ZoomOutCommand { get; }

        ICommand ZoomLayoutToHundredPercentCommand { get; }

        ICommand UndoCommand { get; }

        ICommand RedoCommand { get; }

        ICommand RemoveSelectedFramesContentCommand { get; }

        ICommand RemoveSelectedItemsCommand { get; }

        ICommand RotateFrameCommand { get; }

        ICommand SnapToBottomCommand { get; }

        ICommand SnapToTopCommand { get; }

        ICommand SnapToLeftCommand { get; }

        ICommand SnapToRightCommand { get; }

        ICommand SnapToGridCommand { get; }

        ICommand ToggleGridLinesCommand { get; }

        ICommand ToggleActiveStateCommand { get; }
    }
}
