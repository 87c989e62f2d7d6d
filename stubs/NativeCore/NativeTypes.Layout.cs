// Stand-in for the native core of the application (not in the tree): the structs and enums of the
// core that 006's layout window, legend designer and raster legends pass around. The enums hold the
// members 006 names (their numbers are the stand-in's own); the structs have the fields 006 reads.
using System.Runtime.InteropServices;

/// <summary>A point in paper units (a frame's position in the legend designer).</summary>
public struct DPNT
{
    public double x;
    public double y;
}

/// <summary>A rectangle in device pixels (a print or export port).</summary>
public struct LRECT
{
    public int left;
    public int top;
    public int right;
    public int bottom;
}

/// <summary>A pen of the core: line pattern, width and RGB colour.</summary>
public struct s_cpen
{
    public short width;
    public short pattern;
    public uint color;
}

/// <summary>A symbol of the core: its first field is the character code of a font symbol.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct SYMBOL
{
    public short code;
    public short size;
    public uint color;
}

/// <summary>A C stream of the core (workspace files are written through it).</summary>
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct _iobuf { }
/// <summary>The enhanced rendering settings (antialiasing) of a map layer.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct ENHANCED_RENDERING_INFO { }
/// <summary>A layer's multi-pass style (several pens drawn over each other).</summary>
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct MultiPassStyle { }
/// <summary>The core's legend specification (the defaults of the legend frames it creates).</summary>
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct LegendSpec { }
/// <summary>A style definition of a legend row (its pens, brushes and symbols).</summary>
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct STYLEDEF { }
/// <summary>The core's side of the tiled print and export of a managed window.</summary>
[StructLayout(LayoutKind.Sequential, Size = 1)] public struct WpfBitmapTileManagerUnmanaged { }

/// <summary>The kind of a raster legend, from the Type of its Display element.</summary>
public enum RASTERLEGEND_TYPE
{
    RG_UNKNOWN,
    RG_CLASSIFIED,
    RG_FLOATING_POINT,
    RG_RANGE,
}

/// <summary>The order of a legend's rows.</summary>
public enum LegendOrder
{
    ORDER_NATURAL,
    ORDER_ASCENDING,
    ORDER_DESCENDING,
    ORDER_SHOW_UNASSIGNED_FIRST,
}

/// <summary>How a raster legend shows its colours: a row per colour, or a continuous colour bar.</summary>
public enum LEGEND_DISPLAY_TYPE
{
    PALETTE,
    CONTINUOUS,
}

/// <summary>Whether a legend's row font follows its swatch size (AutoFontSizeSetting's numbers).</summary>
public enum FontAutoSizeSetting
{
    NONE,
    SET,
    NOT_SET,
}

/// <summary>The kind of a style: symbol, line or area.</summary>
public enum eSTYLE_TYPE
{
    ST_NONE,
    ST_POINT,
    ST_LINE,
    ST_REGION,
}

/// <summary>The core's constants: the window type a frame properties dialog is owned by.</summary>
public static class GlobalConstants
{
    public static class WindowType
    {
        public const e_win_type MAP = e_win_type.MAPPER_WIN;
    }
}
