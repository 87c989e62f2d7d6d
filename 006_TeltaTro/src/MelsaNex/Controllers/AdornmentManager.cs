/*
 * Runs the modal dialog flow for creating or editing map adornments and keeps session defaults for
 * them. A process-wide instance, made on the first GetInstance call, holds one common adornment
 * info plus a scale bar info and a table adornment info that seed new dialogs. Creation starts in
 * the common adornment dialog, whose OK result opens the scale bar or table dialog by type, and a
 * Retry result from those dialogs goes back to the common dialog with the same info. A Yes from
 * the common dialog, or an OK from a type dialog outside edit mode, merges the edited values into
 * the stored defaults and sets the matching session flag, so later dialogs clone those defaults
 * instead of reloading preferences.
 */
using System;
using System.Windows.Forms;

using TeltaTro.MelsaNex.Interop;
using TeltaTro.MelsaNex.Dialogs;

namespace TeltaTro.MelsaNex.Controllers
{
    public partial class AdornmentManager : IDisposable
    {
        /// <summary>
        /// Shared instance handed out by GetInstance; it stays null until the first GetInstance
        /// call, and that null is what GetCurrentInstance returns before then.
        /// </summary>
        static private AdornmentManager m_Instance;
        private CommonAdornmentInfo m_AdornmentInfo;
        private ScaleBarInfo m_ScaleBarInfo;
        private TableAdornmentInfo m_TableAdornmentInfo;
        private EventBroker m_EventBroker;
        /// <summary>
        /// Session flags: while a flag is false, the matching stored info is rebuilt from
        /// preferences on each creation; once a merge sets it true, nothing here resets it, and the
        /// stored info is cloned as it is.
        /// </summary>
        private bool m_HasSessionAdornmentInfo;
        private bool m_HasSessionScaleBarInfo;
        private bool m_HasSessionTableAdornmentInfo;

        #region Private Members
        /// <summary>
        /// Private, so instances come only through GetInstance; it subscribes to the broker's
        /// CommandExecuted event, and ReleaseResources removes that subscription again.
        /// </summary>
        private AdornmentManager()
        {
            m_AdornmentInfo = null;
            m_HasSessionAdornmentInfo = false;
            m_ScaleBarInfo = null;
            m_HasSessionScaleBarInfo = false;
            m_TableAdornmentInfo = null;
            m_HasSessionTableAdornmentInfo = false;
            m_EventBroker = EventBroker.GetEventBroker();
            m_EventBroker.CommandExecuted += new CommandEventHandler(EventBroker_CommandExecuted);
        }

        /// <summary>
        /// Returns a fresh copy for a dialog, so dialog edits never touch m_AdornmentInfo directly;
        /// the caller owns and disposes the copy. With session values, the stored info is cloned
        /// for windowID; otherwise the previous stored info is disposed, replaced by one built from
        /// preferences for windowID, and a plain clone of that is returned.
        /// </summary>
        private CommonAdornmentInfo CreateNewAdornmentInfo(Int64 windowID, Int16 adornmentType)
        {
            CommonAdornmentInfo adornmentInfo;

            if (m_HasSessionAdornmentInfo)
            {
                adornmentInfo = m_AdornmentInfo;
                adornmentInfo = (CommonAdornmentInfo)adornmentInfo.Clone((UIntPtr)windowID);
            }
            else
            {
                adornmentInfo = m_AdornmentInfo;
                if (adornmentInfo != null)
                {
                    adornmentInfo.Dispose();
                    m_AdornmentInfo = null;
                }
                adornmentInfo = CreateAdornmentInfoFromPreferences(windowID);
                m_AdornmentInfo = adornmentInfo;
                adornmentInfo = (CommonAdornmentInfo)adornmentInfo.Clone();
            }

            // The requested type is set on the copy only; asking for type 1, for example, leaves
            // the stored defaults' type as it was.
            adornmentInfo.Type.Value = adornmentType;
            return adornmentInfo;
        }

