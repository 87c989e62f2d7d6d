/*
 * Backs the scale bar dialog for one ScaleBarInfo, with a CommonAdornmentController over its
 * common info for shared operations. On OK a new scale bar is always generated, while in edit mode
 * it is regenerated only when something changed.
 */
using System;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    public class ScaleBarController : IScaleBarController
    {
        #region Private Members
        private ScaleBarInfo _scaleBarInfo;
        private ICommonAdornmentController _commonController;
        #endregion

        #region Public Members
        public ScaleBarController(ScaleBarInfo scaleBarInfo)
        {
            _scaleBarInfo = scaleBarInfo;
            _commonController = new CommonAdornmentController(scaleBarInfo.AdornmentInformation.Value);
        }        

        public virtual ScaleBarInfo GetScaleBarInfo()
        {
            return _scaleBarInfo;
        }

        public virtual ICommonAdornmentController GetCommonAdornmentController()
        {
            return _commonController;
        }

        /// <summary>
        /// Only style 3 skips the region style; style 0, for example, returns true.
        /// </summary>
        public virtual bool IsRegionStyleRequired(Int16 scaleBarStyle)
        {
            return scaleBarStyle != 3;
        }

        public virtual void OnOK()
        {
            bool areValueDifferent;

            CommonAdornmentInfo adornmentInfo = _scaleBarInfo.AdornmentInformation.Value;
            if (!adornmentInfo.IsEditMode)
            {
                AdornmentModelOps.GenerateScaleBar(_scaleBarInfo);
                return;
            }

            // In edit mode it regenerates when either info is dirty; otherwise it compares the
            // original and current tool settings for both the foreground and the background.
            // Example: nothing dirty, foreground the same and background different leaves
            // areValueDifferent false, but the background check fails, so the scale bar is
            // regenerated.
            areValueDifferent = false;
            if (!_scaleBarInfo.Dirty && !adornmentInfo.Dirty)
            {
                areValueDifferent = (!_commonController.AreToolsSame((UIntPtr)_scaleBarInfo.OriginalToolSetting.FHandle, (UIntPtr)_scaleBarInfo.ToolSetting.FHandle, false) || areValueDifferent);
                if (_commonController.AreToolsSame((UIntPtr)_scaleBarInfo.BackgroundOriginalToolSetting.FHandle, (UIntPtr)_scaleBarInfo.BackgroundToolSetting.FHandle, true) && !areValueDifferent)
                    return;
            }

            AdornmentModelOps.GenerateScaleBar(_scaleBarInfo);
        }

        public virtual void ShowHelp()
        {
            InteropUtility.OpenHelpContext(10012);
        }

        public virtual bool CanCreateAdornment(Int16 adornmentType)
        {
            return true;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Reads the map window ID of the common info as a long.
        /// </summary>
        private long GetWindow()
        {
            return (long)(_scaleBarInfo.AdornmentInformation.Value.MapWindowID.Value);
        }
        #endregion
    }
}
