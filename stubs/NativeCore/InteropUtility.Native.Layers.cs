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

        public static nuint GetViewLayerHandle(nuint window, int layerId) { return 0; }

        public static bool StoreMetaData(ulong hViewLayer, uint hToolSettings, char specifiedStyles) { return false; }

        public static enTableType GetTableType(ulong hTable) { return enTableType.NATIVE; }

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
