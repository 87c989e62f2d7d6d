using System;
using System.Security;
using System.Windows.Interop;
using TeltaTro.Data;
using TeltaTro.MelsaNex;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Catalog;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Data;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Dsd;
using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Openers;
using TeltaTro.MelsaNex.Registry;
using TeltaTro.MelsaNex.Spatial;
using TeltaTro.MelsaNex.Utilities;
using TeltaTro.MelsaNex.Wrappers;
using TeltaTro.MelsaNex.Wrappers.NaitiveMethods;


namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Controller for the dialog that opens several data sources in one step; 10045 is passed to
    /// the base constructor as is.
    /// </summary>
    public class OgrOpenMultipleTablesController : EllisOpenMultipleTablesController
    {
        private TeltaTro.MelsaNex.Dialogs.OgrOpenMultipleTablesDialog _dialog = null;
		//Note: this isn't a point to an ogrdataset, it's a point to an array of pointers, ogr open multiple datasets
		private unsafe OgrDataset** _ogrDatasets = null;
		/// <summary>
		/// Count of entries reachable through _ogrDatasets; the two fields are meant to change
		/// together.
		/// </summary>
		private ulong _numFiles = 0;

        /// <summary>
        /// Initializes a new instance of the 
        /// "TeltaTro.MiPro.Controllers.OgrOpenMultipleTablesController" 
        /// class.
        /// </summary>
        /// <remarks>
        /// This is the default constructor.  
        /// </remarks>
		public OgrOpenMultipleTablesController():base(10045)
        {
		}

        /// <summary>
        /// Returns null until OpenDialogAndProcessTables has created a dialog, and afterwards the
        /// last dialog shown.
        /// </summary>
        public TeltaTro.MelsaNex.Dialogs.OgrOpenMultipleTablesDialog Dialog()
        {
            return _dialog;
        }

		/// <summary>
		/// Returns null when the dialog is not accepted, otherwise the result of opening the
		/// selected tables. mainOpenDlgHWND is read and may be cleared, so it must point at a valid
		/// handle slot.
		/// </summary>
		private unsafe bool? OpenDialogAndProcessTables(IntPtr owner, HWND__** mainOpenDlgHWND, bool bWeb)
		{
			bool? result = null;
			_dialog = new TeltaTro.MelsaNex.Dialogs.OgrOpenMultipleTablesDialog(this, _preferredView);
			if (_dialog != null)
			{
                bool? showResult = _dialog.ShowModalDialog(owner, true, 0, 65536);
                // The view choice is kept even on cancel, so the next dialog opens with the same
                // view.
                _preferredView = _dialog.PreferredView;

                if (showResult.HasValue && showResult.Value)
                {
					//close the dialog from above.
					if( Module1.IsWindow((IntPtr)(*mainOpenDlgHWND)) != 0 )
					{
						Module1.SendMessageW((IntPtr)(*mainOpenDlgHWND), 16u, (ulong)0, (IntPtr)0); // WM_CLOSE
						// Pending messages are processed so the close takes effect before the
						// handle slot is zeroed and tables are opened.
						Module1.process_events();
						*mainOpenDlgHWND = (HWND__*)0;
					}
                    // Tables are opened only after the earlier open dialog has been closed.
                    result = new bool?(_dialog.OpenSelectedTables());
                }
            }
			return result;
		}
    }
}
