/*
 * Each static entry point takes a 64-bit window handle and looks up the layout or legend designer
 * controller registered for it. It then forwards the call to that controller and turns the outcome
 * into an Int16 or Int32 status, or writes it through a caller-supplied pointer. The *Callback
 * methods take a void pointer to such a handle. They return 0 when the pointer is non-null and 1
 * when it is null, whether or not a controller is found. LegendDesignerControlCreate registers a
 * legend designer controller under its window, which the later legend designer entry points depend
 * on, and LegendDesignerControlClose unregisters and disposes it. LayoutBeginFrameChangeGroup and
 * LayoutEndFrameChangeGroup are meant to be called as a pair around a set of frame changes.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Controllers;
using System.Windows;
using Forms = System.Windows.Forms;
using TeltaTro.MelsaNex.Controls;
using Controls = TeltaTro.MelsaNex.Controls;
using Layout = TeltaTro.MelsaNex.Controls.Layout;
using System.Windows.Interop;
using System.Windows.Input;
using TeltaTro.MelsaNex.Controls.Layout;

partial class Module1
{
    /// <summary>
    /// Maps a numeric command identifier to one of the layout's command objects and runs it if its
    /// CanExecute allows. The outcome goes to *pbResult: 1 when a controller with a command set
    /// exists and the identifier matches a case, otherwise 0. The result does not show whether
    /// CanExecute allowed the command. For example, identifier 2916 runs Undo and reports 1, while
    /// an unknown identifier such as 1 reaches the default case and reports 0.
    /// </summary>
    internal static unsafe void LayoutDoCommand(Int64 win, Int32 commandId, Int16* pbResult)
    {
        // When no controller is registered for win, the whole body is skipped and *pbResult is
        // left untouched, so the caller sees whatever value it put there beforehand.
        LayoutController controller = LayoutController.GetController(win);
        if (null != controller)
        {
            Int16 success = 0;
            try
            {
                success = 0;
                LayoutController layoutController = LayoutController.GetController(win);
                if (layoutController != null && layoutController.LayoutCommands != null)
                {
                    // Set to 1 before dispatch so that every matched case reports success without
                    // setting it itself. Only the default branch and the missing-controller branch
                    // reset it to 0.
                    success = 1;
                    ILayoutCommand cmds = layoutController.LayoutCommands;

                    const string UF_PAGE = "Page";
                    const string UF_MAP = "Mbr";

                    // Most cases follow one pattern: call CanExecute and Execute on the same
                    // command with the same argument, which is null, an enum value, a string or
                    // the current context menu target.
                    switch (commandId)
                    {
                        case 2903:
                            if (cmds.PageSetupCommand.CanExecute(null))
                                cmds.PageSetupCommand.Execute(null);
                            break;
                        case 202:
                            if (cmds.LayoutClipboardCommand.CanExecute(ClipboardOperation.Cut))
                                cmds.LayoutClipboardCommand.Execute(ClipboardOperation.Cut);
                            break;
                        case 203:
                            if (cmds.LayoutClipboardCommand.CanExecute(ClipboardOperation.Copy))
                                cmds.LayoutClipboardCommand.Execute(ClipboardOperation.Copy);
                            break;
                        case 204:
                            if (cmds.LayoutClipboardCommand.CanExecute(ClipboardOperation.Paste))
                                cmds.LayoutClipboardCommand.Execute(ClipboardOperation.Paste);
                            break;
                        case 863:
                            // This case does not use cmds. It hands the window handle straight to
                            // mc_export_time_series and reports 1 regardless of what that call
                            // does.
                            mc_export_time_series(win);
                            break;
                        case 2904:
                            if (cmds.FitLayoutInWindowCommand.CanExecute(null))
                                cmds.FitLayoutInWindowCommand.Execute(null);
                            break;
                        case 2905:
                            // These frame commands act on cmds.ContextMenuTarget, which is read
                            // twice: once for CanExecute and once for Execute.
                            if (cmds.ToggleActiveStateCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.ToggleActiveStateCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2906:
                            if (cmds.BringToFrontCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.BringToFrontCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2907:
                            if (cmds.SendToBackCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.SendToBackCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2908:
                            if (cmds.FramePropertiesCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.FramePropertiesCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2909:
                            if (cmds.TextStyleCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.TextStyleCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2910:
                            if (cmds.AddLegendsCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.AddLegendsCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2911:
                            if (cmds.RefreshLegendsCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.RefreshLegendsCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2912:
                            if (cmds.ModifyThematicCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.ModifyThematicCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2913:
                            if (cmds.RemoveSelectedFramesContentCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.RemoveSelectedFramesContentCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2914:
                            if (cmds.NewEmptyFrameCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.NewEmptyFrameCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2915:
                            if (cmds.RemoveSelectedItemsCommand.CanExecute(cmds.ContextMenuTarget))
                                cmds.RemoveSelectedItemsCommand.Execute(cmds.ContextMenuTarget);
                            break;
                        case 2916:
                            if (cmds.UndoCommand.CanExecute(null))
                            {
                                cmds.UndoCommand.Execute(null);
                                // The undo/redo enabled state is refreshed only after an undo
                                // actually ran, so a refused undo leaves the menu state as it was.
                                layoutController.UpdateUndoRedoEnabledState();
                            }
                            break;
                        case 2917:
                            if (cmds.RedoCommand.CanExecute(null))
                            {
                                cmds.RedoCommand.Execute(null);
                                layoutController.UpdateUndoRedoEnabledState();
                            }
                            break;
                        case 2919:
                            if (cmds.AddHorizontalGuidelineCommand.CanExecute(null))
                                cmds.AddHorizontalGuidelineCommand.Execute(null);
                            break;
                        case 2921:
                            // AddShapeCommand is checked with null, but the string passed to
                            // Execute selects the shape tool. The same command serves every shape
                            // case, each with its own string.
                            if (cmds.AddShapeCommand.CanExecute(null))
                                cmds.AddShapeCommand.Execute("DrawSymbolClick");
                            break;
                        case 2922:
                            if (cmds.AddShapeCommand.CanExecute(null))
                                cmds.AddShapeCommand.Execute("ShapesDrawLineClick");
                            break;
                        case 2923:
                            if (cmds.AddShapeCommand.CanExecute(null))
                                cmds.AddShapeCommand.Execute("ShapesDrawEllipseClick");
                            break;
                        case 2924:
                            if (cmds.AddShapeCommand.CanExecute(null))
                                cmds.AddShapeCommand.Execute("ShapesDrawRectangleClick");
                            break;
                        case 2925:
                            if (cmds.AddShapeCommand.CanExecute(null))
                                cmds.AddShapeCommand.Execute("ShapesDrawRoundedRectClick");
                            break;
                        case 2926:
                            if (cmds.AddVerticalGuidelineCommand.CanExecute(null))
                                cmds.AddVerticalGuidelineCommand.Execute(null);
                            break;
                        case 2927:
                            if (cmds.ChangeFrameStyleCommand.CanExecute(null))
                                cmds.ChangeFrameStyleCommand.Execute(null);
                            break;
                        case 2928:
                            if (cmds.DisableGuidelinesCommand.CanExecute(null))
                                cmds.DisableGuidelinesCommand.Execute(null);
                            break;
                        case 2929:
                            if (cmds.ZoomLayoutToHundredPercentCommand.CanExecute(null))
                                cmds.ZoomLayoutToHundredPercentCommand.Execute(null);
                            break;
                        case 2930:
                            if (cmds.ToggleSmartGuidesCommand.CanExecute(null))
                                cmds.ToggleSmartGuidesCommand.Execute(null);
                            break;
                        case 2931:
                            if (cmds.InsertImageCommand.CanExecute(null))
                                cmds.InsertImageCommand.Execute(null);
                            break;
                        case 2932:
                            if (cmds.InsertTextCommand.CanExecute(null))
                                cmds.InsertTextCommand.Execute(null);
                            break;
                        case 2933:
                            // LineSpacingCommand is one command parameterised by a LineSpacing
                            // value. CanExecute and Execute receive the same value.
                            if (cmds.LineSpacingCommand.CanExecute(LineSpacing.Double))
                                cmds.LineSpacingCommand.Execute(LineSpacing.Double);
                            break;
                        case 2934:
                            if (cmds.LineSpacingCommand.CanExecute(LineSpacing.OneAndHalf))
                                cmds.LineSpacingCommand.Execute(LineSpacing.OneAndHalf);
                            break;
                        case 2935:
                            if (cmds.LineSpacingCommand.CanExecute(LineSpacing.Single))
                                cmds.LineSpacingCommand.Execute(LineSpacing.Single);
                            break;
                        case 2936:
                            if (cmds.ChangeLineStyleCommand.CanExecute(null))
                                cmds.ChangeLineStyleCommand.Execute(null);
                            break;
                        case 2937:
                            if (cmds.ChangeSymbolStyleCommand.CanExecute(null))
                                cmds.ChangeSymbolStyleCommand.Execute(null);
                            break;
                        case 2938:
                            if (cmds.PanCommand.CanExecute(null))
                                cmds.PanCommand.Execute(null);
                            break;
                        case 2939:
                            if (cmds.ChangeShapeStyleCommand.CanExecute(null))
                                cmds.ChangeShapeStyleCommand.Execute(null);
                            break;
                        case 2940:
                            if (cmds.RemoveGuidelinesCommand.CanExecute(null))
                                cmds.RemoveGuidelinesCommand.Execute(null);
                            break;
                        case 2941:
                            if (cmds.SelectCommand.CanExecute(null))
                                cmds.SelectCommand.Execute(null);
                            break;
                        case 2942:
                            if (cmds.SnapToBottomCommand.CanExecute(null))
                                cmds.SnapToBottomCommand.Execute(null);
                            break;
                        case 2943:
                            if (cmds.SnapToGridCommand.CanExecute(null))
                                cmds.SnapToGridCommand.Execute(null);
                            break;
                        case 2944:
                            if (cmds.SnapToLeftCommand.CanExecute(null))
                                cmds.SnapToLeftCommand.Execute(null);
                            break;
                        case 2945:
                            if (cmds.SnapToRightCommand.CanExecute(null))
                                cmds.SnapToRightCommand.Execute(null);
                            break;
                        case 2946:
                            if (cmds.SnapToTopCommand.CanExecute(null))
                                cmds.SnapToTopCommand.Execute(null);
                            break;
                        case 2947:
                            if (cmds.TextJustifyCommand.CanExecute(TextAlignment.Center))
                                cmds.TextJustifyCommand.Execute(TextAlignment.Center);
                            break;
                        case 2948:
                            if (cmds.TextJustifyCommand.CanExecute(TextAlignment.Left))
                                cmds.TextJustifyCommand.Execute(TextAlignment.Left);
                            break;
                        case 2949:
                            if (cmds.TextJustifyCommand.CanExecute(TextAlignment.Right))
                                cmds.TextJustifyCommand.Execute(TextAlignment.Right);
                            break;
                        case 2950:
                            if (cmds.ToggleGridLinesCommand.CanExecute(null))
                                cmds.ToggleGridLinesCommand.Execute(null);
                            break;
                        case 2951:
                            if (cmds.ZoomInCommand.CanExecute(null))
                                cmds.ZoomInCommand.Execute(null);
                            break;
                        case 2952:
                            if (cmds.ZoomOutCommand.CanExecute(null))
                                cmds.ZoomOutCommand.Execute(null);
                            break;
                        case 2953:
                            if (cmds.AlignHorizontalCenterCommand.CanExecute(null))
                                cmds.AlignHorizontalCenterCommand.Execute(null);
                            break;
                        case 2954:
                            if (cmds.AlignVerticalCenterCommand.CanExecute(null))
                                cmds.AlignVerticalCenterCommand.Execute(null);
                            break;
                        case 2955:
                            // The rotation is passed as a string, not a number. The identifiers
                            // map "0", "90" and "270" to the same RotateFrameCommand.
                            if (cmds.RotateFrameCommand.CanExecute("0"))
                                cmds.RotateFrameCommand.Execute("0");
                            break;
                        case 2956:
                            if (cmds.RotateFrameCommand.CanExecute("90"))
                                cmds.RotateFrameCommand.Execute("90");
                            break;
                        case 2957:
                            if (cmds.RotateFrameCommand.CanExecute("270"))
                                cmds.RotateFrameCommand.Execute("270");
                            break;
                        case 2958:
                            if (cmds.AddShapeCommand.CanExecute(null))
                                cmds.AddShapeCommand.Execute("ShapesDrawPolygonClick");
                            break;
                        case 2959:
                            if (cmds.AddShapeCommand.CanExecute(null))
                                cmds.AddShapeCommand.Execute("ShapesDrawPolylineClick");
                            break;
                        case 2960:
                            if (cmds.DistributeHorizontallyCommand.CanExecute(null))
                                cmds.DistributeHorizontallyCommand.Execute(UF_PAGE);
                            break;
                        case 2961:
                            if (cmds.DistributeVerticallyCommand.CanExecute(null))
                                cmds.DistributeVerticallyCommand.Execute(UF_PAGE);
                            break;
                        case 2962:
                            if (cmds.DistributeHorizontallyCommand.CanExecute(null))
                                cmds.DistributeHorizontallyCommand.Execute(UF_MAP);
                            break;
                        case 2963:
                            if (cmds.DistributeVerticallyCommand.CanExecute(null))
                                cmds.DistributeVerticallyCommand.Execute(UF_MAP);
                            break;
                        case 2966:
                            if (cmds.LayoutOptionsCommand.CanExecute(null))
                                cmds.LayoutOptionsCommand.Execute(null);
                            break;
                        default:
                            // An unrecognised identifier undoes the optimistic 1 set before the
                            // switch.
                            success = 0;
                            break;
                    }
                }
                else
                    success = 0;
            }
            catch (Exception)
            {
            }
            // Reached after the try block, including when a command threw. The exception is
            // discarded and success keeps the value it had, so a matched command that threw still
            // reports 1. A null pbResult simply means the caller does not want the result.
            if (pbResult != null)
                *pbResult = success;
        }
    }

    /// <summary>
    /// The controller is looked up by intoWindow, not by winLegendDesigner. The designer window,
    /// position and map are forwarded to CreateLegends. Returns 1 when CreateLegends returns true,
    /// and 0 when it returns false or no controller is registered for intoWindow.
    /// </summary>
    internal static Int16 LayoutControlAddLegends(Int64 winLegendDesigner, Double x, Double y, Int64 map, Int64 intoWindow)
    {
        bool bSuccess = true;
        LayoutController controller = LayoutController.GetController(intoWindow);
        if (controller != null)
        {
            Int16 result = (Int16)((controller.CreateLegends(winLegendDesigner, x, y, map) == bSuccess) ? 1 : 0);
            return result;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 only when a controller exists for winLayout and it reports legends for winMap. A
    /// missing controller and a map without legends both give 0.
    /// </summary>
    internal static Int16 LayoutControlHasMapLegends(Int64 winLayout, Int64 winMap)
    {
        bool success = true;
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null)
        {
            Int16 result = (Int16)((controller.HasMapLegends(winMap) == success) ? 1 : 0);
            return result;
        }
        return 0;
    }

    /// <summary>
    /// Returns the controller's legend designer handle for winMap, converted to Int64. It returns 0
    /// when no layout controller is registered, so the caller cannot tell that case apart from a 0
    /// returned by GetMapLegendDesigner.
    /// </summary>
    unsafe internal static Int64 LayoutControlGetMapLegendDesigner(Int64 winLayout, Int64 winMap)
    {
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null)
        {
            return (Int64)controller.GetMapLegendDesigner(winMap);
        }
        return 0;
    }

    /// <summary>
    /// Tells the layout controller that the legends of winMap are gone. Does nothing when no
    /// controller is registered for winLayout.
    /// </summary>
    internal static void LayoutNotifyLegendsRemoved(Int64 winLayout, Int64 winMap)
    {
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null)
        {
            controller.NotifyLegendsRemoved(winMap);
        }
    }

    /// <summary>
    /// data must point to an Int64 window handle, which is dereferenced to find the controller. A
    /// missing controller still returns 0; only a null data pointer returns 1.
    /// </summary>
    unsafe internal static Int32 LayoutWinContentsChangedCallback(void* data)
    {
        if (data != null)
        {
            LayoutController controller = LayoutController.GetController(*(Int64*)data);
            if (null != controller)
            {
                controller.NotifyWinContentsChanged();
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Same contract as the window-contents callback: data points to the layout window handle, 0
    /// means the pointer was usable and 1 means it was null.
    /// </summary>
    unsafe internal static Int32 LayoutPaperUnitsChangedCallback(void* data)
    {
        if (data != null)
        {
            LayoutController controller = LayoutController.GetController(*(Int64*)data);
            if (null != controller)
            {
                controller.NotifyPaperUnitsChanged();
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Same contract as the other callbacks. The controller's EnhancedRenderingChanged runs only
    /// when a controller is registered for the handle.
    /// </summary>
    unsafe internal static Int32 LayoutEnhancedRenderingChangedCallback(void* data)
    {
        if (data != null)
        {
            LayoutController controller = LayoutController.GetController(*(Int64*)data);
            if (null != controller)
            {
                controller.EnhancedRenderingChanged();
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// A zero handle is rejected before any conversion. Otherwise the handle is converted to
    /// UIntPtr and passed to AddTextFrame with -1 for both remaining arguments. Success means
    /// AddTextFrame returned a non-null object.
    /// </summary>
    unsafe internal static Int16 LayoutAddTextFrame(Int64 winLayout, UInt64 hTextFrameSpec)
    {
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null && hTextFrameSpec != 0)
        {
            UIntPtr uiHandle = (UIntPtr)hTextFrameSpec;

            int status = (controller.AddTextFrame(uiHandle, -1, -1) != null) ? 1 : 0;
            return (Int16)status;
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 both when no controller is registered and when none of its text frames are
    /// selected, so 0 alone does not show which case applied.
    /// </summary>
    internal static Int16 HasSelectedTextFrames(Int64 winLayout)
    {
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller == null)
            return 0;

        int status = controller.HasSelectedTextFrames() ? 1 : 0;
        return (Int16)status;
    }

    /// <summary>
    /// endGroupNow arrives as a one-byte boolean and is forwarded unchanged. Nothing happens when
    /// no controller is registered.
    /// </summary>
    internal static void AddSelectedTextFramesToUndoStack(Int64 winLayout, [MarshalAs(UnmanagedType.U1)] Boolean endGroupNow)
    {
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null)
        {
            controller.AddSelectedTextFramesToUndoStack(endGroupNow);
        }
    }

    /// <summary>
    /// The XFONT pointer and the changedTool value are passed through as they are. This method
    /// neither reads nor checks the pointer.
    /// </summary>
    unsafe internal static void LayoutSetSelectedTextFramesStyle(Int64 winLayout, XFONT* pXfont, UInt32 changedTool)
    {
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null)
        {
            controller.SetSelectedTextFramesStyle(pXfont, changedTool);
        }
    }

    /// <summary>
    /// The &amp;&amp; stops AddImageFrame from being called when no controller is registered. The
    /// handle is passed as UInt64, not converted to UIntPtr as the text and custom frame paths do.
    /// </summary>
    unsafe internal static Int16 LayoutAddImageFrame(Int64 winLayout, UInt64 hImageFrameSpec, Int32 layoutPageIndex, Int32 frameId)
    {
        LayoutController controller = LayoutController.GetController(winLayout);
        if ((null != controller) && controller.AddImageFrame(hImageFrameSpec, layoutPageIndex, frameId))
            return (Int16)1;
        return 0;
    }

    /// <summary>
    /// *bResult is written only when bResult is non-null and both winLayout and hCustomFrameSpec
    /// are non-zero. With any of those inputs missing, the caller's value is left as it was. With
    /// valid inputs but no registered controller, 0 is written.
    /// </summary>
    unsafe internal static void LayoutAddCustomFrame(Int64 winLayout, UInt64 hCustomFrameSpec, Int16* bResult)
    {
        Int16 bSuccess = 0;
        if (bResult != null && winLayout != 0 && hCustomFrameSpec != 0)
        {
            LayoutController controller = LayoutController.GetController(winLayout);
            if (controller != null)
            {
                UIntPtr uiHandle = (UIntPtr)hCustomFrameSpec;
                int status = (controller.AddCustomFrame(uiHandle)) ? 1 : 0;
                bSuccess = (Int16)status;
            }
            //set the result
            *bResult = bSuccess;
        }
    }

    /// <summary>
    /// Ignores data and always returns 0. The notification goes to LayoutProvider as a whole, not
    /// to a controller of any one window.
    /// </summary>
    unsafe internal static Int32 LayoutWorkspaceSavedCallback(void* data)
    {
        LayoutProvider.OnWorkspaceSaved();
        return 0;
    }

    /// <summary>
    /// The content window handle is converted from Int64 to IntPtr before being passed to
    /// SetFrameFocus. Nothing happens without a controller.
    /// </summary>
    internal static void LayoutSetFrameFocus(Int64 winLayout, Int64 win)
    {
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null)
        {
            IntPtr frameWin = (IntPtr)win;
            controller.SetFrameFocus(frameWin);
        }
    }

    /// <summary>
    /// The arguments are forwarded in swapped order: SelectLastNItems takes the item count first
    /// and the page index second.
    /// </summary>
    internal static void LayoutSelectLastNItems(Int64 winLayout, Int32 layoutPageIndex, Int32 numItemsToSelect)
    {
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null)
        {
            controller.SelectLastNItems(numItemsToSelect, layoutPageIndex);
        }
    }

    /// <summary>
    /// Returns false when there is no controller or GetLayoutView returns null. Otherwise it
    /// returns whatever the view's RefreshItem reports for the item index on the given page.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean LayoutRefreshItem(Int64 win, Int32 index, Int32 layoutPageIndex)
    {
        Boolean bSuccess = false;
        LayoutController controller = LayoutController.GetController(win);
        if (null != controller)
        {
            ILayoutView view = controller.GetLayoutView();
            if (view != null)
                bSuccess = view.RefreshItem(index, layoutPageIndex);
        }
        return bSuccess;
    }

    /// <summary>
    /// Records the frame's current properties on the view's undo/redo stack with change type
    /// Unknown and two null values. Reports true whenever a view exists, because the call returns
    /// no status.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static Boolean LayoutAddFramePropertiesToUndoStack(Int64 win, Int32 index, Int32 layoutPageIndex)
    {
        Boolean bSuccess = false;
        LayoutController controller = LayoutController.GetController(win);
        if (null != controller)
        {
            ILayoutView view = controller.GetLayoutView();
            if (view != null)
            {
                view.AddFramePropertiesActionToUndoRedoStack(index, layoutPageIndex, DesignerCanvasPropertyChangingType.Unknown, null, null);
                bSuccess = true;
            }
        }
        return bSuccess;
    }

    /// <summary>
    /// Starts a grouped frame change with change type Unknown. The group is closed by
    /// LayoutEndFrameChangeGroup on the same window. Returns 1 whenever a controller exists, since
    /// BeginFrameChangeGroup returns nothing here.
    /// </summary>
    internal static Int16 LayoutBeginFrameChangeGroup(Int64 win)
    {
        Int32 iSuccess = 0;
        LayoutController controller = LayoutController.GetController(win);
        if (null != controller)
        {
            controller.BeginFrameChangeGroup(DesignerCanvasPropertyChangingType.Unknown);
            iSuccess = 1;
        }
        return (Int16)iSuccess;
    }

    /// <summary>
    /// Any non-zero cancel becomes true, for example 1 or -1, and only 0 becomes false. The return
    /// value shows only that a controller was found, not whether the group was applied or
    /// cancelled.
    /// </summary>
    internal static Int16 LayoutEndFrameChangeGroup(Int64 win, Int16 cancel)
    {
        int iSuccess = 0;
        LayoutController controller = LayoutController.GetController(win);
        if (null != controller)
        {
            bool bCancel = (cancel != 0);
            controller.EndFrameChangeGroup(bCancel);
            iSuccess = 1;
        }
        return (Int16)iSuccess;
    }

    /// <summary>
    /// The content window handle is converted to IntPtr, and the result of CloneWindowIntoFrame for
    /// the given frame is reduced to 1 or 0.
    /// </summary>
    internal static Int16 LayoutCloneWindowIntoFrame(Int64 winLayout, Int32 frameId, Int64 winContent)
    {
        int iSuccess = 0;
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null)
        {
            bool success;
            IntPtr winContentPtr = (IntPtr)winContent;
            success = controller.CloneWindowIntoFrame(frameId, winContentPtr);
            if (success)
                iSuccess = 1;
        }
        return (Int16)iSuccess;
    }

    /// <summary>
    /// bSelect arrives as a one-byte boolean and is forwarded with winMap. Only a true result from
    /// CloneLegendDesignerFrames gives 1.
    /// </summary>
    internal static Int16 LayoutCloneLegendDesignerFrames(Int64 winLayout, Int64 winMap, [MarshalAs(UnmanagedType.U1)] Boolean bSelect)
    {
        int iSuccess = 0;
        LayoutController controller = LayoutController.GetController(winLayout);
        if (controller != null)
        {
            bool success = controller.CloneLegendDesignerFrames(winMap, bSelect);
            if (success)
                iSuccess = 1;
        }
        return (Int16)iSuccess;
    }

    /// <summary>
    /// data must point to the layout window handle. When a controller is found, one page is added
    /// per call. The return value reflects only whether data was null.
    /// </summary>
    unsafe internal static Int32 LayoutAddPageCallback(void* data)
    {
        if (data != null)
        {
            LayoutController controller = LayoutController.GetController(*(Int64*)data);
            if (null != controller)
            {
                controller.AddPage();
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Same pointer contract as the other callbacks. It asks the controller to update its clipboard
    /// menus when a controller is registered.
    /// </summary>
    unsafe internal static Int32 LayoutControlUpdateClipBoardMenusCallback(void* data)
    {
        if (data != null)
        {
            LayoutController controller = LayoutController.GetController(*(Int64*)data);
            if (null != controller)
            {
                controller.UpdateClipBoardMenus();
            }
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Both values go through pointers. Nothing at all is written when result is null. *result
    /// becomes 0 when there is no controller or isEnabled is null, and 1 after MapRedrawEnabled has
    /// been set from *isEnabled, where any non-zero value means enabled.
    /// </summary>
    unsafe internal static void DoSetLayoutRedrawIsEnabled(Int64 win, Int16* isEnabled, Int16* result)
    {
        if (result != null)
        {
            LayoutController controller = LayoutController.GetController(win);
            if (controller == null)
                *result = 0;
            else
            {
                if (isEnabled != null)
                {
                    bool enabled = ((*isEnabled) != 0);
                    controller.MapRedrawEnabled = enabled;
                    *result = 1;
                }
                else
                    *result = 0;
            }
        }
    }

    /// <summary>
    /// Forwards to LayoutProvider.UnregisterAll and touches no controller directly.
    /// </summary>
    internal static void UnregisterAllLayoutProviders()
    {
        LayoutProvider.UnregisterAll();
    }
    //
    // Legend Designer
    //
    unsafe internal static Int16 LegendDesignerControlCreate(Int64 win,
                                                        UInt64 hLegendDoc,
                                                        double hres,
                                                        double vres)
    {
        // Create a hwndsource hosting the wpf legend designer control
        HwndSource hwndSource = cvk(get_value(win, 602));
        // The root visual is attached before the provider is built. If the provider constructor
        // throws, the method returns 0 with the new control still set as the root visual and no
        // controller registered.
        hwndSource.RootVisual = new LegendDesignerControl();

        MapLegendProvider provider = null;
        try
        {
            provider = new MapLegendProvider(hLegendDoc, hres, vres);
        }
        catch (Exception)
        {
            return 0;
        }
        // The view passed to the controller is the same object just set as RootVisual, cast to
        // ILegendDesignerView.
        LegendDesignerController controller = new LegendDesignerController(hwndSource, (ILegendDesignerView)hwndSource.RootVisual, provider);
        if (controller != null)
        {
            LegendDesignerController.RegisterWindow(win, controller);
            return (Int16)(controller.InitializeView() ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// The parent handle is converted from UInt64 to UIntPtr. The controller's UpdateSwatches
    /// result becomes 1 or 0, and a missing controller gives 0.
    /// </summary>
    unsafe internal static Int16 LegendDesignerControlUpdateSwatches(Int64 win, UInt64 hParentVL)
    {
        ILegendDesignerController controller = LegendDesignerController.GetController(win);
        if (null != controller)
        {
            UIntPtr parentVLHandle = (UIntPtr)hParentVL;
            return (Int16)(controller.UpdateSwatches(parentVLHandle) ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// The controller is unregistered before it is disposed, so a later lookup for win can no
    /// longer return a disposed object. It is disposed only if it implements IDisposable.
    /// </summary>
    unsafe internal static void LegendDesignerControlClose(Int64 win)
    {
        ILegendDesignerController controller = LegendDesignerController.GetController(win);
        if (null != controller)
        {
            LegendDesignerController.UnregisterWindow(win);
            IDisposable disposable = controller as IDisposable;
            if(disposable != null)
                disposable.Dispose();
        }

        // Runs whether or not a controller was found. The first collection queues finalizers,
        // WaitForPendingFinalizers lets them finish, and the second collection reclaims the
        // objects they released.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
    }

    /// <summary>
    /// Passes focus to the designer view's content. Nothing happens when there is no controller or
    /// GetLegendDesignerView returns null.
    /// </summary>
    internal static void OnLegendGotFocus(Int64 win)
    {
        LegendDesignerController controller = LegendDesignerController.GetController(win);
        if (controller != null)
        {
            ILegendDesignerView view = controller.GetLegendDesignerView();
            if (view != null)
                view.SetFocusToContent();
        }
    }

    /// <summary>
    /// Maps a menu identifier to a standard WPF application command and lets the controller handle
    /// it. Returns 1 when OnCommand returns true, and 0 when it returns false or no controller is
    /// registered.
    /// </summary>
    internal static Int16 LegendDesignerCommand(Int64 win, Int32 menuID)
    {
        bool success = true;
        RoutedCommand command = null;

        Int16 result = 0;
        ILegendDesignerController controller = LegendDesignerController.GetController(win);
        if (null != controller)
        {
            switch (menuID)
            {
                case 201:  //Undo
                    command = ApplicationCommands.Undo;
                    break;
                case 202:  //Cut
                    command = ApplicationCommands.Cut;
                    break;
                case 203:  //Copy
                    command = ApplicationCommands.Copy;
                    break;
                case 204:  //Paste
                    command = ApplicationCommands.Paste;
                    break;
                case 205:  //Delete
                    command = ApplicationCommands.Delete;
                    break;
                // An unmatched identifier leaves command null. The null is still passed to
                // OnCommand, so the result for such identifiers depends on how the controller
                // treats a null command.
                default:
                    break;
            }//switch end

            result = (Int16)(success == controller.OnCommand(command) ? 1 : 0);
        }
        return result;
    }

    /// <summary>
    /// Passes the frame and map layer indexes, the output buffer, the version pointer and the flags
    /// to GetFrameClause, and returns its Int16 result as it is. Returns 0 without touching the
    /// buffer when no controller is registered.
    /// </summary>
    unsafe internal static Int16 GetLegendDesignerFrameCommands(Int64 win, _iobuf* buf, Int32 frameIndex, Int32 mapLayerIndex, Int32* worVersion, Int32 wFlags)
    {
        LegendDesignerController controller = LegendDesignerController.GetController(win);
        if (controller == null)
            return 0;

        return controller.GetFrameClause(frameIndex, mapLayerIndex, buf, worVersion, wFlags);
    }

    /// <summary>
    /// -1 means no controller is registered for win. A designer with no frames returns 0 from
    /// GetFramesCount, so the two cases stay distinct.
    /// </summary>
    internal static Int32 GetLegendDesignerFramesCount(Int64 win)
    {
        LegendDesignerController controller = LegendDesignerController.GetController(win);
        if (controller == null)
            return -1;

        return controller.GetFramesCount();
    }

    /// <summary>
    /// Returns the controller's GetTitleFramesCount, with -1 when there is no controller.
    /// </summary>
    internal static Int32 GetLegendDesignerTextFramesCount(Int64 win)
    {
        LegendDesignerController controller = LegendDesignerController.GetController(win);
        if (controller == null)
            return -1;

        return controller.GetTitleFramesCount();
    }

    /// <summary>
    /// Same -1 convention as the other counts, here for the controller's total from
    /// GetAllFramesCount.
    /// </summary>
    internal static Int32 GetAllFramesCountOnLegdDesigner(Int64 win)
    {
        LegendDesignerController controller = LegendDesignerController.GetController(win);
        if (controller == null)
            return -1;

        return controller.GetAllFramesCount();
    }

    /// <summary>
    /// The text frame index, buffer and version pointer are forwarded to GetTextFrameClause, whose
    /// result is returned unchanged. A missing controller gives 0.
    /// </summary>
    unsafe internal static Int16 GetLegendDesignerTextFrameCommands(Int64 win, _iobuf* buf, Int32 TextIDIndex, Int32* worVersion)
    {
        LegendDesignerController controller = LegendDesignerController.GetController(win);
        if (controller == null)
            return 0;

        return controller.GetTextFrameClause(TextIDIndex, buf, worVersion);
    }

    /// <summary>
    /// The character buffer and its length are handed to GetTextFrameText, and its boolean result
    /// becomes 1 or 0. A missing controller gives 0 and leaves the buffer untouched.
    /// </summary>
    unsafe internal static Int16 GetLegendDesignerTextFrameText(Int64 win, Int32 frameID, Char* text, Int32 lenBuf)
    {
        LegendDesignerController controller = LegendDesignerController.GetController(win);
        if (controller == null)
            return 0;

        return (Int16)(controller.GetTextFrameText(frameID, text, lenBuf) ? 1 : 0);
    }
}
