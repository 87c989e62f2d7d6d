/*
 * Backs the table adornment dialog for one TableAdornmentInfo, with a CommonAdornmentController
 * over its common info. On OK it generates the table adornment, but skips that in edit mode when
 * nothing changed.
 */
using System;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    public class TableAdornmentController : ITableAdornmentController
    {
        #region Private Members
        private TableAdornmentInfo _tableAdornmentInfo;
        private ICommonAdornmentController _commonController;
        #endregion

        #region Public Members
        public TableAdornmentController(TableAdornmentInfo adornmentInfo)
        {
            _tableAdornmentInfo = adornmentInfo;
            _commonController = new CommonAdornmentController(adornmentInfo.AdornmentInformation.Value);
        }

        public virtual TableAdornmentInfo GetTableAdornmentInfo()
        {
            return _tableAdornmentInfo;
        }

        public virtual ICommonAdornmentController GetCommonAdornmentController()
        {
            return _commonController;
        }

        /// <summary>
        /// Accepts every type, unlike CommonAdornmentController, which accepts only type 0.
        /// </summary>
        public virtual bool CanCreateAdornment(Int16 adornmentType)
        {
            return true;
        }

        public virtual void ShowHelp()
        {
            InteropUtility.OpenHelpContext(10013);
        }

        public virtual void OnOK()
        {
            CommonAdornmentInfo adornmentInfo = _tableAdornmentInfo.AdornmentInformation.Value;
            if (!adornmentInfo.IsEditMode)
            {
                AdornmentModelOps.GenerateTableAdornment(_tableAdornmentInfo);
                return;
            }

            // When neither info is dirty, the only setting compared in edit mode is the background
            // tool, so a clean edit with the same background returns without regenerating.
            if (!_tableAdornmentInfo.Dirty && !adornmentInfo.Dirty)
            {
                if (_commonController.AreToolsSame((UIntPtr)_tableAdornmentInfo.BackgroundOriginalToolSetting.FHandle, (UIntPtr)_tableAdornmentInfo.BackgroundToolSetting.FHandle, true))
                    return;
            }

            AdornmentModelOps.GenerateTableAdornment(_tableAdornmentInfo);
        }
        #endregion
    }
}
