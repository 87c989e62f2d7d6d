// Stand-in for the native core of the application (not in the tree): the Module1 members that 006's
// layout window and legend designer call. The core has no maps, tables or printers: no map has
// layers, a legend document has none, no frame spec or style it is asked about exists, no window is
// framable and its print and style dialogs show nothing (cancelled). It keeps what it is told: the
// frame windows a layout asks for (ids it hands out, their size and zoom), the front window, the
// fonts set into a font, the lines written into a workspace and the legend documents' windows.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    // ---- session ----
    internal static short bDoingWorkspaceOpen;
    internal static short bDoingLayoutWindowClone;

    /// <summary>The screen's resolution (dots per inch) the core draws with.</summary>
    internal static double GetCurHorizontalMetrics() { return 96.0; }
    internal static double GetCurVerticalMetrics() { return 96.0; }

    /// <summary>The session's paper units (the core's unit code: 2 is inches).</summary>
    internal static short GetPaperUnits() { return 2; }

    /// <summary>A pen width in points as a MapBasic pen width (WidthToPoint the other way).</summary>
    internal static short PointToWidth(double points) { return (short)Math.Max(1, Math.Round(points)); }

    internal static bool GetEnableLayoutThumbnailsInMapServer() { return true; }

    /// <summary>
    /// The WPF host of a core window's managed content (a layout or legend designer view), as a
    /// child of the window's handle.
    /// </summary>
    internal static System.Windows.Interop.HwndSource cvk(long hwnd)
    {
        var parameters = new System.Windows.Interop.HwndSourceParameters("TeltaTro")
        {
            ParentWindow = (IntPtr)hwnd,
            WindowStyle = hwnd == 0 ? WS_VISIBLE : WS_CHILD | WS_VISIBLE
        };
        return new System.Windows.Interop.HwndSource(parameters);
    }

    internal static System.Windows.Interop.HwndSource crn(long hwnd) { return cvk(hwnd); }

    const int WS_CHILD = 0x40000000;
    const int WS_VISIBLE = 0x10000000;

    // ---- windows: the front window is kept; the core has no framable windows or tables ----
    static long _frontWindow;

    internal static void SetFrontWindow(long win) { _frontWindow = win; }
    internal static long GetFrontWindow() { return _frontWindow; }
    internal static int GetMappableTableCount() { return 0; }
    internal static int GetBrowseableTableCount() { return 0; }
    internal static void LayoutKeyDown(long win, int virtualKey, short modifiers) { }

    // ---- a layout's frame windows: created, sized, zoomed and closed as asked ----
    internal sealed class FrameWindow
    {
        internal long Layout;
        internal long Source;
        internal int Width;
        internal int Height;
        internal double Zoom = 100;
        internal bool Visible;
    }

    static long _lastFrameWindow = 0x10000;
    internal static readonly Dictionary<long, FrameWindow> FrameWindows = new Dictionary<long, FrameWindow>();

    internal static long CreateLayoutFrameWindow(long layoutWin, long parentHwnd, long srcWin, int width, int height, short visible)
    {
        if (srcWin == 0)
            return 0L;
        long win = ++_lastFrameWindow;
        FrameWindows.Add(win, new FrameWindow { Layout = layoutWin, Source = srcWin, Width = width, Height = height, Visible = visible != 0 });
        return win;
    }

    internal static void CloseLayoutFrameWindow(long frameWin) { FrameWindows.Remove(frameWin); }

    internal static void ResizeLayoutFrameWindow(long frameWin, int width, int height)
    {
        FrameWindow window;
        if (FrameWindows.TryGetValue(frameWin, out window))
        {
            window.Width = width;
            window.Height = height;
        }
    }

    internal static void SetLayoutFrameWindowZoom(long frameWin, double zoom)
    {
        FrameWindow window;
        if (FrameWindows.TryGetValue(frameWin, out window))
            window.Zoom = zoom;
    }

    internal static void InvalidateLayoutFrameWindow(long frameWin) { }

    /// <summary>A picture of a frame window's content: the core has no maps to draw (0, no bitmap).</summary>
    internal static ulong DrawLayoutFrameWindow(long frameWin, int width, int height) { return 0uL; }

    /// <summary>The frame a spec handle describes: the core hands out no specs.</summary>
    internal static unsafe short GetLayoutFrameSpec(ulong hSpec, double* x, double* y, double* width, double* height, double* angle,
        short* penWidth, uint* penColor, uint* foreColor, uint* backColor, char** text)
    {
        return 0;
    }

    // ---- dialogs of the core: none is shown (nothing to print, no maps to add legends of) ----
    internal static void ShowLayoutPrintDialog(long layoutWin) { }
    internal static void ShowLayoutPageSetupDialog(long layoutWin) { }
    internal static void ShowLayoutOptionsDialog(long layoutWin) { }
    internal static void ShowAddLegendsDialog(long layoutWin, long mapWin) { }

    /// <summary>Renders a WPF element into an output window: the core has no printer or export device.</summary>
    internal static bool cnr(System.Windows.FrameworkElement element, double width, double height, long outputWin, double resX, double resY,
        double frameX, double frameY, bool smoothImages, bool printTransparenciesAsPng, bool imageBrushFills,
        System.Printing.PrintTicket printTicket, double rotationAngle, bool isRotationAxisCenter)
    {
        return false;
    }

    // ---- workspaces: the lines written into a workspace are kept, per stream ----
    internal static readonly Dictionary<IntPtr, List<string>> WorkspaceLines = new Dictionary<IntPtr, List<string>>();

    internal static unsafe bool WriteWorkspaceLine(_iobuf* env, string line)
    {
        List<string> lines;
        if (!WorkspaceLines.TryGetValue((IntPtr)env, out lines))
            WorkspaceLines.Add((IntPtr)env, lines = new List<string>());
        lines.Add(line);
        return true;
    }

    /// <summary>The folder of the workspace being saved: none.</summary>
    internal static unsafe char* GetWorkspaceFolder() { return null; }

    // ---- styles: no current symbol; fonts keep what is set into them ----
    internal static unsafe short GetCurrentSymbol(SYMBOL* symbol) { return 0; }

    internal sealed class FontInfo
    {
        internal string Face;
        internal double Points;
        internal short Bold;
        internal short Italic;
        internal uint Color;
    }

    internal static readonly Dictionary<IntPtr, FontInfo> Fonts = new Dictionary<IntPtr, FontInfo>();

    internal static unsafe short xfont_set(XFONT* font, char* face, double points, short bold, short italic, uint color)
    {
        Fonts[(IntPtr)font] = new FontInfo { Face = new string(face), Points = points, Bold = bold, Italic = italic, Color = color };
        return 1;
    }

    /// <summary>A symbol's font and colours: the core knows no font symbol.</summary>
    internal static unsafe short symbol_font_info(SYMBOL* symbol, char* face, int length, double* size, uint* color, short* bold, short* italic,
        short* halo, uint* haloColor, short* shadow, uint* shadowColor)
    {
        return 0;
    }

    internal static unsafe void FontSymbolGetSubtituteSymbol(SYMBOL* source, SYMBOL* destination) { *destination = *source; }

    internal static long GetFillPatternResourceFromId(int id) { return 0L; }
    internal static unsafe short DeleteObject(void* gdiObject) { return 1; }
}

internal partial class Module1
{
    /// <summary>The file name of the workspace being saved: none.</summary>
    internal static unsafe char* GetWorkspaceFileName() { return null; }

    // ---- frame blobs (the layout clipboard): a blob keeps which frame it was made of ----
    static ulong _lastFrameBlob;
    internal static readonly Dictionary<ulong, long[]> FrameBlobs = new Dictionary<ulong, long[]>();

    internal static ulong CreateLayoutFrameBlob(long layoutWindow, int pageIndex, int itemNum)
    {
        FrameBlobs.Add(++_lastFrameBlob, new[] { layoutWindow, pageIndex, itemNum });
        return _lastFrameBlob;
    }

    /// <summary>Recreates the blob's frame in a layout: the core has no frames of its own to recreate.</summary>
    internal static bool DeserializeLayoutFramesBlob(long layoutWindow, ulong blob) { return false; }

    internal static void FreeLayoutFramesBlob(ulong blob) { FrameBlobs.Remove(blob); }
}
