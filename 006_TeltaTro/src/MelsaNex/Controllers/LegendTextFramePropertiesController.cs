/*
 * Shows the legend text frame properties dialog modally, owned by the paper legend window, and
 * exposes a fixed maximum length for the frame's text.
 */
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using System;

namespace TeltaTro.MelsaNex.Controllers
{
    public partial class LegendTextFramePropertiesController : ModalDialogController, ILegendTextFramePropertiesController
    {
        MapLegendProvider _legendProvider;

        public virtual bool ShowDialog(LegendTextFrameProperties legendTextFrameProperties)
        {
            bool bRes = true;
            if (null == legendTextFrameProperties)
            {
                return false;
            }

            bool bDlgResult = false;

            LegendTextFramePropertiesDialog dlg = new LegendTextFramePropertiesDialog(this, legendTextFrameProperties);
            {
                if (dlg != null)
                {
                    IntPtr handle = InteropUtility.ObtainDialogOwner(e_win_type.WIN_PAPER_LEGEND);
                    // Returns true only when the modal dialog returns true; null properties return
                    // false without showing a dialog.
                    bDlgResult = dlg.ShowModalDialog(handle, true) == bRes;
                }
            }
            return bDlgResult;
        }

        public virtual int GetTextFrameTextMaxLen()
        {
            // The limit is constant and does not depend on the properties being edited.
            return 2047;
        }
    }
}
