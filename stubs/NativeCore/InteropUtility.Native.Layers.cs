// Stand-in for the native core of the application (not in the tree): the half of InteropUtility
// that the layer control, table list, labels and thematic code of 006 calls. It answers as a
// core whose windows and tables are those it keeps (Module1.Windows, Module1.OpenTables): it
// has no layers, columns or metadata of its own to read.
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>Which columns of a table InteropUtility.GetTableColumns lists.</summary>
    public enum ColumnTypeFilter
    {
        Undefined,
        MI_COLUMN_TYPE_FILTER_ALL,
        Allcolumns = MI_COLUMN_TYPE_FILTER_ALL,
    }

    /// <summary>The core's theme type numbers (ThmGetType).</summary>
    public enum ThemeType
    {
        THM_RANGE = 1,
        THM_INDIVIDUALVALUE = 2,
    }

    public partial class InteropUtility
    {
        // ---- windows: those the core keeps ----
        public static List<long> GetMapWindowList()
        {
            return Module1.Windows.Where(w => w.Value.Type == 1).Select(w => w.Key).ToList();
        }

        public static int GetWindowType(long window)
        {
            Module1.CoreWindow info;
            return Module1.Windows.TryGetValue(window, out info) ? info.Type : 0;
        }

        public static string GetCaption(long window)
        {
            Module1.CoreWindow info;
            return Module1.Windows.TryGetValue(window, out info) ? info.Caption : string.Empty;
        }

        public static unsafe int MapBasicWindowIDFromWindow(void* window)
        {
            return Module1.MapBasicWindowIDFromWindowID((long)window);
        }

        /// <summary>
        /// The core's open tables (Module1.OpenTables); the stand-in keeps no table structures for
        /// the filter to look at, so all are listed.
        /// </summary>
        public static unsafe List<TableDefinition> GetOpenTableList(filterproc filter, bool includeQueries)
        {
            return Module1.OpenTables.Select(name => new TableDefinition(name, false)).ToList();
        }

        // ---- columns, layers and their metadata: the core has none ----

        public static void GetTableColumns(string tableAlias, List<string> columnNames, ColumnTypeFilter filter) { }

        /// <summary>A layer of a map (0 none): the stand-in has layers only where it keeps a theme (Module1.Themes).</summary>
        public static nuint GetViewLayerHandle(nuint window, int layerId) { return GetViewLayerHandle((long)(ulong)window, layerId); }

        public static nuint GetViewLayerHandle(long window, int layerId) { return Module1.ThemeHandle(Module1.MapBasicWindowIDFromWindowID(window), layerId); }

        public static bool StoreMetaData(ulong hViewLayer, uint hToolSettings, char specifiedStyles) { return false; }

        public static enTableType GetTableType(ulong hTable) { return enTableType.NATIVE; }

        // ---- themes: those the core keeps (Module1.Themes), with the settings they are set to ----
        public static nuint GetThematicHandle(int mapWindowId, int layerId) { return Module1.ThemeHandle(mapWindowId, layerId); }
        public static nuint ThmFromViewLayer(nuint hViewLayer) { return Module1.ThemeOf(hViewLayer) != null ? hViewLayer : 0; }
        public static int ThmGetType(nuint hThm) { return Module1.ThemeOf(hThm).Type; }
        public static void ThmRecalc(nuint hThm, bool flag) { Module1.ThemeOf(hThm).Recalculations++; }
        public static int ThmRecalcRangeSettings(nuint hThm, int ranges, int flag, nuint rangeValues) { Module1.ThemeOf(hThm).Ranges = ranges; return 1; }
        public static short ThmPieGetHalfPie(nuint hThm) { return Module1.ThemeOf(hThm).HalfPie; }
        public static void ThmPieSetHalfPie(nuint hThm, short value) { Module1.ThemeOf(hThm).HalfPie = value; }
        public static short ThmPieGetStartAngle(nuint hThm) { return Module1.ThemeOf(hThm).StartAngle; }
        public static void ThmPieSetStartAngle(nuint hThm, short value) { Module1.ThemeOf(hThm).StartAngle = value; }
        public static short ThmPieGetClockwise(nuint hThm) { return Module1.ThemeOf(hThm).Clockwise; }
        public static void ThmPieSetClockwise(nuint hThm, short value) { Module1.ThemeOf(hThm).Clockwise = value; }
        public static void ThmDotDensitySetColor(nuint hThm, uint color) { Module1.ThemeOf(hThm).DotColor = color; }
        public static int ThmDotDensityGetDotSize(nuint hThm) { return Module1.ThemeOf(hThm).DotSize; }
        public static void ThmDotDensitySetDotSize(nuint hThm, int size) { Module1.ThemeOf(hThm).DotSize = size; }
        public static double ThmDotDensityGetValuePerDot(nuint hThm) { return Module1.ThemeOf(hThm).ValuePerDot; }
        public static void ThmDotDensitySetValuePerDot(nuint hThm, double value) { Module1.ThemeOf(hThm).ValuePerDot = value; }
        public static short ThmDotDensityGetDotSquare(nuint hThm) { return Module1.ThemeOf(hThm).DotSquare; }
        public static void ThmDotDensitySetDotSquare(nuint hThm, short value) { Module1.ThemeOf(hThm).DotSquare = value; }
        public static byte ThmRangeGetApplyAttribute(nuint hThm) { return Module1.ThemeOf(hThm).ApplyAttribute; }
        public static void ThmRangeSetApplyAttribute(nuint hThm, byte value) { Module1.ThemeOf(hThm).ApplyAttribute = value; }
        public static byte ThmIndValueGetApplyAttribute(nuint hThm) { return Module1.ThemeOf(hThm).ApplyAttribute; }
        public static void ThmIndValueSetApplyAttribute(nuint hThm, byte value) { Module1.ThemeOf(hThm).ApplyAttribute = value; }
        public static short ThmGetStyleReplace(nuint hThm) { return Module1.ThemeOf(hThm).StyleReplace; }
        public static void ThmSetStyleReplace(nuint hThm, short value) { Module1.ThemeOf(hThm).StyleReplace = value; }

        // ---- a theme's table, expression and stored default: the core has no tables ----
        public static uint GetFTypesRequired(nuint hThm) { return 0; }
        public static nuint ThmGetRefTable(nuint hThm) { return 0; }
        public static bool IsExpressionValid(string expression, nuint hTable, uint fTypes) { return false; }
        public static short CanHaveThemeMetadata(nuint hThm) { return 0; }
        public static void SetThmMetadata(nuint hThm, int store, int replace) { }
        public static short WriteDefaultThemeMetaData(nuint hThm) { return 0; }
        public static short RemoveDefaultThemeMetadata(nuint hThm, int flag) { return 0; }
        public static bool ShowJoinDialog(ref string expression, nuint hTable, uint fTypes) { return false; }

        /// <summary>A string of the core's MapBasic strings, by number: hidden, so empty text.</summary>
        public static unsafe char* GetMapBasicString(int id) { return Module1.NativeText(string.Empty); }

        public static void RunMapBasicCommandNoPost(string command)
        {
            RunMapBasicCommand(command, true, true);
        }

        // ---- the core's dialogs for a table: the stand-in has none ----
        public static unsafe void ShowCreatePointsDialog(void* hTable, bool fromSelection) { }

        public static unsafe void ShowUpdateColumnDialog(void* hTable, bool fromSelection) { }

        /// <summary>How much the screen the visual is on scales device-independent units.</summary>
        public static void GetDPIScaleFactors(System.Windows.Media.Visual visual, ref double horizontalFactor, ref double verticalFactor)
        {
            var source = System.Windows.PresentationSource.FromVisual(visual);
            horizontalFactor = source != null ? source.CompositionTarget.TransformToDevice.M11 : 1.0;
            verticalFactor = source != null ? source.CompositionTarget.TransformToDevice.M22 : 1.0;
        }

        /// <summary>Whether new layers get the default theme their table stores (a preference of the core).</summary>
        public static bool GetAutoDefaultThemePreference() { return false; }
    }
}
