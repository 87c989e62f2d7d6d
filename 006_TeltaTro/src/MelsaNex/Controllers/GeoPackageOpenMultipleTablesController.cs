/*
 * Drives the GeoPackage form of the open-multiple-tables dialog. OpenDialogAndProcessTables builds
 * the dialog from the native dataset path and the inherited preferred view, and keeps it in
 * _dialog for Dialog() to return. On OK it closes the main open dialog window and then opens the
 * selected tables. TableOptionsDialog shows a separate options dialog for a single table and
 * writes the chosen path back into that table's definition.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
	/// <summary>
	/// Maintain the state for an application's GeoPackage Open Multiple tables dialog.
	/// </summary>
	public partial class GeoPackageOpenMultipleTablesController : EllisOpenMultipleTablesController
	{
		/// <summary>
		/// Standard Win32 message asking a window to close.
		/// </summary>
		private const uint WM_CLOSE = 0x0010;

		/// <summary>
		/// Constructor.
		/// </summary>
		public unsafe GeoPackageOpenMultipleTablesController()
			: base()
		{
			m_HelpId = 10031;
			_gpkgDatasource = null;
			_dialog = null;
		}

		#region Methods

		public GeoPackageOpenMultipleTablesDialog Dialog()
		{
			return _dialog;
		}

		/// <summary>
		/// Table Options Dialog.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool TableOptionsDialog(IEnumerable<EllisTableDef> tableDef)
		{
			// Only a list holding exactly one table gets the options dialog; null or any other
			// count returns false without showing anything.
			List<EllisTableDef> tables = (List<EllisTableDef>)tableDef;
			if (tables != null && tables.Count == 1)
			{
				GeoPackageOpenMultipleTablesOptionsDialog tableOptionsDialog =
					new GeoPackageOpenMultipleTablesOptionsDialog(new ModalDialogController(10032), this, tables[0].TabFile);
				if (tableOptionsDialog != null)
				{
					IntPtr owner = new IntPtr((void*)Module1.obtain_dialog_owner((e_win_type)8));
					bool? result = tableOptionsDialog.ShowModalDialog(owner, true, 0, 65536);
					if (result.HasValue && result.Value)
					{
						// On OK the caller's table definition is changed in place, so whoever
						// holds the list sees the new path.
						tables[0].TabFile = tableOptionsDialog.TabFilePath;
						return true;
					}
				}
			}
			return false;
		}

		private unsafe bool? OpenDialogAndProcessTables(IntPtr owner, HWND__** mainOpenDlgHWND)
		{
			bool? result = null;

			GeoPackageOpenMultipleTablesDialog gpkgOpenMultipleTablesDialog =
				new GeoPackageOpenMultipleTablesDialog(this, new string(_dataSetFilePath), _preferredView);

			_dialog = gpkgOpenMultipleTablesDialog;

			if (gpkgOpenMultipleTablesDialog != null)
			{
				bool? dlgResult = gpkgOpenMultipleTablesDialog.ShowModalDialog(owner, true, 0, 65536);
				// Copied back even when the dialog is cancelled, so the next open starts from the
				// view the user last chose.
				_preferredView = _dialog.PreferredView;

				if (dlgResult.HasValue && dlgResult.Value)
				{
					// The main open dialog may already be gone. If it still exists it is closed
					// and pending events are processed so the close completes. The caller's handle
					// is then nulled so it is not used again.
					if (Module1.IsWindow((long)(*mainOpenDlgHWND)) != 0)
					{
						Module1.SendMessageW((long)(*mainOpenDlgHWND), WM_CLOSE, 0, 0);
						Module1.process_events();
						*mainOpenDlgHWND = null;
					}
					result = _dialog.OpenSelectedTables();
				}
			}
			// Null when the user cancels; otherwise whatever OpenSelectedTables reports.
			return result;
		}
		#endregion
		#region Member Variables
		unsafe private Ellis.GeopackageDatasource* _gpkgDatasource;
		unsafe private char* _dataSetFilePath;
		private GeoPackageOpenMultipleTablesDialog _dialog;
		#endregion
	}
}
