/*
 * Shows the layout-frame properties dialog and the style and symbol pickers, and reports whether
 * the user confirmed them. ShowDialog builds the properties dialog and shows it modally over the
 * map window. It copies the dialog's modified flag out before disposing of the dialog.
 * ShowStylePicker and the one-argument picker methods route to the line or region picker
 * overloads, and ShowSymbolDialog passes an object straight to the native symbol dialog.
 */
using System;
using TeltaTro.MelsaNex.Controls;
using TeltaTro.MelsaNex.Dialogs;
using TeltaTro.MelsaNex.Interop;
using System.Windows;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Controllers
{
    public partial class LayoutFramePropertiesController : ModalDialogController, ILayoutFramePropertiesController
    {
        public virtual unsafe bool ShowDialog(LayoutFrameProperties FrameProperties, IFrame Frame, ref bool propertiesModified)
        {
            bool bReturn = true; 
            System.Nullable<bool> modalResult = false;

            LayoutFramePropertiesDialog dialog = new LayoutFramePropertiesDialog(this, FrameProperties, Frame);
            if (null != dialog)
            {
                // Retrieve the handle of the M1 app window
                nint handle = InteropUtility.ObtainDialogOwner(GlobalConstants.WindowType.MAP);
                modalResult = dialog.ShowModalDialog(handle, true);

                // propertiesModified is written whatever the modal result, so a caller can see
                // edits even when this method returns false.
                propertiesModified = dialog.PropertiesModified;

                //dispose of dialog
                if (dialog is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }

            // A null modal result counts as false, so the method returns true only when the dialog
            // closed with an explicit true result.
            return modalResult.GetValueOrDefault(false) == bReturn;
        }

        public virtual unsafe bool ShowRegionStylePickerDialog(LayoutFrameProperties FrameProperties)
        {
            // Delegates to the three-argument overload with no mixed tools and a null changedTools
            // pointer.
            return ShowRegionStylePickerDialog(FrameProperties, 0, null);
        }

        public virtual unsafe bool ShowLineStylePickerDialog(LayoutFrameProperties FrameProperties)
        {
            return ShowLineStylePickerDialog(FrameProperties, 0, null);
        }

        public virtual unsafe bool ShowStylePicker(LayoutFrameProperties FrameProperties, uint mixedTools, uint* changedTools)
        {
            bool bRes;

            // ShowLinePicker alone decides which picker opens; mixedTools and changedTools are
            // passed through unchanged to whichever overload runs.
            if (FrameProperties.ShowLinePicker)
            {
                bRes = ShowLineStylePickerDialog(FrameProperties, mixedTools, changedTools);
            }
            else
            {
                bRes = ShowRegionStylePickerDialog(FrameProperties, mixedTools, changedTools);
            }

            return bRes;
        }

        public virtual bool ShowSymbolDialog(ref object prop)
        {
            // A null prop returns false without opening the dialog, and the changedTools value the
            // native call writes is discarded.
            if (null != prop)
            {
                uint changedTools = 0;
                return Module1.OpenSymbolDialog(ref prop, 0, ref changedTools);
            }

            return false;
        }
    }
}
