/*
 * Shows the legend frame properties dialog modally, owned by the paper legend window, and gives
 * the dialog the list of paper unit names plus unit and index lookups passed through to helper
 * methods. The overload that takes a theme-properties handle keeps it in _hThematic only while the
 * dialog is open, and after a confirmed dialog calls UpdateThematicHandle with the edited
 * properties.
 */
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using System;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Controllers
{
    public partial class LegendFramePropertiesController : ModalDialogController, ILegendFramePropertiesController
    {
        MapLegendProvider _legendProvider;
        UInt64 _hThematic;
        public virtual bool ShowDialog(LegendFrameProperties legendFrameProperties, UIntPtr fHandleThemeProperties)
        {
            bool bRes = true;
            if (null == legendFrameProperties)
            {
                return false;
            }
            if (fHandleThemeProperties == UIntPtr.Zero)
            {
                return false;
            }

            // The handle is held only for this call: it is reset to 0 at the end whether or not
            // the dialog was confirmed.
            _hThematic = (UInt64)fHandleThemeProperties;
            bool bDlgResult = false;

            LegendFramePropertiesDialog dlg = new LegendFramePropertiesDialog(this, legendFrameProperties, true);
            {
                if (dlg != null)
                {
                    IntPtr handle = InteropUtility.ObtainDialogOwner(e_win_type.WIN_PAPER_LEGEND);
                    // Counts as confirmed only when ShowModalDialog returns true; any other result
                    // is treated as cancelled.
                    bDlgResult = dlg.ShowModalDialog(handle, true) == bRes;
                }
            }
            if (bDlgResult)
            {
                // Runs only after a confirmed dialog, and its result replaces the dialog result as
                // the return value.
                bDlgResult = UpdateThematicHandle(legendFrameProperties);
            }
            _hThematic = 0;
            return bDlgResult;
        }


        public virtual bool ShowDialog(LegendFrameProperties legendFrameProperties)
        {
            bool bRes = true;
            if (null == legendFrameProperties)
            {
                return false;
            }

            bool bDlgResult = false;

            // Unlike the handle overload, the dialog is built with false and no thematic update
            // follows.
            LegendFramePropertiesDialog dlg = new LegendFramePropertiesDialog(this, legendFrameProperties, false);
            {
                if (dlg != null)
                {
                    IntPtr handle = InteropUtility.ObtainDialogOwner(e_win_type.WIN_PAPER_LEGEND);
                    bDlgResult = dlg.ShowModalDialog(handle, true) == bRes;
                }
            }
            return bDlgResult;
        }

        public virtual IEnumerable<string> GetPaperUnitsList()
        {
            List<string> list = new List<string>();
            // Names are fetched from resources by ID on every call and always come back as five
            // entries in this fixed order.
            list.Add(InteropUtility.GetResString(5111/*Inches*/));
            list.Add(InteropUtility.GetResString(5112/*Centimeter*/));
            list.Add(InteropUtility.GetResString(5102/*Millimeter*/));
            list.Add(InteropUtility.GetResString(5105/*10th*/));
            list.Add(InteropUtility.GetResString(5106/*100th*/));
            return list;
        }


        public virtual int GetPaperUnitIndex(int curUnit)
        {
            return GetCurrentPaperUnitIndex(curUnit);
        }

        public virtual short GetPaperUnits(int index)
        {
            return GetPaperUnitsByID(index);
        }

    }
}
