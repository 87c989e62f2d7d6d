/*
 * Drives the hotlink properties dialog on a working clone of the given info, so edits reach the
 * caller's object only on OK. InvokeView shows the view with this controller, then merges the
 * clone into the original on OK or merges the original back into the clone otherwise, each only if
 * the clone is dirty. Table lookups go to the host through InteropUtility.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    public class LcHotlinkPropsController : ILcHotlinkPropsController
    {
        private bool _alwaysWriteMetaData;
        #region Private Members
        private LcHotlinkPropsInfo _hpInfo;
        private LcHotlinkPropsInfo _hpInfoOrg;
        private string _baseTableName;
        private string _tableName;
        #endregion
        #region Public Members
        /// <summary>
        /// Seamless case: the dialog and the metadata check use the seamless table name, while
        /// column lists come from the base table.
        /// </summary>
        public LcHotlinkPropsController(LcHotlinkPropsInfo hpInfo, string seamlessTableName, string tableName)
        {
            _hpInfo = (LcHotlinkPropsInfo)hpInfo.Clone();
            _hpInfoOrg = hpInfo;
            _tableName = seamlessTableName;
            _baseTableName = tableName;
        }

        /// <summary>
        /// Single-table case: the active and base names are the same, so columns and metadata both
        /// use tableName.
        /// </summary>
        public LcHotlinkPropsController(LcHotlinkPropsInfo hpInfo, string tableName)
        {
            _hpInfo = (LcHotlinkPropsInfo)hpInfo.Clone(); 
            _hpInfoOrg = hpInfo;
            _tableName = tableName;
            _baseTableName = tableName;
        }

        /// <summary>
        /// Returns true only for OK; any other close, such as Cancel, is handled as a cancel.
        /// </summary>
        public virtual bool InvokeView(IntPtr hWndParent)
        {
            LcHotlinkPropsView view;

            view = new LcHotlinkPropsView(this);

            view.ShowDialog(new WindowWrapper(hWndParent));

            if (view.DialogResult == DialogResult.OK)
            {
                OnOK();
                return true;
            }

            OnCancel();
            return false;
        }

        public virtual LcHotlinkPropsInfo GetHotlinkInfo()
        {
            return _hpInfo;
        }

        public virtual String GetActiveTableName()
        {
            return _tableName;
        }

        public virtual void GetTableColumns(List<String> columnNames)
        {
            InteropUtility.GetTableColumns(_baseTableName, columnNames, (TeltaTro.MelsaNex.Interop.ColumnTypeFilter)ColumnTypeFilter.MI_COLUMN_TYPE_FILTER_ALL);
        }

        public virtual bool ShowExpressionDialog(ref string expName, string tableAlias)
        {
            return InteropUtility.ShowExpressionDialog(ref expName, tableAlias);
        }

        public virtual void ShowHelp()
        {
            InteropUtility.OpenHelpContext(5040);
        }

        public virtual bool CanWriteMetaData()
        {
            return InteropUtility.CanWriteTabMetadata(InteropUtility.TableAliasToHandle(_tableName));
        }

        public virtual bool AlwaysWriteMetaData
        {
            get { return _alwaysWriteMetaData; }
            set { _alwaysWriteMetaData = value; }
        }
        #endregion
        #region Private Members
        private void OnOK()
        {
            if (_hpInfo.Dirty)
            {
                _hpInfoOrg.Merge(_hpInfo);
            }
        }

        /// <summary>
        /// Restores the working clone from the original, so a later GetHotlinkInfo reflects the
        /// unchanged values.
        /// </summary>
        private void OnCancel()
        {
            if (_hpInfo.Dirty)
            {
                _hpInfo.Merge(_hpInfoOrg);
            }
        }
        #endregion
    }
}
