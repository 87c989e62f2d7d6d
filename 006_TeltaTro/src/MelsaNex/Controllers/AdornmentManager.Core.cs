using System;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The half of AdornmentManager that builds new settings: a new adornment starts from the
    /// defaults (the core's default styles for the bar and the background) unless the user kept
    /// settings for the session.
    /// </summary>
    public partial class AdornmentManager
    {
        private CommonAdornmentInfo CreateAdornmentInfoFromPreferences(Int64 windowID)
        {
            return new CommonAdornmentInfo((UIntPtr)windowID);
        }

        private ScaleBarInfo CreateScaleBarInfoFromPreferences(CommonAdornmentInfo adornmentInfo)
        {
            return AdornmentModelOps.CreateScaleBarInfo(adornmentInfo);
        }

        private TableAdornmentInfo CreateTableAdornmentInfoFromPreferences(CommonAdornmentInfo adornmentInfo)
        {
            return AdornmentModelOps.CreateTableAdornmentInfo(adornmentInfo);
        }

        /// <summary>
        /// Same caching rule as CreateNewTableAdornmentInfo, applied to scale bar settings; the
        /// returned clone belongs to the caller.
        /// </summary>
        private ScaleBarInfo CreateNewScaleBarInfo(CommonAdornmentInfo adornmentInfo)
        {
            ScaleBarInfo scaleBarInfo;

            if (m_HasSessionScaleBarInfo)
            {
                scaleBarInfo = (ScaleBarInfo)m_ScaleBarInfo.Clone(adornmentInfo);
            }
            else
            {
                if (m_ScaleBarInfo != null)
                {
                    m_ScaleBarInfo.Dispose();
                    m_ScaleBarInfo = null;
                }
                m_ScaleBarInfo = CreateScaleBarInfoFromPreferences(adornmentInfo);
                scaleBarInfo = (ScaleBarInfo)m_ScaleBarInfo.Clone();
            }

            return scaleBarInfo;
        }

        /// <summary>
        /// The adornment dialogs are opened through ShowCreateAdornmentDialog; no command the
        /// broker hands on concerns the manager.
        /// </summary>
        private void EventBroker_CommandExecuted(object sender, CommandEventArgs e)
        {
        }
    }
}
