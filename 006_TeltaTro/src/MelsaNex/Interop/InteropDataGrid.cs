/*
 * Passes a data grid row selection change on to the native Module1 handler, turning the unselect
 * flag into a short of 1 or 0.
 */
namespace TeltaTro.MelsaNex.Interop
{
    public class InteropDataGrid
    {
        public static void FireSelectionChanged(long win, ulong hDataGridDoc,
            bool bUnselectPrevious)
        {
            global::Module1.DataGridRowSelectionChanged(win, hDataGridDoc, (short)(bUnselectPrevious ? 1 : 0));
        }
    }

}
