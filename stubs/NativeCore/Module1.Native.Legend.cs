// Stand-in for the native core of the application (not in the tree): the Module1 members that 006's
// legend designer and raster legends call. A legend designer document has the window's own
// number as its handle (and back); its map has no layers, so no legend is made, no style, symbol,
// raster legend or reference sample exists, and the style dialogs show nothing (cancelled).
internal partial class Module1
{
    // ---- legend designer documents ----
    internal static ulong LegendDocFromWindow(long win) { return (ulong)win; }
    internal static long LegendDocWindow(ulong hLegendDoc) { return (long)hLegendDoc; }
    internal static long LegendDocMapWindow(ulong hLegendDoc) { return 0L; }
    internal static short LegendDocAlignSwatches(ulong hLegendDoc) { return 0; }
    internal static int LegendDocLayerCount(ulong hLegendDoc) { return 0; }
    internal static ulong LegendDocLayer(ulong hLegendDoc, int index) { return 0uL; }

    // ---- map layers: none ----
    internal static unsafe short MapLayerLegend(ulong hMapLayer, int* source, int* flags, char** title, char** subtitle) { return 0; }
    internal static unsafe char* MapLayerName(ulong hMapLayer) { return null; }
    internal static int MapLayerStyleCount(ulong hMapLayer) { return 0; }
    internal static unsafe short MapLayerStyle(ulong hMapLayer, int index, ulong* hStyleDefs, int* styleType, int* collectionFlags, char** text, long* count) { return 0; }
    internal static unsafe char* MapLayerRasterLegendXml(ulong hMapLayer) { return null; }
    internal static ulong MapLayerReferenceStyle(ulong hMapLayer) { return 0uL; }
    internal static short MapLayerIsTheme(ulong hMapLayer) { return 0; }
    internal static ulong MapLayerThemeProperties(ulong hMapLayer) { return 0uL; }
    internal static unsafe char* MapLayerThemeColumn(ulong hMapLayer) { return null; }
    internal static unsafe char* MapLayerLegendLabel(ulong hMapLayer) { return null; }
    internal static unsafe short MapLayerMultiPassStyle(ulong hMapLayer, MultiPassStyle* style) { return 0; }
    internal static unsafe short StyleDefsSample(ulong hStyleDefs, int styleType, OBJECT* sample) { return 0; }
    internal static void ShowModifyThemeDialog(ulong hMapLayer) { }
    internal static short IsFlagged(ulong hStyleDef) { return 0; }
    internal static void FreeLegendCacheSpec(ulong hCacheSpec) { }
    internal static void FreeStyleDefs(ulong hStyleDefs) { }

    // ---- styles ----
    internal static unsafe short ToolSettingsSymbol(TOOL_SETTINGS* tools, SYMBOL* symbol) { return 0; }
    internal static unsafe short ToolSettingsSymbolSize(TOOL_SETTINGS* tools) { return 0; }
    internal static unsafe short CopyToolSettings(TOOL_SETTINGS* destination, TOOL_SETTINGS* source, uint which) { return 0; }
    internal static unsafe short EnhancedRenderingIsOn(ENHANCED_RENDERING_INFO* info) { return 1; }
    internal static unsafe short ShowStyleDialog(HWND__* owner, TOOL_SETTINGS* tools, int styleType, short penInterleaved, short showFontSize,
        int swatchWidth, int swatchHeight, uint* changedTools) { return 0; }
    internal static unsafe short ShowMultiPassStyleDialog(HWND__* owner, ulong* tools, int* count, int passCount, int styleType) { return 0; }
}

internal partial class Module1
{
    // ---- tool settings: the pen and brush set into them are kept ----
    internal sealed class ToolStyle
    {
        internal short PenWidth;
        internal uint PenColor;
        internal uint ForeColor;
        internal uint BackColor;
        internal bool HasPen;
        internal bool HasBrush;
    }

    internal static readonly System.Collections.Generic.Dictionary<System.IntPtr, ToolStyle> ToolStyles = new System.Collections.Generic.Dictionary<System.IntPtr, ToolStyle>();

    static ToolStyle ToolStyleOf(System.IntPtr tools)
    {
        ToolStyle style;
        if (!ToolStyles.TryGetValue(tools, out style))
            ToolStyles.Add(tools, style = new ToolStyle());
        return style;
    }

    internal static unsafe void ToolSettingsSetPen(TOOL_SETTINGS* tools, short width, uint color)
    {
        ToolStyle style = ToolStyleOf((System.IntPtr)tools);
        style.PenWidth = width;
        style.PenColor = color;
        style.HasPen = true;
    }

    internal static unsafe void ToolSettingsSetBrush(TOOL_SETTINGS* tools, uint foreColor, uint backColor)
    {
        ToolStyle style = ToolStyleOf((System.IntPtr)tools);
        style.ForeColor = foreColor;
        style.BackColor = backColor;
        style.HasBrush = true;
    }

    internal static unsafe short ToolSettingsGetPen(TOOL_SETTINGS* tools, short* width, uint* color)
    {
        ToolStyle style;
        if (!ToolStyles.TryGetValue((System.IntPtr)tools, out style) || !style.HasPen)
            return 0;
        *width = style.PenWidth;
        *color = style.PenColor;
        return 1;
    }

    internal static unsafe short ToolSettingsGetBrush(TOOL_SETTINGS* tools, uint* foreColor, uint* backColor)
    {
        ToolStyle style;
        if (!ToolStyles.TryGetValue((System.IntPtr)tools, out style) || !style.HasBrush)
            return 0;
        *foreColor = style.ForeColor;
        *backColor = style.BackColor;
        return 1;
    }

    // ---- themes and fonts: no theme or layer to change, the font dialog shows nothing ----
    internal static short ThemeSetSwatchSize(ulong hThematic, double regionWidth, double regionHeight, double lineWidth) { return 0; }
    internal static unsafe short ThemeSetLegendText(ulong hThematic, char* title, char* subtitle) { return 0; }
    internal static void MapLayerCountStyles(ulong hMapLayer) { }
    internal static unsafe short ShowFontDialog(System.IntPtr owner, XFONT* font) { return 0; }
    internal static ulong DrawCurrentSymbolSample(int width, int height) { return 0uL; }
}
