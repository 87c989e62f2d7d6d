/*
 * Base for controllers of an open-multiple-tables dialog. Subclasses supply the default folder,
 * the table list, the opening of one table and the per-table options dialog. This class keeps the
 * preferred view between calls and offers a coordinate-system picker that runs as a MapBasic
 * command.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    public abstract class EllisOpenMultipleTablesController : ModalDialogController, IEllisOpenMultipleTablesController
    {
        /// <summary>
        /// Starts at 0. Subclasses read it when they build their dialog, and SetPreferredView or a
        /// subclass writes it back after a dialog closes.
        /// </summary>
        protected int _preferredView = 0;

        public abstract string GetDefaultTabFileFolder();

        public abstract IEnumerable<EllisTableListItem> GetTables();

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool OpenTable(EllisTableDef tableDef, int preferredView);

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool TableOptionsDialog(IEnumerable<EllisTableDef> tableDef);

        #region IEllisOpenMultipleTablesController

        public virtual void SetPreferredView(int view)
        {
            _preferredView = view;
        }

        public virtual int GetPreferredView()
        {
            return _preferredView;
        }
        public virtual string CoordSysPicker(string csys)
        {
            try
            {
                string input;
                if (string.IsNullOrWhiteSpace(csys) == true)
                    input = "";
                else
                    input = csys;

                // A blank csys is sent as an empty string. A quote inside csys is doubled
                // so it stays inside the MapBasic string literal.
                string cmd = string.Format("ChooseProjection$(\"{0}\", 0)", input.Replace("\"", "\"\""));
                // The evaluator's result string is handed back unchanged, with no check on whether
                // the user picked anything.
                string result = InteropUtility.EvalMapBasicCommand(cmd, true, false, 0L);
                return result;
            }
            catch (System.Exception)
            {
            }

            // Reached only when building or evaluating the command throws. The caller then gets
            // its own csys back, so a failed picker acts like no change.
            return csys;
        }
        #endregion
    }
}
