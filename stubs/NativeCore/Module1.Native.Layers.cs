// Stand-in for the native core of the application (not in the tree): the Module1 members that
// the layer control, table list, labels, thematic and adornment code of 006 calls. It answers as
// a core with no tables or maps that keeps what it is told: the adornments it is given (per map
// window) and the style settings it hands out.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>An adornment as the core was given it.</summary>
    internal class Adornment
    {
        internal short Type, Position, PaperUnits, BarStyle;
        internal double OffsetX, OffsetY, BarLength;
        internal string TableName;
        internal UIntPtr Tools, BackgroundTools;
    }

    /// <summary>The adornments of each map window, in the order they were created.</summary>
    internal static readonly Dictionary<long, List<Adornment>> Adornments = new Dictionary<long, List<Adornment>>();
    static readonly Dictionary<int, UIntPtr> _defaultToolSettings = new Dictionary<int, UIntPtr>();

    static void AddAdornment(long window, bool replace, Adornment adornment)
    {
        List<Adornment> list;
        if (!Adornments.TryGetValue(window, out list))
            Adornments.Add(window, list = new List<Adornment>());
        if (replace)
            list.RemoveAll(a => a.Type == adornment.Type);
        list.Add(adornment);
    }

    internal static void CreateScaleBarAdornment(long window, bool edit, short position, double offsetX, double offsetY, short paperUnits,
        short barStyle, double barLength, UIntPtr tools, UIntPtr backgroundTools)
    {
        AddAdornment(window, edit, new Adornment { Type = 0, Position = position, OffsetX = offsetX, OffsetY = offsetY, PaperUnits = paperUnits,
            BarStyle = barStyle, BarLength = barLength, Tools = tools, BackgroundTools = backgroundTools });
    }

    internal static void CreateTableAdornment(long window, bool edit, short position, double offsetX, double offsetY, short paperUnits,
        string tableName, UIntPtr backgroundTools)
    {
        AddAdornment(window, edit, new Adornment { Type = 1, Position = position, OffsetX = offsetX, OffsetY = offsetY, PaperUnits = paperUnits,
            TableName = tableName, BackgroundTools = backgroundTools });
    }

    /// <summary>The core's default style settings of a kind (0 lines, 1 a background): one block each.</summary>
    internal static UIntPtr GetDefaultToolSettings(int kind)
    {
        UIntPtr settings;
        if (!_defaultToolSettings.TryGetValue(kind, out settings))
            _defaultToolSettings.Add(kind, settings = (UIntPtr)(ulong)Marshal.AllocHGlobal(Marshal.SizeOf(typeof(TOOL_SETTINGS))));
        return settings;
    }

    /// <summary>Two style settings draw the same when they are one block: the stand-in keeps no styles.</summary>
    internal static short ToolSettingsAreSame(UIntPtr settings1, UIntPtr settings2, bool background)
    {
        return (short)(settings1 == settings2 ? 1 : 0);
    }

    /// <summary>The core's bitmaps by resource number: it has none (0).</summary>
    internal static ulong GetMIBitmapFromResourceId(int resourceId) { return 0uL; }
}
