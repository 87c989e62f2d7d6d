/*
 * Exposes a legend designer window's frames, styles, guidelines, grid and toolbar through flat
 * static functions keyed by a window handle. Each function looks up a LegendDesignerController
 * with GetController(win) on every call, so nothing is cached here and calls can come in any
 * order. The function then either forwards its arguments unchanged or turns the controller's bool
 * answer into a 1/0 Int16. When no controller exists for the handle, no controller method runs:
 * the function returns a fixed fallback (0, -1, false, the enum default, or true for toolbar
 * visibility), and void functions do nothing. Strings, fonts, positions, sizes and style objects
 * travel through pointers the caller supplies, which the controller reads or fills.
 */
using System;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Controllers;

internal partial class Module1
{
    /// <summary>
    /// Returns 1 only when the controller reports success for this text frame, and 0 otherwise,
    /// including when win has no designer. The controller's font getters take the font pointer
    /// before the frame ID, which is the reverse of the setters further down.
    /// </summary>
    internal static unsafe System.Int16 GetLegendDesignerTextFrameTextFont(System.Int64 win, XFONT* font, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return (designer.GetTextFrameTextFont(font, frameID) ? (Int16)1 : (Int16)0);
    }
    /// <summary>
    /// Falls back to 0 when win has no designer. The non-text frame size getters further down use
    /// -1 for the same case, so a caller testing for failure must know which of these getters it
    /// called.
    /// </summary>
    internal static System.Double GetLegendDesignerTextFrameHeight(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.GetTextFrameHeight(frameID);
    }
    /// <summary>
    /// Works like the text-frame height getter above: the same lookup and the same 0 fallback, with
    /// the frame ID forwarded to GetTextFrameWidth.
    /// </summary>
    internal static System.Double GetLegendDesignerTextFrameWidth(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.GetTextFrameWidth(frameID);
    }
    /// <summary>
    /// The controller writes the position into the caller's DPNT. If win has no designer, nothing
    /// here touches *pPosition and 0 is returned, so the caller should read the point only after a
    /// result of 1.
    /// </summary>
    internal static unsafe System.Int16 GetLegendDesignerTextFramePosition(System.Int64 win, System.Int32 frameID, DPNT* pPosition)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return (designer.GetTextFramePosition(frameID, pPosition) ? (Int16)1 : (Int16)0);
    }

    /// <summary>
    /// A missing designer also yields 0, so this result alone cannot tell "not a theme frame" apart
    /// from "no designer for win".
    /// </summary>
    internal static System.Int16 IsLegendDesignerThemeLayer(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return (designer.IsThemeFrame(frameID) ? (Int16)1 : (Int16)0);
    }

    /// <summary>
    /// Returns the controller's legend-source enum as its raw int value. The no-designer fallback
    /// of 0 therefore looks the same as whichever source member has the value 0.
    /// </summary>
    internal static int GetLegendDesignerFrameType(long win, int frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return (int)designer.GetFrameLegendSource(frameID);
    }

    /// <summary>
    /// The count getters in this group return -1 when win has no designer. This keeps that case
    /// apart from a frame that reports zero styles, rows or columns.
    /// </summary>
    internal static int GetLegendDesignerFrameStylesCount(System.Int64 win, System.Int32 FrameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return -1;
        return designer.GetFrameStylesCount(FrameID);
    }

    /// <summary>
    /// Total row count from GetFrameRowsCount, with the same -1 fallback as the style count.
    /// </summary>
    internal static int GetLegendDesignerFrameRowCount(System.Int64 win, System.Int32 FrameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return -1;
        return designer.GetFrameRowsCount(FrameID);
    }

    /// <summary>
    /// Forwards to GetFrameVisibleRowCount; this is a separate controller query from the total row
    /// count above.
    /// </summary>
    internal static int GetLegendDesignerFrameVisibleRowCount(System.Int64 win, System.Int32 FrameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return -1;
        return designer.GetFrameVisibleRowCount(FrameID);
    }

    /// <summary>
    /// Column count with the -1 fallback, used when win has no designer.
    /// </summary>
    internal static int GetLegendDesignerFrameColumnsNumber(System.Int64 win, System.Int32 FrameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return -1;
        return designer.GetFrameColumnsNumber(FrameID);
    }

    /// <summary>
    /// The caller owns the title buffer. lenBuf is forwarded with it so the controller knows the
    /// buffer's size. A false result from the null path means the buffer was never handed to the
    /// controller.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerFrameTitle(System.Int64 win, System.Int32 FrameID, char* title, System.Int32 lenBuf)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameTitle(FrameID, title, lenBuf);
    }

    /// <summary>
    /// Subtitle counterpart of the title getter. It uses the same caller-owned buffer, the same
    /// lenBuf and the same false fallback.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerFrameSubtitle(System.Int64 win, System.Int32 FrameID, char* title, System.Int32 lenBuf)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameSubtitle(FrameID, title, lenBuf);
    }

    /// <summary>
    /// The MarshalAs U1 return makes the bool cross to unmanaged code as a single byte, unlike the
    /// Int16 1/0 results used by the text-frame getters above.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerFrameTitleFont(System.Int64 win, System.Int32 frameID, XFONT* font)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameTitleFont(font, frameID);
    }

    /// <summary>
    /// Subtitle font getter; as with the title font, the controller receives the font pointer first
    /// and the frame ID second.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerFrameSubtitleFont(System.Int64 win, System.Int32 frameID, XFONT* font)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameSubtitleFont(font, frameID);
    }

    /// <summary>
    /// Falls back to -1 here, not to 0 as the text-frame size getters do.
    /// </summary>
    internal static System.Double GetLegendDesignerFrameWidth(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return -1;
        return designer.GetFrameWidth(frameID);
    }

    /// <summary>
    /// Frame height, with the same -1 fallback as the frame width.
    /// </summary>
    internal static System.Double GetLegendDesignerFrameHeight(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return -1;
        return designer.GetFrameHeight(frameID);
    }

    /// <summary>
    /// Puts the null check and the bool-to-Int16 step into one nested conditional. For example, no
    /// designer gives 0, and a designer whose GetFramePosition returns true gives 1. The results
    /// match the separate-if style used elsewhere in the file.
    /// </summary>
    internal static unsafe System.Int16 GetLegendDesignerFramePosition(System.Int64 win, System.Int32 frameID, DPNT* pPosition)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        return (designer == null) ? (Int16)0 : (designer.GetFramePosition(frameID, pPosition) ? (Int16)1 : (Int16)0);
    }

    /// <summary>
    /// Returns the frame's map layer handle as an unsigned 64-bit value, with 0 as the fallback
    /// when win has no designer.
    /// </summary>
    internal static System.UInt64 GetLegendDesignerFrameMapLayerHandle(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.GetFrameMapLayerHandle(frameID);
    }

    /// <summary>
    /// false covers both a hidden frame and a missing designer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLegendDesignerFrameVisible(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.IsFrameVisible(frameID);
    }

    /// <summary>
    /// Same shape as the visibility check; the answer comes from IsFrameRefreshable.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLegendDesignerFrameRefreshable(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.IsFrameRefreshable(frameID);
    }

    /// <summary>
    /// Despite the name, this returns the bool flag from GetShowRecordCount, not a count.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetLegendDesignerFrameShowCount(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetShowRecordCount(frameID);
    }

    /// <summary>
    /// default(LEGEND_DISPLAY_TYPE) is the enum value 0, so a missing designer reads as whichever
    /// display type has that value.
    /// </summary>
    internal static LEGEND_DISPLAY_TYPE GetLegendDesignerFrameDisplayType(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return default(LEGEND_DISPLAY_TYPE);
        return designer.GetDisplayType(frameID);
    }

    /// <summary>
    /// The controller fills three out-pointers: width, height and a short unit code. If this method
    /// returns false because there is no designer, none of them was passed on, and the caller's
    /// values stay as they were.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerFrameBarSize(System.Int64 win, System.Int32 frameID, double* pWidth, double* pHeight, System.Int16* pUnit)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameColorBarSize(frameID, pWidth, pHeight, pUnit);
    }

    /// <summary>
    /// Horizontal orientation flag for the color bar; false also covers the no-designer case.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetLegendDesignerFrameBarHorizontal(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameColorBarHorizontal(frameID);
    }

    /// <summary>
    /// Copies the frame's column text into the caller's buffer. The controller is told the buffer
    /// size through lenBuf.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerFrameColumn(System.Int64 win, System.Int32 frameID, char* column, System.Int32 lenBuf)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameColumn(frameID, column, lenBuf);
    }

    /// <summary>
    /// The exported name says Label, but the controller call is GetFrameLabelExpression, so the
    /// buffer receives the label expression text.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerFrameLabel(System.Int64 win, System.Int32 frameID, char* label, System.Int32 lenBuf)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameLabelExpression(frameID, label, lenBuf);
    }

    /// <summary>
    /// styleID and useDefaultOrdering are both forwarded unchanged. The style defs, type, object,
    /// row-visibility and use-count getters below take the same flag, so calls that should refer to
    /// the same row should pass the same value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerStyleText(long win, System.Int32 frameID, System.Int32 styleID, [MarshalAs(UnmanagedType.U1)] bool useDefaultOrdering, char* text, System.Int32 lenBuf)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameStyleText(frameID, styleID, useDefaultOrdering, text, lenBuf);
    }

    /// <summary>
    /// Takes no style index; the font comes from GetFrameStyleFont for the whole frame, with the
    /// font pointer passed first.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerStyleFont(System.Int64 win, System.Int32 frameID, XFONT* font)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameStyleFont(font, frameID);
    }

    /// <summary>
    /// Returns a 64-bit handle from the controller, or 0 when win has no designer.
    /// </summary>
    internal static System.UInt64 GetLegendDesignerStyleDefs(System.Int64 win, System.Int32 frameID, System.Int32 styleID, [MarshalAs(UnmanagedType.U1)] bool useDefaultOrdering)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.GetFrameStyleDefsHandle(frameID, styleID, useDefaultOrdering);
    }

    /// <summary>
    /// Style type as an Int32, with -1 when win has no designer.
    /// </summary>
    internal static System.Int32 GetLegendDesignerStyleType(System.Int64 win, System.Int32 frameID, System.Int32 styleID, [MarshalAs(UnmanagedType.U1)] bool useDefaultOrdering)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return -1;
        return designer.GetFrameStyleType(frameID, styleID, useDefaultOrdering);
    }

    /// <summary>
    /// The controller's map window value is cast explicitly to Int64 before it is returned; 0
    /// stands for no designer.
    /// </summary>
    internal static unsafe System.Int64 GetLegendDesignerMapWindow(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;

        return (System.Int64)designer.GetLegendMapWindow();
    }

    /// <summary>
    /// Together with the handle getter below, this lets a caller fetch the count first and then ask
    /// for handles by index. A count of -1 means no designer, so such a loop would run zero times.
    /// </summary>
    internal static System.Int32 GetLegendDesignerOverrideCount(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return -1;
        return designer.GetFrameStyleOverrideCount(frameID);
    }

    /// <summary>
    /// index is forwarded unchanged to GetFrameStyleOverrideHandle; 0 is the fallback handle.
    /// </summary>
    internal static System.UInt64 GetLegendDesignerOverrideHandle(System.Int64 win, System.Int32 frameID, System.Int32 index)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.GetFrameStyleOverrideHandle(frameID, index);
    }

    /// <summary>
    /// The controller fills the caller's OBJECT for the given style index. On false from the null
    /// path, *obj was not passed on.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerStyleObj(long win, Int32 frameID, Int32 styleIndex, [MarshalAs(UnmanagedType.U1)] bool useDefaultOrdering, OBJECT* obj)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetFrameStyleObj(frameID, styleIndex, useDefaultOrdering, obj);
    }

    /// <summary>
    /// Row visibility for a style index under the chosen ordering; false also when win has no
    /// designer.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GetLegendDesignerRowVisible(long win, Int32 frameID, Int32 styleIndex, [MarshalAs(UnmanagedType.U1)] bool useDefaultOrdering)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.IsFrameRowVisible(frameID, styleIndex, useDefaultOrdering);
    }

    /// <summary>
    /// Returns a 64-bit use count for the row, or -1 when win has no designer, which keeps that
    /// case apart from a count of zero.
    /// </summary>
    internal static System.Int64 GetLegendDesignerRowUseCount(System.Int64 win, Int32 frameID, Int32 styleIndex, [MarshalAs(UnmanagedType.U1)] bool useDefaultOrdering)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return -1;
        return designer.GetFrameRowUseCount(frameID, styleIndex, useDefaultOrdering);
    }

    /// <summary>
    /// The controller fills the caller's MultiPassStyle structure for the frame.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAsAttribute(UnmanagedType.U1)]
    internal static unsafe bool GetLegendDesignerMultiPassStyle(System.Int64 win, System.Int32 frameID, MultiPassStyle* pMultiPassStyle)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.GetMultiPassStyle(frameID, pMultiPassStyle);
    }

    /// <summary>
    /// This is the one getter here whose no-designer fallback is true rather than false or 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetLegendDesignerToolBarVisibility(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null) //use system config
            return true;
        return designer.IsToolBarVisible();
    }

    /// <summary>
    /// The setters return the controller's Int16 status unchanged. A result of 0 is also what the
    /// caller gets when win has no designer.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerFrameTitle(System.Int64 win, System.Int32 frameID, char* title)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameTitle(frameID, title);
    }

    /// <summary>
    /// Takes a text handle (hText), not a char pointer. CheckStringForamt's bool becomes 1 or 0,
    /// and 0 also when win has no designer.
    /// </summary>
    internal static System.Int16 CheckStringForNULLandSpaces(System.Int64 win, System.UInt64 hText)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return ((designer.CheckStringForamt(hText)) ? (Int16)1 : (Int16)0);
    }

    /// <summary>
    /// Although the name says title, this routes to SetTextFrameText, so it changes a text frame's
    /// text. SetLegendDesignerFrameTitle above is the one that sets a legend frame's title.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerTitleFrameTitle(System.Int64 win, System.Int32 frameID, char* title)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetTextFrameText(frameID, title);
    }

    /// <summary>
    /// Subtitle setter; the caller's char pointer is passed on unchanged together with the frame
    /// ID.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerFrameSubtitle(System.Int64 win, System.Int32 frameID, char* subtitle)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameSubtitle(frameID, subtitle);
    }

    /// <summary>
    /// The font setters pass the frame ID before the font pointer, the opposite of the font getters
    /// above.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerFrameTitleFont(System.Int64 win, System.Int32 frameID, XFONT* pFont)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameTitleFont(frameID, pFont);
    }

    /// <summary>
    /// Text-frame variant of the title font setter; it calls SetTextFrameTextFont.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerTitleFrameTitleFont(System.Int64 win, System.Int32 frameID, XFONT* pFont)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetTextFrameTextFont(frameID, pFont);
    }

    /// <summary>
    /// Subtitle font setter with the usual 0 fallback.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerFrameSubtitleFont(System.Int64 win, System.Int32 frameID, XFONT* pFont)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameSubtitleFont(frameID, pFont);
    }

    /// <summary>
    /// Applies one font to the frame's rows through SetFrameRowsFont.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerFrameRowsFont(System.Int64 win, System.Int32 frameID, XFONT* pFont)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameRowsFont(frameID, pFont);
    }

    /// <summary>
    /// Removal here is chosen by map layer handle, not by frame ID, and no success result comes
    /// back to the caller.
    /// </summary>
    internal static void RemoveLegendDesignerFrame(System.Int64 win, System.UInt64 hMapLayer)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.RemoveLegendFrame(hMapLayer);
    }

    /// <summary>
    /// Acts on whatever frames the controller currently has selected; it takes no frame ID.
    /// </summary>
    internal static void RemoveLegendDesignerSelectedFrames(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.RemoveSelectedLegendFrames();
    }

    /// <summary>
    /// useRemoveFlag is forwarded unchanged to RemoveSelectedTitlesFrames.
    /// </summary>
    internal static void RemoveLegendDesignerSelectedTextFrames(System.Int64 win, [MarshalAs(UnmanagedType.U1)] bool useRemoveFlag)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.RemoveSelectedTitlesFrames(useRemoveFlag);
    }

    /// <summary>
    /// Visibility is also chosen by map layer handle. false covers both a missing designer and a
    /// false result from the controller.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool SetLegendDesignerFrameVisibility(System.Int64 win, System.UInt64 hMapLayer, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return false;
        return designer.SetLegendFrameVisibility(hMapLayer, bVisible);
    }

    /// <summary>
    /// Sets guideline visibility directly from show, rather than toggling it.
    /// </summary>
    internal static void LegendDesignerShowHideGuidelines(System.Int64 win, [MarshalAs(UnmanagedType.U1)] bool show)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.ShowHideGuidelines(show);
    }

    /// <summary>
    /// Reads the current visibility and passes its negation. Visible (true) makes the comparison
    /// false, which gives byte 0, and 0 != 0 is false, so the guidelines are hidden; hidden gives
    /// byte 1, so they are shown.
    /// </summary>
    internal static void LegendDesignerToggleGuidelines(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.ShowHideGuidelines(((designer.GetGuidelineVisibility() == false) ? (System.Byte)1 : (System.Byte)0) != 0);
    }

    /// <summary>
    /// Shows or hides the toolbar according to show, through ShowHideToolBar.
    /// </summary>
    internal static void LegendDesignerShowHideToolBar(System.Int64 win, [MarshalAs(UnmanagedType.U1)] bool show)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.ShowHideToolBar(show);
    }

    /// <summary>
    /// Clears all guidelines through RemoveAllGuidelines; it does nothing when win has no designer.
    /// </summary>
    internal static void LegendDesignerRemoveAllGuidelines(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.RemoveAllGuidelines();
    }

    /// <summary>
    /// FrameProperties is called with no frame ID, so the frame it acts on is decided by the
    /// controller.
    /// </summary>
    internal static void LegendDesignerFrameProperties(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.FrameProperties();
    }

    /// <summary>
    /// ModifyTheme is likewise called with no frame or layer argument.
    /// </summary>
    internal static void LegendDesignerModifyTheme(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.ModifyTheme();
    }

    /// <summary>
    /// Grid display and grid snapping are toggled separately, by ToggleGrid here and ToggleGridSnap
    /// below.
    /// </summary>
    internal static void LegendDesignerToggleGrid(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.ToggleGrid();
    }

    internal static void LegendDesignerToggleGridSnap(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.ToggleGridSnap();
    }

    /// <summary>
    /// The horizontal and vertical guideline adders take no position argument; the controller
    /// decides where the guideline goes.
    /// </summary>
    internal static void LegendDesignerAddHorizontalGuideline(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.AddHorizontalGuideline();
    }

    internal static void LegendDesignerAddVerticalGuideline(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.AddVerticalGuideline();
    }

    /// <summary>
    /// Same query that the toggle above relies on, returned here as 1 or 0. 0 also means no
    /// designer.
    /// </summary>
    internal static System.Int16 LegendDesignerGetGuidelineVisibility(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.GetGuidelineVisibility() ? (System.Int16)1 : (System.Int16)0;
    }

    /// <summary>
    /// bHorizontal picks which guideline direction is asked about. The bool answer becomes 1 or 0,
    /// and 0 also when win has no designer.
    /// </summary>
    internal static System.Int16 LegendDesignerCanSnapToGuideline(System.Int64 win, [MarshalAs(UnmanagedType.U1)] bool bHorizontal)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.CanSnapToGuideline(bHorizontal) ? (System.Int16)1 : (System.Int16)0;
    }

    /// <summary>
    /// The four snap commands differ only in the controller method they call; each does nothing
    /// when win has no designer.
    /// </summary>
    internal static void LegendDesignerSnapToTopGuideline(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.SnapToTopGuideline();
    }

    internal static void LegendDesignerSnapToBottomGuideline(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.SnapToBottomGuideline();
    }

    internal static void LegendDesignerSnapToLeftGuideline(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.SnapToLeftGuideline();
    }

    internal static void LegendDesignerSnapToRightGuideline(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.SnapToRightGuideline();
    }

    /// <summary>
    /// Calls QuickRefresh; there is no return value, so the caller cannot see whether a refresh
    /// happened.
    /// </summary>
    internal static void LegendDesignerQuickRefresh(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.QuickRefresh();
    }

    /// <summary>
    /// Passes a contents-changed notice to the controller; a window with no designer is skipped
    /// silently.
    /// </summary>
    internal static void LegendDesignerNotifyWinContentsChanged(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.NotifyWinContentsChanged();
    }


    /// <summary>
    /// Unlike the style text getter, this setter takes no useDefaultOrdering flag; styleID is
    /// forwarded as given.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerStyleText(System.Int64 win, System.Int32 frameID, System.Int32 styleID, char* text)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameStyleText(frameID, styleID, text);
    }

    /// <summary>
    /// Forwards the region width and height, the line length (lnLenght) and the font auto-size
    /// setting unchanged in a single call.
    /// </summary>
    internal static System.Int16 SetLegendDesignerStyleSwatchSize(System.Int64 win, System.Int32 frameID, System.Int32 rgnWidth, System.Int32 rgnHeight, System.Int32 lnLenght, FontAutoSizeSetting autoFontSizeSetting)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameStyleSwatchSize(frameID, rgnWidth, rgnHeight, lnLenght, autoFontSizeSetting);
    }

    /// <summary>
    /// Sets the color bar's horizontal flag and returns the controller's Int16 status.
    /// </summary>
    internal static System.Int16 SetLegendDesignerColorBarHorizontal(System.Int64 win, System.Int32 frameID, [MarshalAs(UnmanagedType.U1)] bool bHorizontal)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameColorBarHorizontal(frameID, bHorizontal);
    }

    /// <summary>
    /// Takes width and height as doubles but, unlike the bar-size getter, no unit argument.
    /// </summary>
    internal static System.Int16 SetLegendDesignerColorBarSize(System.Int64 win, System.Int32 frameID, System.Double colorbarWidth, System.Double colorbarHeight)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameColorBarSize(frameID, colorbarWidth, colorbarHeight);
    }

    /// <summary>
    /// units arrives as a plain Int32 and is forwarded unchanged to SetFramePrefUnits.
    /// </summary>
    internal static System.Int16 SetLegendDesignerPrefUnits(System.Int64 win, System.Int32 frameID, System.Int32 units)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFramePrefUnits(frameID, units);
    }

    /// <summary>
    /// The controller reads the caller's TOOL_SETTINGS for the given style; the pointer is passed
    /// on unchanged.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerSwatchStyle(System.Int64 win, System.Int32 frameID, System.Int32 styleID, TOOL_SETTINGS* pToolSettings)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameSwatchStyle(frameID, styleID, pToolSettings);
    }

    /// <summary>
    /// Row visibility setter keyed by styleID, with no ordering flag, unlike its getter.
    /// </summary>
    internal static System.Int16 SetLegendDesignerRowVisible(System.Int64 win, System.Int32 frameID, System.Int32 styleID, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFrameRowVisible(frameID, styleID, bVisible);
    }

    /// <summary>
    /// The three Edited functions return the controller's Int16 unchanged, with 0 also when win has
    /// no designer.
    /// </summary>
    internal static System.Int16 LegendDesignerTitleFontEdited(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.TitleFontEdited(frameID);
    }

    /// <summary>
    /// Text-frame counterpart of the title-font-edited call above.
    /// </summary>
    internal static System.Int16 LegendDesigneTextFrameTextFontEdited(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.TextFrameTextFontEdited(frameID);
    }

    /// <summary>
    /// Subtitle counterpart, forwarding to SubtitleFontEdited.
    /// </summary>
    internal static System.Int16 LegendDesignerSubtitleFontEdited(System.Int64 win, System.Int32 frameID)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SubtitleFontEdited(frameID);
    }

    /// <summary>
    /// Position setter for legend frames; the caller's DPNT pointer is forwarded unchanged.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerFramePosition(System.Int64 win, System.Int32 frameID, DPNT* pPosition)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetFramePosition(frameID, pPosition);
    }
    /// <summary>
    /// Title-frame position setter, which goes to SetTitleFramePosition instead.
    /// </summary>
    internal static unsafe System.Int16 SetLegendDesignerTitleFramePosition(System.Int64 win, System.Int32 frameID, DPNT* pPosition)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return designer.SetTitleFramePosition(frameID, pPosition);
    }

    /// <summary>
    /// Normalizes the controller's result: 0 stays 0 and any non-zero value becomes 1. For example,
    /// a result of 7 gives 1.
    /// </summary>
    internal static System.Int16 LegendDesignerUpdateThemeLegend(System.Int64 win, System.UInt64 hMapLayer)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return 0;
        return (System.Int16)((designer.UpdateThemeLegend(hMapLayer) == 0) ? 0 : 1);
    }

    /// <summary>
    /// Triggers RefreshAutoArrange; it does nothing when win has no designer.
    /// </summary>
    internal static void LegendDesignerRefreshAutoArrange(System.Int64 win)
    {
        LegendDesignerController designer = LegendDesignerController.GetController(win);
        if (designer == null)
            return;
        designer.RefreshAutoArrange();
    }
}
