/*
 * Exports a layout view's current page canvas through its controller into a window region at a
 * given resolution. It raises the printing/exporting notification first and returns false for
 * views that are not a LayoutControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    public class LayoutControlExport
    {
        public static bool Export(ILayoutView layoutView, IntPtr exportWindow, System.Drawing.Rectangle rectUpdate, int resX, int resY)
        {
            // Stays true when there is no current page canvas, so an export that draws nothing
            // still reports success.
            var result = true;
            var layout = layoutView as LayoutControl;
            try
            {
                if (layout == null)
                {
                    // Reaches the catch below, so a view of another type returns false instead of
                    // throwing.
                    throw new ApplicationException();
                }
                layout.RaiseLayoutPrintingOrExporting();
                var canvas = layout.CurrentPageCanvas;
                if (canvas != null)
                {
                    result = layout.Controller.Export(canvas, exportWindow, rectUpdate, resX, resY);
                }
            }
            catch (ApplicationException)
            {
                result = false;
            }
            return result;
        }
    }
}
