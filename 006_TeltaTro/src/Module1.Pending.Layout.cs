// Copies of the Module1 members that the layout and legend designer files call while the files
// that hold them are not built yet: PrintFrameworkElement (Module1.2.cs), OpenSymbolDialog and
// LegendDesignerEndTiling (Module1.5.cs) and DataGridEndTiling (Module1.cs). Delete each when its file comes
// into the build.
using System;
using System.Runtime.InteropServices;
using TeltaTro.MelsaNex.Controls.EvdeVo;
using TeltaTro.MelsaNex.Interop;

internal partial class Module1
{
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static global::System.Boolean PrintFrameworkElement(global::System.Windows.FrameworkElement frameworkElement, long outputWin, global::System.Double resX, global::System.Double resY, global::System.Double dFrameX, global::System.Double dFrameY, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean smoothImages, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean printTransparenciesAsPng, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean imageBrushFills, global::System.Printing.PrintTicket pt, global::System.Double rotationAngle, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean isRotationAxisCenter)
    {
        global::System.Double height;
        global::System.Double width;
        global::System.Boolean result = false;
        // A null element prints nothing and returns false.
        if (frameworkElement != null)
        {
            // An element that has not been through layout has ActualWidth 0, so the declared Width
            // is used instead. In WPF that is NaN when no Width was set. Height is chosen the same
            // way.
            if (frameworkElement.ActualWidth > 0.0)
            {
                width = frameworkElement.ActualWidth;
            }
            else
            {
                width = frameworkElement.Width;
            }
            if (frameworkElement.ActualHeight > 0.0)
            {
                height = frameworkElement.ActualHeight;
            }
            else
            {
                height = frameworkElement.Height;
            }
            result = Module1.cnr(frameworkElement, width, height, outputWin, resX, resY, dFrameX, dFrameY, smoothImages, printTransparenciesAsPng, imageBrushFills, pt, rotationAngle, isRotationAxisCenter);
        }
        return result;
    }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe internal static Boolean OpenSymbolDialog(ref Object prop, UInt32 mixedToolName, ref UInt32 changedToolName)
        {
            Boolean ret = false;
            if (TeltaTro.Application.MelmeMex.Instance.MIApplication != null)
            {
                try
                {
                    // Modal state is entered before the owner window is obtained. It is reset in
                    // finally so that an exception from the dialog cannot leave the application
                    // modal.
                    EnterModal(1);
                    IntPtr pHwnd = InteropUtility.ObtainDialogOwner(e_win_type.MAPPER_WIN);
                    ret = TeltaTro.Application.MelmeMex.Instance.MIApplication.ShowSymbolDialog(pHwnd, ref prop, mixedToolName, ref changedToolName);
                }
                finally
                {
                    EnterModal(0);
                }
            }
            return ret;
        }

        internal static void LegendDesignerEndTiling(System.Windows.Media.Visual visual)
        {
            try
            {
                LegendDesignerMedia.EndTiling(visual);
            }
            catch (Exception ex)
            {
                InteropUtility.SetMIMBError(4, 1471, ex.Message, null);
            }
        }

    internal static void DataGridEndTiling(System.Windows.Media.Visual visual) {
        try {
            TeltaTro.MelsaNex.Controls.DataGridMedia.EndTiling(visual);
        }
        catch (System.Exception ex) {
            TeltaTro.MelsaNex.Interop.InteropUtility.SetMIMBError(4, 1761, ex.Message, null);
        }
    }
}
