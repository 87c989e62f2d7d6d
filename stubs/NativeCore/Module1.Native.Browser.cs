// Stand-in for the native core of the application (not in the tree): the Module1 members that 006's
// browser (the data grid window) calls. The core has no tables, so a browse document (hDataGridDoc)
// has no rows or columns, no record is selected and no record can be added or edited; the table a
// browser is told to show is kept; values are empty and format as empty text; the core has no
// windows (no info tool, no parents) and its draw mode is the select tool.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Data;

internal partial class Module1
{
    // ---- updates, windows and tools ----
    internal static char nProcessingUpdateEvent;
    internal static long InfoToolWin;

    internal static long GetInfoToolWin(int create) { return InfoToolWin; }
    internal static short IsPopupWindowShown(long win) { return 0; }
    internal static short WindowDependsOnTableOnly(long win, ulong table) { return 0; }
    internal static unsafe HWND__* GetParent(HWND__* hwnd) { return null; }
    internal static unsafe HWND__* SetFocus(HWND__* hwnd) { return null; }
    internal static unsafe long xvtwi_hwnd_to_window(HWND__* hwnd) { return 0L; }
    internal static void dmWinContentsChanged(long win) { }
    internal static int GetDrawMode() { return 0; }
    internal static int CommandBarHasFocus() { return 0; }
    internal static short CheckIntPtrTypeIsLargeInt() { return (short)(IntPtr.Size == 8 ? 1 : 0); }
    internal static void set_up_dialog(long win, int flags) { }
    internal static void clean_up_dialog(long win, int flags) { }

    // ---- selection: nothing is selected ----
    internal static void sel_select_gid(ulong table, int rowId, int mode, int flags) { }
    internal static void DataGridRowSelectionChanged(long win, ulong hDataGridDoc, short unselectPrevious) { }

    // ---- values and memory ----
    internal static unsafe void DupAlltype2(ALLTYPE* destination, ALLTYPE* source) { *destination = *source; }
    internal static unsafe void FreeAlltype(ALLTYPE* value) { }
    internal static unsafe void* @new(ulong size) { return (void*)Marshal.AllocHGlobal((IntPtr)(long)size); }
    internal static unsafe void delete(void* p) { Marshal.FreeHGlobal((IntPtr)p); }
    internal static unsafe void* allocate(ulong size) { return (void*)Marshal.AllocHGlobal((IntPtr)(long)size); }
    internal static unsafe void deallocate(void* p) { Marshal.FreeHGlobal((IntPtr)p); }
    internal static unsafe void AlltypeToStringFmtCtl(ALLTYPE* value, char* text, int length, int decplaces, FormatUI formatUI) { if (length > 0) *text = '\0'; }
    internal static unsafe void AlltypeToStringEditCtl(ALLTYPE* value, char* text, int length, int decplaces, short formatUI) { if (length > 0) *text = '\0'; }
    internal static unsafe short xfont_info(XFONT* font, char* face, int length, double* points, short* bold, short* italic, uint* color) { return 0; }

    // ---- browse documents: no rows, no columns; the table shown is kept ----
    static readonly Dictionary<ulong, string> _browseTables = new Dictionary<ulong, string>();

    internal static unsafe void browse_show_table(ulong hDataGridDoc, char* tableAlias)
    {
        if (tableAlias == null)
            _browseTables.Remove(hDataGridDoc);
        else
            _browseTables[hDataGridDoc] = new string(tableAlias);
    }

    internal static unsafe char* browse_table_alias(ulong hDataGridDoc, short original)
    {
        string alias;
        return (original == 0 && _browseTables.TryGetValue(hDataGridDoc, out alias)) ? NativeText(alias) : null;
    }

    internal static ulong browse_table(ulong hDataGridDoc) { return 0uL; }
    internal static short browse_is_live(ulong hDataGridDoc) { return 0; }
    internal static unsafe keylist* browse_keylist(ulong hDataGridDoc) { return null; }
    internal static unsafe int dsu(keylist* keys, int position) { return -1; }
    internal static unsafe int dsw(keylist* keys, int rowId) { return -1; }
    internal static int browse_row_count(ulong hDataGridDoc) { return 0; }
    internal static int browse_column_count(ulong hDataGridDoc) { return 0; }
    internal static unsafe char* browse_column_name(ulong hDataGridDoc, int column) { return null; }
    internal static unsafe char* browse_column_expression(ulong hDataGridDoc, int column) { return null; }
    internal static unsafe char* browse_column_original_name(ulong hDataGridDoc, int column) { return null; }
    internal static unsafe char* browse_column_object_expression(ulong hDataGridDoc, int column) { return null; }
    internal static unsafe short browse_field_metadata(ulong hDataGridDoc, int column, short* type, int* width, int* decplaces) { return 0; }
    internal static unsafe char* browse_format_edit_string(ulong hDataGridDoc, int column, char* text, short toUI) { return null; }
    internal static short browse_is_read_only_column(ulong hDataGridDoc, int column) { return 0; }
    internal static short browse_is_hyperlink_column(ulong hDataGridDoc, int column) { return 0; }
    internal static void browse_move_column(ulong hDataGridDoc, int oldIndex, int newIndex) { }
    internal static unsafe short browse_get_value(ulong hDataGridDoc, int rowId, int column, ALLTYPE* value) { return 0; }
    internal static unsafe short browse_set_value(ulong hDataGridDoc, int rowId, int column, char* text) { return 0; }
    internal static void browse_done_editing(ulong hDataGridDoc) { }
    internal static short browse_new_record(ulong hDataGridDoc) { return 0; }
    internal static short browse_delete_selection(ulong hDataGridDoc) { return 0; }
    internal static short browse_record_chosen(ulong hDataGridDoc, int rowId, int column, short doubleClick) { return 0; }
    internal static void browse_select_records(ulong hDataGridDoc, int firstRowId, int lastRowId, short select, short unselectPrevious) { }
    internal static void browse_select_all(ulong hDataGridDoc) { }
    internal static short browse_is_selected(ulong hDataGridDoc, int rowId) { return 0; }
    internal static int browse_selected_count(ulong hDataGridDoc) { return 0; }
    internal static unsafe void browse_font_info(ulong hDataGridDoc, char* fontFamily, double size, short italic, short bold, uint color) { }
    internal static void browse_status_info(long win, int topRow, int visibleRows, int totalRows) { }
    internal static short table_list_contains(ulong hTableList, ulong table) { return 0; }
}