        /// <summary>
        /// Same pattern as CreateNewAdornmentInfo for table settings: in the session case the
        /// returned clone is tied to the given common info, otherwise the stored instance is
        /// rebuilt from preferences with that common info and a plain clone is returned.
        /// </summary>
        private TableAdornmentInfo CreateNewTableAdornmentInfo(CommonAdornmentInfo adornmentInfo)
        {
            TableAdornmentInfo tableAdornmentInfo;

            if (m_HasSessionTableAdornmentInfo)
            {
                tableAdornmentInfo = m_TableAdornmentInfo;
                tableAdornmentInfo = (TableAdornmentInfo)tableAdornmentInfo.Clone(adornmentInfo);
            }
            else
            {
                tableAdornmentInfo = m_TableAdornmentInfo;
                if (tableAdornmentInfo != null)
                {
                    tableAdornmentInfo.Dispose();
                    m_TableAdornmentInfo = null;
                }
                tableAdornmentInfo = CreateTableAdornmentInfoFromPreferences(adornmentInfo);
                m_TableAdornmentInfo = tableAdornmentInfo;
                tableAdornmentInfo = (TableAdornmentInfo)tableAdornmentInfo.Clone();
            }

            return tableAdornmentInfo;
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Creates the instance lazily on the first call and returns that same one afterwards.
        /// </summary>
        static public AdornmentManager GetInstance()
        {
            if (m_Instance == null) m_Instance = new AdornmentManager();
            return m_Instance;
        }

        /// <summary>
        /// Unlike GetInstance, this never creates an instance, so it returns null before the first
        /// GetInstance call.
        /// </summary>
        static public AdornmentManager GetCurrentInstance()
        {
            return m_Instance;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes each stored info that exists and nulls its field, so a second call skips them.
        /// Removing a newly built delegate works because delegate equality compares target and
        /// method, so it matches the one added in the constructor.
        /// </summary>
        private void ReleaseResources()
        {
		    CommonAdornmentInfo commonAdornmentInfo;

		    commonAdornmentInfo = m_AdornmentInfo;
		    if(commonAdornmentInfo != null)
		    {
			    commonAdornmentInfo.Dispose();
			    m_AdornmentInfo = null;
		    }

		    ScaleBarInfo scaleBarInfo;

		    scaleBarInfo = m_ScaleBarInfo;
		    if(scaleBarInfo != null)
		    {
			    scaleBarInfo.Dispose();
			    m_ScaleBarInfo = null;
		    }

		    TableAdornmentInfo tableAdornmentInfo;

		    tableAdornmentInfo = m_TableAdornmentInfo;
		    if(tableAdornmentInfo != null)
		    {
			    tableAdornmentInfo.Dispose();
			    m_TableAdornmentInfo = null;
		    }

		    m_EventBroker.CommandExecuted -= new CommandEventHandler(EventBroker_CommandExecuted);
        }

        /// <summary>
        /// Releases resources only on the explicit path (disposing true); the false path does
        /// nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                ReleaseResources();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Opens the common adornment dialog around an existing table adornment; the table dialog
        /// methods here call it on Retry. OK with type 0 switches to a scale bar newly built from
        /// the common info, type 1 reopens the table dialog with this same info, and any other type
        /// does nothing.
        /// </summary>
        public unsafe void CreateAdornment(TableAdornmentInfo tableAdornmentInfo)
        {
            CommonAdornmentInfo adornmentInfo = tableAdornmentInfo.AdornmentInformation.Value;
            AdornmentView adornmentView = new AdornmentView(new TableAdornmentController(tableAdornmentInfo));
            
            if (adornmentInfo.IsEditMode)
                adornmentView.Text = InteropUtility.GetResString(18190);
            else
                adornmentView.Text = InteropUtility.GetResString(18160);
            
            // ShowDialog is modal, so any follow-up dialog runs only after this one closes, and
            // all nested calls return before this method does.
            DialogResult result = adornmentView.ShowDialog(new WindowWrapper((IntPtr)Module1.obtain_dialog_owner(e_win_type.e_win_mapbasic)));

            if (result == DialogResult.OK)
            {
                short adornmentType = adornmentInfo.Type.Value;
                if (adornmentType == 0)
                    CreateScaleBar(adornmentInfo);
                else if (adornmentType == 1)
                    CreateTableAdornment(tableAdornmentInfo);
            }
            else if (result == DialogResult.Yes && !adornmentInfo.IsEditMode)
            {
                // Yes stores the edited values as session defaults, but only when creating; in
                // edit mode Yes changes nothing here.
                m_TableAdornmentInfo.Merge(tableAdornmentInfo);
                m_HasSessionTableAdornmentInfo = true;
                m_AdornmentInfo.Merge(tableAdornmentInfo.AdornmentInformation.Value);
                m_HasSessionAdornmentInfo = true;
            }
        }

        /// <summary>
        /// Counterpart for an existing scale bar: OK with type 0 reopens the scale bar dialog with
        /// this info, and type 1 starts a new table adornment from the common info.
        /// </summary>
        public unsafe void CreateAdornment(ScaleBarInfo scaleBarInfo)
        {
            CommonAdornmentInfo adornmentInfo = scaleBarInfo.AdornmentInformation.Value;            
            AdornmentView adornmentView = new AdornmentView(new ScaleBarController(scaleBarInfo));
            
            if (adornmentInfo.IsEditMode)
                adornmentView.Text = InteropUtility.GetResString(18190);
            else
                adornmentView.Text = InteropUtility.GetResString(18160);
            
            DialogResult result = adornmentView.ShowDialog(new WindowWrapper((IntPtr)Module1.obtain_dialog_owner(e_win_type.e_win_mapbasic)));
            
            if (result == DialogResult.OK)
            {
                short adornmentType = adornmentInfo.Type.Value;
                if (adornmentType == 0)
                    CreateScaleBar(scaleBarInfo);
                else if (adornmentType == 1)
                    CreateTableAdornment(adornmentInfo);
            }
            else if (result == DialogResult.Yes && !adornmentInfo.IsEditMode)
            {
                m_ScaleBarInfo.Merge(scaleBarInfo);
                m_HasSessionScaleBarInfo = true;
                m_AdornmentInfo.Merge(scaleBarInfo.AdornmentInformation.Value);
                m_HasSessionAdornmentInfo = true;
            }
        }

        /// <summary>
        /// Entry point for a new adornment on the given map window. The dialog works on a
        /// disposable copy from CreateNewAdornmentInfo; after OK it hands that copy to the matching
        /// type dialog, and the copy is disposed at the end, after any nested dialog has returned.
        /// </summary>
        public unsafe void CreateAdornment(Int64 mapWindowId, Int16 adornmentType)
        {
            CommonAdornmentInfo adornmentInfo = CreateNewAdornmentInfo(mapWindowId, adornmentType);
            CommonAdornmentController adornmentController = new CommonAdornmentController(adornmentInfo);
            AdornmentView adornmentView = new AdornmentView(adornmentController);
            adornmentView.Text = InteropUtility.GetResString(18160);
            
            adornmentView.ShowDialog(new WindowWrapper((IntPtr)Module1.obtain_dialog_owner(e_win_type.e_win_mapbasic)));

            if (adornmentView.DialogResult == DialogResult.OK)
            {
                // GetAdornmentInfo returns the object the controller was built with, so
                // newAdornmentInfo is adornmentInfo itself, as edited by the dialog.
                CommonAdornmentInfo newAdornmentInfo = adornmentController.GetAdornmentInfo();
                if (newAdornmentInfo.Type.Value == 0)
                    CreateScaleBar(newAdornmentInfo);
                else if (newAdornmentInfo.Type.Value == 1)
                    CreateTableAdornment(newAdornmentInfo);
            }
            else if (adornmentView.DialogResult == DialogResult.Yes)
            {
                // This Yes path merges without checking IsEditMode.
                m_AdornmentInfo.Merge(adornmentInfo);
                m_HasSessionAdornmentInfo = true;
            }

            if (adornmentInfo != null)
                adornmentInfo.Dispose();
        }

        /// <summary>
        /// Shows the scale bar dialog for an info the caller owns; nothing is disposed here. Retry
        /// goes back to the common dialog with the same info and returns at once, which skips the
        /// merge below.
        /// </summary>
        public unsafe void CreateScaleBar(ScaleBarInfo scaleBarInfo)
        {
            ScaleBarController scaleBarController = new ScaleBarController(scaleBarInfo);
            ScaleBarView scaleBarView;
            DialogResult dialogResult;
            CommonAdornmentInfo adornmentInfo = scaleBarInfo.AdornmentInformation.Value;

            scaleBarView = new ScaleBarView(scaleBarController);
            
            if (adornmentInfo.IsEditMode)
                scaleBarView.Text = InteropUtility.GetResString(18200);
            else
                scaleBarView.Text = InteropUtility.GetResString(18170);

            dialogResult = scaleBarView.ShowDialog(new WindowWrapper((IntPtr)Module1.obtain_dialog_owner(e_win_type.e_win_mapbasic)));            
            if (dialogResult == DialogResult.Retry)
            {
                CreateAdornment(scaleBarInfo);
                return;
            }

            // OK in create mode merges both the scale bar info and its common info into the
            // session defaults; an OK in edit mode leaves the defaults alone.
            if (dialogResult == DialogResult.OK && !adornmentInfo.IsEditMode)
            {
                m_ScaleBarInfo.Merge(scaleBarInfo);
                m_HasSessionScaleBarInfo = true;
                m_AdornmentInfo.Merge(scaleBarInfo.AdornmentInformation.Value);
                m_HasSessionAdornmentInfo = true;
            }
        }

        /// <summary>
        /// Builds a new scale bar info from the common info, shows its dialog, and disposes that
        /// scale bar info at the end. On Retry the common dialog runs with it first, including any
        /// nested dialog and merge, so the dispose waits until all of those return.
        /// </summary>
        public unsafe void CreateScaleBar(CommonAdornmentInfo adornmentInfo)
        {
            ScaleBarInfo scaleBarInfo = CreateNewScaleBarInfo(adornmentInfo);
            DialogResult dialogResult;

            ScaleBarView scaleBarView = new ScaleBarView(new ScaleBarController(scaleBarInfo));
            scaleBarView.Text = InteropUtility.GetResString(18170);

            dialogResult = scaleBarView.ShowDialog(new WindowWrapper((IntPtr)Module1.obtain_dialog_owner(e_win_type.e_win_mapbasic)));

            if (dialogResult == DialogResult.Retry)
            {
                CreateAdornment(scaleBarInfo);
            }
            else if (dialogResult == DialogResult.OK)
            {
                // There is no edit-mode check here: this overload always shows the create title,
                // and OK merges into the session defaults.
                m_ScaleBarInfo.Merge(scaleBarInfo);
                m_HasSessionScaleBarInfo = true;
                m_AdornmentInfo.Merge(scaleBarInfo.AdornmentInformation.Value);
                m_HasSessionAdornmentInfo = true;
            }

            if (scaleBarInfo != null)
                scaleBarInfo.Dispose();
        }

        /// <summary>
        /// Table counterpart of CreateScaleBar(ScaleBarInfo): the caller keeps ownership, Retry
        /// returns to the common dialog, and only an OK in create mode updates the session
        /// defaults.
        /// </summary>
        public unsafe void CreateTableAdornment(TableAdornmentInfo tableAdornmentInfo)
        {
            TableAdornmentView tableAdornmentView = new TableAdornmentView(new TableAdornmentController(tableAdornmentInfo));
            DialogResult dialogResult;
            CommonAdornmentInfo adornmentInfo = tableAdornmentInfo.AdornmentInformation.Value;

            if (adornmentInfo.IsEditMode)
                tableAdornmentView.Text = InteropUtility.GetResString(18210);
            else
                tableAdornmentView.Text = InteropUtility.GetResString(18180);

            dialogResult = tableAdornmentView.ShowDialog(new WindowWrapper((IntPtr)Module1.obtain_dialog_owner(e_win_type.e_win_mapbasic)));
            if (dialogResult == DialogResult.Retry)
            {
                CreateAdornment(tableAdornmentInfo);
                return;
            }

            if (dialogResult == DialogResult.OK && !adornmentInfo.IsEditMode)
            {
                m_TableAdornmentInfo.Merge(tableAdornmentInfo);
                m_HasSessionTableAdornmentInfo = true;
                m_AdornmentInfo.Merge(tableAdornmentInfo.AdornmentInformation.Value);
                m_HasSessionAdornmentInfo = true;
            }
        }

        /// <summary>
        /// Table counterpart of CreateScaleBar(CommonAdornmentInfo): builds a table info from the
        /// common info, shows the create-mode dialog, merges on OK, and disposes the table info
        /// only after any nested dialogs from Retry have returned.
        /// </summary>
        public unsafe void CreateTableAdornment(CommonAdornmentInfo adornmentInfo)
        {
            TableAdornmentInfo tableAdornmentInfo = CreateNewTableAdornmentInfo(adornmentInfo);
            DialogResult dialogResult;
            
            TableAdornmentView tableAdornmentView = new TableAdornmentView(new TableAdornmentController(tableAdornmentInfo));
            tableAdornmentView.Text = InteropUtility.GetResString(18180);

            dialogResult = tableAdornmentView.ShowDialog(new WindowWrapper((IntPtr)Module1.obtain_dialog_owner(e_win_type.e_win_mapbasic)));

            if (dialogResult == DialogResult.Retry)
            {
                CreateAdornment(tableAdornmentInfo);
            }
            else if (dialogResult == DialogResult.OK)
            {
                m_TableAdornmentInfo.Merge(tableAdornmentInfo);
                m_HasSessionTableAdornmentInfo = true;
                m_AdornmentInfo.Merge(tableAdornmentInfo.AdornmentInformation.Value);
                m_HasSessionAdornmentInfo = true;
            }

            if (tableAdornmentInfo != null)
                tableAdornmentInfo.Dispose();
        }
    }
}
